namespace lannevik.Actuator {
  using System.Runtime.InteropServices;
  using System.Security;
  using System.Diagnostics.CodeAnalysis;

  /// <devdoc>
  /// Native methods that cannot be called by partially trusted users since
  /// they expose a security risk.
  /// </devdoc>
  internal static class UnsafeNativeMethods {

    /// <summary>
    /// SetLastError is set so that Marshal.GetLastWin32Error can report why the call failed.
    /// </summary>
    [DllImport(ExternDll.Gdi32, ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
    public static extern int GetDeviceCaps(HandleRef hDC, int nIndex);

    /// <summary>
    /// Returns the previous position of the scroll box; bRedraw decides whether the scroll bar is
    /// repainted.
    /// </summary>
    [DllImport(ExternDll.User32, ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)] 
    public static extern int SetScrollPos(HandleRef hWnd, int nBar, int nPos, bool bRedraw);

    /// <summary>
    /// Here the SCROLLINFO is passed only as input.
    /// </summary>
    [DllImport(ExternDll.User32, ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)] 
    public static extern int SetScrollInfo(HandleRef hWnd, int fnBar, NativeMethods.SCROLLINFO si, bool redraw);

  } // End of internal class UnsafeNativeMethods
} // End of namespace lannevik.Actuator
