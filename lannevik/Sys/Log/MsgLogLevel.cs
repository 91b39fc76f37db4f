namespace lannevik.Sys.Log
    {
    /// <summary>
    /// Importance of a log message: the lower, the more severe; the default is Info. The other
    /// names of one level share its value.
    /// </summary>
    public enum MsgLogLevel
        {
        Fatal = -4, CRITERR = Fatal, top = Fatal,
        Error = -3, error = Error, Trouble = Error,
        Warning = -2, warning = Warning, Warn = Warning,
        System = -1, high = System,
        Info = 0, Information = Info, INFO = Info, Normal = Info, normal = Info, MSG = Info, Success = Info, Default = Info,
        Detail = 1, Verbose = Detail,
        Debug = 2, debug = Debug, DEBUG = Debug,
        Debug2 = 3,
        Debug4 = 4,
        Debug6 = 5,
        UltraDebug = 6
        }

    /// <summary>
    /// How a logged piece of work ended.
    /// </summary>
    public enum MsgLogResult
        {
        Undefined = 0,
        CompletedSuccessfully = 1,
        CompletedWithWarnings = 2,
        CompletedWithError = 3
        }
    }
