/*
 * Delegate taking a Windows Forms Form and returning a DialogResult.
 */
using System.Windows.Forms;

namespace lannevik.Delegates
{
    public delegate DialogResult VoidFormDelegate(Form F1);
}
