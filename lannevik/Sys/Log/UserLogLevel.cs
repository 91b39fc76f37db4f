namespace lannevik.Sys.Log
    {
    /// <summary>
    /// How much the program's log keeps: normal leaves out the lines above Info (Detail, Debug...),
    /// detailed keeps every line.
    /// </summary>
    public enum UserLogLevel
        {
        normal,
        detailed
        }
    }
