using System;

namespace lannevik.Dialog
{
	/// <summary>
	/// A form that reports when its place in the window order changes (xForm does).
	/// </summary>
	public interface xFormInterface
	{
		event EventHandler ZorderChanged;
	}
}
