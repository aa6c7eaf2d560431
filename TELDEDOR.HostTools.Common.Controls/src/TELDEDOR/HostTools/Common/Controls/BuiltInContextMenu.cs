/*
 * The constructor builds a fixed strip of Cut, Copy, Paste, a separator and Select All, each bound
 * to the matching edit call on the box, and subscribes to the box's MouseUp. On each right-button
 * release, that handler refreshes the items' Enabled state and shows the strip at the pointer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

namespace TELDEDOR.HostTools.Common.Controls
{
  /// <summary>
  /// Shows Cut, Copy, Paste and Select All on a right click in a HextextBox whose
  /// ContextMenuStrip is null. Each item is enabled by the box's matching Can... property.
  /// </summary>
  public sealed class BuiltInContextMenu : Component
  {
    private readonly HextextBox mHextextBox;
    private readonly ContextMenuStrip mContextMenuStrip = new ContextMenuStrip();
    private readonly ToolStripMenuItem mCutMenuItem;
    private readonly ToolStripMenuItem mCopyMenuItem;
    private readonly ToolStripMenuItem mPasteMenuItem;
    private readonly ToolStripMenuItem mSelectAllMenuItem;

    internal BuiltInContextMenu(HextextBox hextextBox)
    {
      MessageHandler.DebugEntry();
      mHextextBox = hextextBox;
      // The lambdas read mHextextBox at click time, so each item acts on the box's current
      // selection.
      mCutMenuItem = AddItem("Cut", (sender, e) => mHextextBox.EditCut());
      mCopyMenuItem = AddItem("Copy", (sender, e) => mHextextBox.EditCopy());
      mPasteMenuItem = AddItem("Paste", (sender, e) => mHextextBox.EditPaste());
      // The separator sets Select All apart from the three clipboard items.
      mContextMenuStrip.Items.Add(new ToolStripSeparator());
      mSelectAllMenuItem = AddItem("Select All", (sender, e) => mHextextBox.SelectAll());
      mHextextBox.MouseUp += HextextBox_MouseUp;
      MessageHandler.DebugExit();
    }

    private ToolStripMenuItem AddItem(string text, EventHandler onClick)
    {
      var item = new ToolStripMenuItem(text, null, onClick);
      mContextMenuStrip.Items.Add(item);
      return item;
    }

    private void HextextBox_MouseUp(object sender, MouseEventArgs e)
    {
      MessageHandler.DebugEntry();
      // The ContextMenuStrip check runs on every click, so assigning a strip to the box later
      // replaces this menu without unhooking the handler.
      if (e.Button == MouseButtons.Right && mHextextBox.ContextMenuStrip == null)
      {
        // Enabled states are refreshed just before Show, so they match the selection and clipboard
        // at that moment rather than at construction.
        mCutMenuItem.Enabled = mHextextBox.CanCut;
        mCopyMenuItem.Enabled = mHextextBox.CanCopy;
        mPasteMenuItem.Enabled = mHextextBox.CanPaste;
        mSelectAllMenuItem.Enabled = mHextextBox.CanSelectAll;
        // e.Location is in the box's client coordinates, which is what Show(control, point)
        // expects.
        mContextMenuStrip.Show(mHextextBox, e.Location);
      }
      MessageHandler.DebugExit();
    }

    protected override void Dispose(bool disposing)
    {
      // The strip is created and owned here, so it is disposed only on the disposing path, not
      // from a finalizer.
      if (disposing) mContextMenuStrip.Dispose();
      base.Dispose(disposing);
    }
  }
}
