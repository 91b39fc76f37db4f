namespace lannevik.Interface
{
    /// <summary>
    ///Interface to define methods for logging the translation process to a logfile
    /// </summary>
    public interface IProgammLogFile
    {
        /// <summary>
        /// The level is a plain int with no range enforced here.
        /// </summary>
        void Write(int MsgLogLevel, string Module, string Text);
    }
}
