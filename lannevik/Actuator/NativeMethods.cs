namespace lannevik.Actuator {
  using System.Runtime.InteropServices;

  /// <summary>
  /// Names of the Windows libraries the native methods are imported from.
  /// </summary>
  internal static class ExternDll {
    public const string User32 = "user32.dll";
    public const string Gdi32  = "gdi32.dll";
  } // End of internal class ExternDll

  /// <summary>
  /// Structures handed to the native methods.
  /// </summary>
  internal static class NativeMethods {
    [StructLayout(LayoutKind.Sequential)]
    public class SCROLLINFO {
      public int cbSize = Marshal.SizeOf(typeof(SCROLLINFO));
      public int fMask;
      public int nMin;
      public int nMax;
      public int nPage;
      public int nPos;
      public int nTrackPos;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT {
      public int left;
      public int top;
      public int right;
      public int bottom;
    }
  } // End of internal class NativeMethods
} // End of namespace lannevik.Actuator
