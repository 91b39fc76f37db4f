namespace lannevik.Universal                                                               /** Method Status Repository **/
{
    /// <summary>
    /// Several names share values: None and Undefined are both 0, Failed equals DoneWithWarnings,
    /// and No equals DoneWithErrors. A value alone cannot tell these apart.
    /// </summary>
    public enum CommonStatus
    {
        None = 0,
        Undefined = 0,

        GoOn = 0x0001,
        Paused = 0x0002,
        Cancel = 0x0004,
        ActionRequired = 0x0008,

        Ok = 0x1010,

        Yes = 0x1012,
        True = 0x18,

        Failed = 0x1021,

        No = 0x1022,
        False = 0x1028,

        Warning = 0x1020,
        DoneWithWarnings = 0x1021,
        DoneWithErrors = 0x1022,
        FailedOnErrors = 0x1027,
        FailedWithExecption = 0x1029,
        InvalidData = 0x1030,

        AuthError = 0x10,

        ExeptionRaised = 0x38,

        NotFound = 0x1050,

        AlreadyExists = 0x1051,

        CloseForm = 0x1101
    }

    /// <summary>
    /// Invalid and STATE_BREAK are both -1, and None, Undefined and STATE_END are all 0.
    /// </summary>
    public enum Sys
    {
        Invalid = -1,
        None =  0,
        Undefined = 0,
        STATE_BREAK = -1,
        STATE_END = 0,
        STATE_WORK = +1,
    }

    public enum ActiveStates
    {
        Inactive = 0,
        Active = 1
    }
}
