/*
 * Declares a delegate type for calls that take a form and return a dialog result.
 */
using System.Windows.Forms;

namespace lannevik.Delegates
{
    public delegate DialogResult ResultFormDelegate(Form F1);
}
