namespace lannevik.Actuator {
  using System.Runtime.InteropServices;
  using System.Diagnostics.CodeAnalysis;  

  /// <devdoc>
  /// Native methods that can be called by partially trusted users, since
  /// they're safe to run.
  /// </devdoc>
  internal static class SafeNativeMethods {

    /// <summary>
    /// Fills the SCROLLINFO object passed in, which is why it is marked In and Out.
    /// </summary>
    [DllImport(ExternDll.User32, ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern bool GetScrollInfo(HandleRef hWnd, int fnBar, [In, Out] NativeMethods.SCROLLINFO si);

    /// <summary>
    /// Scrolls the window contents by the given amounts within the scroll and clip rectangles, both
    /// passed by reference.
    /// </summary>
    [DllImport(ExternDll.User32, ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)] 
    public static extern bool ScrollWindow(HandleRef hWnd, int nXAmount, int nYAmount, 
                ref NativeMethods.RECT rectScrollRegion, ref NativeMethods.RECT rectClip); 

  } // End of internal class SafeNativeMethods 
} // End of namespace lannevik.Actuator
