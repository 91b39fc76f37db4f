namespace lannevik.Sys.Services
{
    /// <summary>
    /// Outcome of a record lock request on the publisher.
    /// </summary>
    public enum LockResults
    {
        Ok,
        ConnectionFailed,
        LockedByOtherProcess,
        NotValid,
        TechnicalError
    }
}
