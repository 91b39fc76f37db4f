using lannevik.Actuator;
using lannevik.Structure.SerachAndReplace;


namespace lannevik.Dialog
    {
    /// <summary>
    /// Receives the OK or Cancel outcome when a dialog finishes.
    /// </summary>
    public delegate void OnFinishDelegate(OkCancelResults Value);
    public delegate void SearchReplaceDelegate(Infos ReplaceInfo);

    /// <summary>
    /// Events the shared dialogs raise for the program.
    /// </summary>
    public static class Callbacks
        {
        /// <summary>
        /// The update installer has been started: the program should close now.
        /// </summary>
        public static event lannevik.Types.CallbackDelegate OnUpdate;

        internal static void Updating(object Sender)
            {
            OnUpdate?.Invoke(Sender, System.EventArgs.Empty);
            }
        }

    /// <summary>
    /// Search callbacks of SearchAndReplaceDialog; the callback reports a hit in WasSuccessfull.
    /// </summary>
    public delegate void SearchDelegate(Structure.SearchAndReplace.SearchAndReplaceInfos Infos, bool VisibleRowsOnly);
    public delegate void ReplaceDelegate(Structure.SearchAndReplace.SearchAndReplaceInfos Infos);
    }
