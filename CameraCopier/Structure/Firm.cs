using lannevik.Sys.Log;
using lannevik.Types;

namespace CameraCopier.Structure
{
    /// <summary>
    /// Holds the key strings handed to Credits and to options persistence, and the version number
    /// passed to Options.
    /// </summary>
    class Firm
    {
        public static readonly string MasterKey = "<MASTER_KEY>";
        public static readonly string Scramble = "<SCRAMBLE_KEY>";
        public const  int APP_VERSION = 0;
    }
}
