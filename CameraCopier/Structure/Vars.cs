using lannevik.Threads;
using lannevik.Universal;

namespace CameraCopier.Structure
{
    /// <summary>
    /// Shared static state: the loaded options, the running copy job, and the status flag that the
    /// copy loops poll.
    /// </summary>
    static class Vars
    {
        public static Options application_options = new Options();
        public static Run copy_run;
        public static CommonStatus state = CommonStatus.Error;
    }
}
