namespace lannevik.Sys.Log
    {
    /// <summary>
    /// Verschiedene Infoarten des Logs
    /// </summary>
    public enum LogLevel
        {
        /// <summary>
        /// Each level reuses its LogLevelCode number, so casting between the two enums keeps
        /// meaning. Fatal is LogLevelCode.Exception; System exists only in LogLevelCode.
        /// </summary>
        Fatal = LogLevelCode.Exception,
        Error = LogLevelCode.Error,
        Warning = LogLevelCode.Warning,
        Info = LogLevelCode.Info,
        Verbose = LogLevelCode.Verbose
        }

    public enum LogLevelCode
        {
        None = 0, Exception = 1, System = 2, Error = 3, Warning = 4, Info = 5, Verbose = 6
        }
    }
