using lannevik.Actuator;
using lannevik.Structure.SerachAndReplace;


namespace lannevik.Dialog
    {
    /// <summary>
    /// Receives the OK or Cancel outcome when a dialog finishes.
    /// </summary>
    public delegate void OnFinishDelegate(OkCancelResults Value);
    public delegate void SearchReplaceDelegate(Infos ReplaceInfo);
    }
