using lannevik.Framework;

namespace AuditManager.Structure
{
    /// <summary>
    /// The options AuditManager keeps between runs.
    /// </summary>
    public class Options : ApplicationOptions
    {
        /// <summary>
        /// The contact info last confirmed in the ContactInfoDialog, offered again on the next upload.
        /// </summary>
        public string ContactInfo = "";

        public Options() : base(Vars.APP_VERSION) { }
    }

    public static class Vars
    {
        /// <summary>
        /// Key used to load and store the persisted options.
        /// </summary>
        public static readonly string Scramble = "<SCRAMBLE_KEY>";
        public const int APP_VERSION = 0;
        public static Options appOptions = new Options();
    }
}
