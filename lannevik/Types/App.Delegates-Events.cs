/*
 * Declares delegate signatures for item selection, generic callbacks, progress reporting and
 * keyboard events, split across the Types and Keyboard namespaces.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

using lannevik.Interface;


namespace lannevik.Types
{
	public delegate void SelectedItemEventHandler(object sender, SelectedItemEventArgs e);
	public delegate void SelectedItemsListEventHandler(object sender, SelectedItemsListEventArgs e);
	public delegate void CallbackDelegate(object sender, EventArgs e);
	/// <summary>
	/// Returning false signals that the running operation should stop.
	/// </summary>
	public delegate bool ContinueProgressDelegate(double Percent, Int64 Done, Int64 Total);
	/// <summary>
	/// Same shape as ContinueProgressDelegate but without the Percent argument, so a handler must
	/// derive any percentage from Done and Total itself.
	/// </summary>
	public delegate bool MinimalContinueProgressDelegate(Int64 Done, Int64 Total);
	/// <summary>
	/// Percent comes last here but first in ContinueProgressDelegate, so arguments passed by
	/// position must follow each signature's own order.
	/// </summary>
	public delegate void PercentageProgressDelegate(Int64 Done, Int64 Total, double Percent);
	public delegate void MinimalProgressDelegate(Int64 Done, Int64 Total);
}

namespace lannevik.Keyboard
{
	public delegate void xKeyEventHandler(object sender, xKeyEventArgs param);
	public delegate void xKeyPressEventHandler(object sender, KeyPressEventArgs param);
}
