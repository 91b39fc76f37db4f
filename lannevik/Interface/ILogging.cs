using System;
using lannevik.Types;

namespace lannevik.Interface
{
    /// <summary>
    /// All Interfaces to use Logging or an GUI Elemenmt to log Messages and display the progress of a Translation process
    /// </summary>
    public interface ILogging
    {
        /// <summary>
        /// Logs a Message given as Text to the GUI or any other object
        /// </summary>
        /// <param name="Text">The Message to log</param>
        void Log(lannevik.Types.Text Text);

        /// <summary>
        /// Logs a String to the GUI by combianing the Result of Current Translation till the interrupt tag and the missed string
        /// in the current translation target
        /// </summary>
        /// <param name="ToTranslate">The String to translate</param>
        /// <param name="NotToTranslate">The String not to translate</param>
        /// <returns>The Log String to Log</returns>
        lannevik.Types.Text Log(lannevik.Types.Text ToTranslate, lannevik.Types.Text NotToTranslate);

        /// <summary>
        /// Logs Progress made against the given total amount of work to do to the GUI
        /// </summary>
        /// <param name="Done">The part of the work that has been done</param>
        /// <param name="Total">The Total Sum</param>
        void Progress(long Done, long Total);

        /// <summary>
        /// Called by Html/PDfProcessor on StartUp
        /// sets some flags to select the Details of Work at the log
        /// </summary>
        /// <param name="Flags">
        /// lannevik.WorkDetails flags to enable
        /// WorkDetails.nullwork,
        /// WorkDetails.onetoonewitharrays,
        /// WorkDetails.onetoone,
        /// WorkDetails.onetoonehtmlspecial,
        /// WorkDetails.interruptinstring,
        /// WorkDetails.interruptatstart,
        /// WorkDetails.interruptatend,
        /// WorkDetails.interruptequal,
        /// WorkDetails.collecttarget,
        /// WorkDetails.collectmodes,
        /// WorkDetails.collectmissedstring
        /// </param>
        void SetDetailsEnabled(long Flags);

        /// <summary>
        /// Set a status message
        /// </summary>
        void Status(lannevik.Types.Text Status);
    }
}
