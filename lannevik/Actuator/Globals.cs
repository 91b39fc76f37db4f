namespace lannevik.Actuator
    {
    public enum AcceptReturnModes
        {
        None, NextField, OpenSelectBox,
        NotUsed = None
        }

    public enum AcceptUpDownModes
        {
        /// <summary>
        /// Values are bit flags apart from None, and DirectUpDown is 8, so modifier modes can be
        /// combined.
        /// </summary>
        None = 0, DirectUpDown = 8, AltUpDown = 1, ShiftUpDown = 2, CtrlUpDown = 4,
        Always = DirectUpDown | AltUpDown | ShiftUpDown | CtrlUpDown
        }

    public delegate void SelectedItemEventHandler(object sender, SelectedItemEventArgs e);

    /// <summary>
    /// The button an OkCancel bar reports through Choosen; each value equals the matching
    /// DialogResult (OkCancelDialog casts it).
    /// </summary>
    public enum OkCancelResults
        {
        Ok = 1, Cancel = 2, Abort = 3, Ignore = 5, Yes = 6, No = 7,
        OK = Ok, CANCEL = Cancel
        }

    /// <summary>
    /// Button flags of OkCancel: Style shows, DetailsEnabled enables, CloseFormOn closes. The
    /// upper-case and other spellings are aliases; AlwaysHide and Close are the OK button that
    /// hides the window, ClickHide leaves nothing clickable.
    /// </summary>
    [System.Flags]
    public enum OkClickStyles
        {
        None = 0, Ok = 1, Cancel = 2, Help = 4, Save = 8, Ignore = 16, Abort = 32, Yes = 64, No = 128,
        OkCancel = Ok | Cancel, OkCancelHelp = OkCancel | Help, YesNo = Yes | No,
        SaveAbortIgnore = Save | Abort | Ignore, All = 255,
        OK = Ok, CANCEL = Cancel, ALL = All, Any = All, AlwaysHide = Ok, Close = Ok, ClickHide = None,
        // Further flags of the form designer (AuditManagerForm.Designer.cs), beyond the button bits.
        Dodgy = 256, StayOnTop = 512, DefaultStyle = 1024, Details = 2048, Failed = 4096, Html = 8192,
        Advancing = 16384, Retrying = 32768, Downloading = 65536, Export = 131072,
        // Flags of the report dialogs' designers (ReportsChoice, ReportManagementEdit).
        Retry = 262144, OK1 = 524288, OK2 = 1048576, OK3 = 2097152, OK4 = 4194304, OK5 = 8388608,
        OK6 = 16777216, OK7 = 33554432, OK8 = 67108864
        }

    public delegate void OkCancelChoosen(OkCancelResults Result);

    /// <summary>
    /// TickBox states; Uncheked 0 and Checked 1 match Convert.ToInt32(bool) in TickBox.Checked.
    /// </summary>
    public enum TickStates
        {
        Uncheked = 0, Checked = 1, Undecided = 2,
        False = Uncheked, True = Checked, Yes = Checked, true_state = Checked
        }
    }
