namespace lannevik.Actuator
{
	/// <summary>
	/// Control counterpart of xUserControl: own dock and anchor handling and counted
	/// SuspendLayout/ResumeLayout, both from EnhancedControl.
	/// </summary>
	public class xControl : EnhancedControl
	{
	}
}
