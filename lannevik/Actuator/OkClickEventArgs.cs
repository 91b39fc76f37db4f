/*
 * Carries the DialogResult that an OkCancel button reports through its Click event; the value is
 * fixed at construction.
 */
using System;
using System.Windows.Forms;

namespace lannevik.Actuator
{
    #region Events
    public class OkClickEventArgs : EventArgs
    {
        private DialogResult result;

        public DialogResult Result
        {
            get
            {
                return result;
            }
        }

        public OkClickEventArgs(DialogResult Result)
        {
            result = Result;
        }
    }
    #endregion
}
