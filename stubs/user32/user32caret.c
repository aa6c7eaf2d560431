/* Stand-in for the Windows caret calls of user32.dll that HextextBox makes (CreateCaret,
 * ShowCaret, SetCaretPos, DestroyCaret). Mono on Linux has no such entry points, and no Windows
 * caret exists here: each call does nothing and reports success, so the box takes focus, edits
 * and paints. Mono loads this library for user32.dll through the dllmap in
 * TELDEDOR.HostTools.Common.Controls.dll.config. */
int CreateCaret(void *window, void *bitmap, int width, int height) { return 1; }
int ShowCaret(void *window) { return 1; }
int SetCaretPos(int x, int y) { return 1; }
int DestroyCaret(void) { return 1; }
