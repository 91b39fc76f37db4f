namespace lannevik.Actuator
    {
    public enum AcceptReturnModes
        {
        None, NextField, OpenSelectBox
        }

    public enum AcceptUpDownModes
        {
        /// <summary>
        /// Values are bit flags apart from None, and DirectUpDown is 8, so modifier modes can be
        /// combined.
        /// </summary>
        None = 0, DirectUpDown = 8, AltUpDown = 1, ShiftUpDown = 2, CtrlUpDown = 4
        }

    public delegate void SelectedItemEventHandler(object sender, SelectedItemEventArgs e);
    }
