/*
 * Two states of a non-modal framework dialog: Working and Closing.
 */
using lannevik.Actuator;
using System.Windows.Forms;

namespace lannevik.Dialog.FrameworkDialogs
    {
    public enum NonModalDialogStates { Working, Closing }
    }
