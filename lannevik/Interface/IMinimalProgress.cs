namespace lannevik.Interface
{
    /// <summary>
    /// Defines a Method to log the progress of a translation for the minimal UI without advanced Log Window
    /// and by using the <see cref="IMinimalProgress"/> interface
    /// </summary>
    public interface IMinimalProgress
    {
        /// <summary>
        /// Takes int counts, unlike the long values of ILogging.Progress, so large totals must fit
        /// int.
        /// </summary>
        void SetProgress(int Done, int Total);
    }
}
