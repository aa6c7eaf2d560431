/*
 * Declares the keyboard message ids and the user32 caret calls that let a window create, show,
 * move and destroy its own caret.
 */
using System;
using System.Runtime.InteropServices;

namespace TELDEDOR.HostTools.Common.Controls
{
  /// <summary>
  /// The Windows messages and user32 caret functions that HextextBox uses.
  /// </summary>
  internal static class NativeMethods
  {
    internal const int WM_KEYDOWN = 0x0100;
    internal const int WM_CHAR = 0x0102;

    /// <summary>
    /// A caret must be created for the window before ShowCaret or SetCaretPos has any effect.
    /// </summary>
    [DllImport("user32.dll")]
    internal static extern bool CreateCaret(IntPtr hWnd, IntPtr hBitmap, int nWidth, int nHeight);

    [DllImport("user32.dll")]
    internal static extern bool ShowCaret(IntPtr hWnd);

    [DllImport("user32.dll")]
    internal static extern bool SetCaretPos(int x, int y);

    [DllImport("user32.dll")]
    internal static extern bool DestroyCaret();
  }
}
