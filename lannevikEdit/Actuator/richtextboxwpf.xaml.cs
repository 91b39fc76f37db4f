namespace lannevik.Edit.Actuator
{
	/// <summary>
	/// Provides an overloaded control rather than trying to go through the
	/// base level which is tricky
	/// </summary>
	public partial class RichTextBoxWPF
	{
	}
}
