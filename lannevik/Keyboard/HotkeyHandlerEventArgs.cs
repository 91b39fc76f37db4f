using System;

namespace lannevik.Keyboard
{
  /// <summary>
  /// Passed to a hotkey handler method as its second argument (sender, e).
  /// </summary>
  public class HotkeyHandlerEventArgs : EventArgs
  {
  }
}
