/*
 * Defines status enums for operations. CommonStatus holds many outcome codes, most reachable under
 * several alias names. Sys holds a small signed state with -1, 0 and +1. ActiveStates holds a
 * two-value switch. None of them is marked as flags, so values are meant to be compared whole.
 */
namespace lannevik.Universal                                                               /** Method Status Repository **/
{
    /// <summary>
    /// Several names share values, for example None and Undefined are both 0. A value alone
    /// cannot tell these apart.
    /// </summary>
    public enum CommonStatus
    {
        /// <summary>
        /// Because names share values, Enum.ToString or Enum.GetName on such a value may yield any
        /// one of its names, so compare values rather than names.
        /// </summary>
        None = 0,
        Undefined = 0,

        GoOn = 0x0001,
        Paused = 0x0002,
        Cancel = 0x0004,
        ActionRequired = 0x0008,

        /// <summary>
        /// Ok and every alias assigned from it equal 0x1010, so a test for Ok also accepts Success,
        /// DataLoaded and the other alias names.
        /// </summary>
        Ok = 0x1010,

        Yes = 0x1012,
        /// <summary>
        /// True is 0x18 and Yes is 0x1012, so a check for Yes does not match True, and likewise No
        /// and False differ.
        /// </summary>
        True = 0x18,

        Failed = 0x1021,

        No = 0x1022,
        False = 0x1028,

        Warning = 0x1020,
        DoneWithWarnings = 0x1023,
        DoneWithErrors = 0x1024,
        FailedOnErrors = 0x1027,
        FailedWithExecption = 0x1029,
        InvalidData = 0x1030,

        AuthError = 0x10,

        ExeptionRaised = 0x38,

        NotFound = 0x1050,

        AlreadyExists = 0x1051,

        CloseForm = 0x1101,

        // Further states; names on one line share one value.
        Running = 0x0003, WorkRunning = Running, InProgress = Running,
        /// <summary>
        /// WorkPausing and StartInactive both take the value of Paused, so a Paused status cannot
        /// show which of the three was set.
        /// </summary>
        WorkPausing = Paused, StartInactive = Paused,
        Canceled = Cancel,
        none = None, UNDEFINED = Undefined,
        OK = Ok, SUCCESS = Ok, Success = Ok, Successful = Ok, Succeeded = Ok, CommandSucceeded = Ok, StatusOK = Ok,
        FINISHED_OK = Ok, FinishedRight = Ok, WorkCompleted = Ok, DataLoaded = Ok,
        WorkCompletedWithWarnings = DoneWithWarnings, WorkCompletedWithError = DoneWithErrors,
        FAILED = Failed, FAIL = Failed, Failed_Equal = Failed,
        /// <summary>
        /// Error and its aliases share FailedOnErrors, not Failed, so a test for Failed misses
        /// them.
        /// </summary>
        NOT_OK = FailedOnErrors, Error = FailedOnErrors, ERROR = FailedOnErrors, UNKNOWN_ERROR = FailedOnErrors,
        InternalError = FailedOnErrors, Impossible = FailedOnErrors,
        EXCEPTION = ExeptionRaised, Exception = ExeptionRaised,
        INVALID = InvalidData, NULLVALUE = InvalidData,
        NOT_FOUND = NotFound, ItemNotFound = NotFound, FileNotFound = NotFound, NODATA = NotFound,
        FileExists = AlreadyExists,
        ST_OK = Ok, ST_BREAK = Cancel, ST_NODATA = NotFound,
        NetworkError = 0x1040, NotConnected = NetworkError, NOT_CONNECTED = NetworkError, NotAvailable = NetworkError,
        OperatingSystemError = 0x1041,
        DeviceError = 0x1042, DeviceCorrupted = DeviceError,
        ReadError = 0x1043,
        DecodeError = 0x1044,
        ErrorOpenFile = 0x1045,
        File_Creation_Error = 0x1046,
        DeleteFailed = 0x1047,
        CannotStoreData_0030 = 0x1048,
        IncompatibleVersion = 0x1049,
        DatabaseMayBeCorrupt = 0x1060,
        DatabaseInconsistent = 0x1061,
        ErrorLicHashFailed = 0x1062,
        NoRessource = 0x1063,
        NotContinued = 0x1064,
        Busy = 0x1065,
        initialize = 0x1102,
        finalized = 0x1103,
        CompactIndices = 0x1110,
        DebugRun = 0x1111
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
        /// <summary>
        /// STATE_WORK is the only positive value in Sys.
        /// </summary>
        STATE_WORK = +1,
    }

    public enum ActiveStates
    {
        Inactive = 0,
        Active = 1
    }
}
