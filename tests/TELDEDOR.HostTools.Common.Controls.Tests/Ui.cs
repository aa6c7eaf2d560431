using System.Reflection;
using System.Windows.Forms;

namespace TELDEDOR.HostTools.Common.Controls.Tests
{
  /// <summary>
  /// Hosts controls on a shown form and feeds them the messages and events that Windows Forms
  /// would deliver for the user's keys and clicks.
  /// </summary>
  internal static class Ui
  {
    internal const int WM_KEYDOWN = 0x0100;
    internal const int WM_CHAR = 0x0102;

    internal static Form Show(params Control[] controls)
    {
      var form = new Form { Width = 800, Height = 400 };
      form.Controls.AddRange(controls);
      form.Show();
      Application.DoEvents();
      return form;
    }

    internal static void Type(Control control, string text)
    {
      foreach (char c in text) Send(control, WM_CHAR, c);
    }

    /// <summary>
    /// A key with modifiers, for example Keys.C | Keys.Control.
    /// </summary>
    internal static void Key(Control control, Keys keys)
    {
      Send(control, WM_KEYDOWN, (int)keys);
    }

    private static void Send(Control control, int msg, int wParam)
    {
      var message = Message.Create(control.Handle, msg, (System.IntPtr)wParam, System.IntPtr.Zero);
      control.PreProcessMessage(ref message);
      Application.DoEvents();
    }

    /// <summary>
    /// Calls a protected On... method, as Windows Forms does for input.
    /// </summary>
    internal static void Raise(Control control, string method, System.EventArgs e)
    {
      control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
        .Invoke(control, new object[] { e });
      Application.DoEvents();
    }
  }
}
