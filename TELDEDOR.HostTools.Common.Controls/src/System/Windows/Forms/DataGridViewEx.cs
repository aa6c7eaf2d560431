/*
 * Extends the grid with an optional band of merged captions drawn above the column headers.
 * MergeHeaders holds one string per column, and each run of adjacent, equal, non-empty entries
 * becomes one caption spanning those columns. Setting or adding an entry, or removing a column,
 * reruns CheckMergeHeaders, which makes the header row taller while any entry is non-empty and
 * restores its height otherwise. OnCellPainting draws each ordinary header cell in the lower half
 * of its bounds. OnPaint then draws the captions over the top after the base paint, and scrolling
 * or width changes invalidate the header strip so the band is redrawn.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms.Design;

namespace System.Windows.Forms
{
  [Designer(typeof(ControlDesigner))]
  public class DataGridViewEx : DataGridView, ISupportInitialize
  {
    /// <summary>
    /// Used for every caption that OnPaint draws. Its alignment follows the default header style,
    /// and it is disposed together with the control.
    /// </summary>
    private readonly StringFormat mStringFormat = new StringFormat();
    private readonly ListEv<string> mMergeHeaders = new ListEv<string>();
    /// <summary>
    /// Pixels currently added to ColumnHeadersHeight for the merged band. It is zero while no band
    /// is shown and is the exact amount taken back when the band goes away.
    /// </summary>
    private int mAdditionalHeaderHeight;

    public DataGridViewEx()
    {
      mStringFormat.FormatFlags = StringFormatFlags.NoWrap;
      // Only the set and add events are hooked, so OnColumnRemoved calls CheckMergeHeaders itself
      // after a removal.
      mMergeHeaders.AfterSet += mMergeHeaders_AfterSet;
      mMergeHeaders.AfterAdd += mMergeHeaders_AfterAdd;
      DoubleBuffered = true;
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (disposing) mStringFormat.Dispose();
    }

    public ListEv<string> MergeHeaders
    {
      get { return mMergeHeaders; }
    }

    private void CheckMergeHeaders()
    {
      var needHeader = false;
      foreach (var header in mMergeHeaders)
      {
        if (String.IsNullOrEmpty(header)) continue;

        needHeader = true;
        break;
      }

      if (needHeader)
      {
        // Example: a header height of 24 gives 24 * 3 / 4 = 18 extra pixels, so the row becomes
        // 42. The zero check stops repeated calls from growing it again, and the else branch
        // subtracts exactly those 18.
        if (mAdditionalHeaderHeight == 0)
        {
          mAdditionalHeaderHeight = ColumnHeadersHeight * 3 / 4;
          ColumnHeadersHeight += mAdditionalHeaderHeight;
        }
      }
      else
      {
        ColumnHeadersHeight -= mAdditionalHeaderHeight;
        mAdditionalHeaderHeight = 0;
      }
    }

    private void mMergeHeaders_AfterAdd(object sender, ListEv<string>.ItemEventArgs e)
    {
      CheckMergeHeaders();
    }

    private void mMergeHeaders_AfterSet(object sender, ListEv<string>.OldNewItemEventArgs e)
    {
      CheckMergeHeaders();
    }

    protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
    {
      base.OnColumnAdded(e);
      // Keeps the list at least as long as the column count, so OnPaint can use a list position as
      // a column index. A new column starts with no merged caption.
      if (e.Column.Index >= mMergeHeaders.Count)
        mMergeHeaders.Add(String.Empty);
    }

    protected override void OnColumnRemoved(DataGridViewColumnEventArgs e)
    {
      base.OnColumnRemoved(e);
      // Removes the column's entry, so the later entries move with their shifted columns. Clearing
      // all columns reports each one by its old index, so the whole list goes then.
      if (Columns.Count == 0) mMergeHeaders.Clear();
      else mMergeHeaders.RemoveAt(e.Column.Index);
      // The constructor hooks only the add and set events, so this call rechecks the header height
      // after a removal. Without it the row would stay tall after the last non-empty entry goes.
      CheckMergeHeaders();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      for (int i = 0; i < mMergeHeaders.Count; i++)
      {
        var header = mMergeHeaders[i];
        if (String.IsNullOrEmpty(header)) continue;

        var rectCell = GetCellDisplayRectangle(i, -1, false);
        var rectClip = rectCell;
        // Net result is X + (rectangle width - column width) + 1. When the rectangle is exactly as
        // wide as the column, this only steps past the 1-pixel border.
        rectCell.X -= Columns[i].Width;
        rectCell.X += rectCell.Width;
        rectCell.X += 1; // skip borders

        rectCell.Y += 1;
        // The band takes the top of the header. Example: a 42-pixel header with 18 extra pixels
        // gives 42 - 18 - 2 = 22 pixels, starting at Y + 1.
        rectCell.Height = rectCell.Height - mAdditionalHeaderHeight - 2;
        rectCell.Width = Columns[i].Width - 2; // skip borders

        // Following entries equal to this one join the caption. Example: ["", "A", "A", "B"] gives
        // one "A" over columns 1 and 2 and a separate "B" over column 3. Equal text after a
        // different entry starts a new caption.
        int j = i + 1;
        for (; j < mMergeHeaders.Count; j++)
        {
          if (header != mMergeHeaders[j])
            break;
          var colWidth = Columns[j].Width;
          rectCell.Width += colWidth;
          // The clip widens as well, so the text is cut at the end of the last merged column
          // rather than the first.
          rectClip.Width += colWidth;
        }

        // The background comes from the first merged column's header style and the text color from
        // the default header style. The text is drawn without wrapping.
        using (var clip = new Region(rectClip))
        using (var backBrush = new SolidBrush(Columns[i].HeaderCell.Style.BackColor))
        using (var foreBrush = new SolidBrush(ColumnHeadersDefaultCellStyle.ForeColor))
        {
          e.Graphics.Clip = clip;
          e.Graphics.FillRectangle(backBrush, rectCell);
          e.Graphics.DrawString(header,
            ColumnHeadersDefaultCellStyle.Font,
            foreBrush,
            rectCell,
            mStringFormat);
        }
        // After the loop's increment, drawing continues at column j, the first column outside this
        // run.
        i = j - 1;
      }
    }

    protected override void OnColumnHeadersDefaultCellStyleChanged(EventArgs e)
    {
      base.OnColumnHeadersDefaultCellStyleChanged(e);
      // Maps the grid alignment to horizontal (Alignment) and vertical (LineAlignment) placement
      // of caption text. NotSet centers the text both ways.
      switch (ColumnHeadersDefaultCellStyle.Alignment)
      {
        case DataGridViewContentAlignment.NotSet:
          mStringFormat.Alignment = StringAlignment.Center;
          mStringFormat.LineAlignment = StringAlignment.Center;
          break;
        case DataGridViewContentAlignment.TopLeft:
          mStringFormat.Alignment = StringAlignment.Near;
          mStringFormat.LineAlignment = StringAlignment.Near;
          break;
        case DataGridViewContentAlignment.TopCenter:
          mStringFormat.Alignment = StringAlignment.Center;
          mStringFormat.LineAlignment = StringAlignment.Near;
          break;
        case DataGridViewContentAlignment.TopRight:
          mStringFormat.Alignment = StringAlignment.Far;
          mStringFormat.LineAlignment = StringAlignment.Near;
          break;
        case DataGridViewContentAlignment.MiddleLeft:
          mStringFormat.Alignment = StringAlignment.Near;
          mStringFormat.LineAlignment = StringAlignment.Center;
          break;
        case DataGridViewContentAlignment.MiddleCenter:
          mStringFormat.Alignment = StringAlignment.Center;
          mStringFormat.LineAlignment = StringAlignment.Center;
          break;
        case DataGridViewContentAlignment.MiddleRight:
          mStringFormat.Alignment = StringAlignment.Far;
          mStringFormat.LineAlignment = StringAlignment.Center;
          break;
        case DataGridViewContentAlignment.BottomLeft:
          mStringFormat.Alignment = StringAlignment.Near;
          mStringFormat.LineAlignment = StringAlignment.Far;
          break;
        case DataGridViewContentAlignment.BottomCenter:
          mStringFormat.Alignment = StringAlignment.Center;
          mStringFormat.LineAlignment = StringAlignment.Far;
          break;
        case DataGridViewContentAlignment.BottomRight:
          mStringFormat.Alignment = StringAlignment.Far;
          mStringFormat.LineAlignment = StringAlignment.Far;
          break;
      }
    }

    protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
    {
      base.OnCellPainting(e);
      // Applies only to column header cells, since the top-left corner cell has column -1. Setting
      // Handled skips the default full-height paint and leaves the upper half for the band.
      // Example: a 42-pixel cell gets its caption in the 21 pixels starting at Y + 21.
      if (e.RowIndex == -1 && e.ColumnIndex > -1)
      {
        var rect = e.CellBounds;
        rect.Y += e.CellBounds.Height / 2;
        rect.Height = e.CellBounds.Height / 2;
        e.PaintBackground(rect, true);
        e.PaintContent(rect);
        e.Handled = true;
      }
    }

    protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
    {
      base.OnColumnWidthChanged(e);
      // A merged caption spans several columns, so a width change or a scroll invalidates the
      // whole header strip rather than a single cell.
      var rectHeader = DisplayRectangle;
      rectHeader.Height = ColumnHeadersHeight;
      Invalidate(rectHeader);
    }

    protected override void OnScroll(ScrollEventArgs e)
    {
      base.OnScroll(e);
      var rectHeader = DisplayRectangle;
      rectHeader.Height = ColumnHeadersHeight;
      Invalidate(rectHeader);
    }

    /// <summary>
    /// Because the class lists ISupportInitialize again, EndInit calls made through that interface
    /// reach this method. Assigning the new style raises the default-style change, which maps
    /// BottomCenter to centered, bottom-aligned caption text. Turning off resizing stops users from
    /// dragging the header height away from what CheckMergeHeaders manages.
    /// </summary>
    public void EndInit()
    {
      ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.BottomCenter;
      ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
      {
        Alignment = DataGridViewContentAlignment.BottomCenter,
        BackColor = SystemColors.Control,
        Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0))),
        ForeColor = SystemColors.WindowText,
        SelectionBackColor = SystemColors.Highlight,
        SelectionForeColor = SystemColors.HighlightText,
        WrapMode = DataGridViewTriState.False
      };
      ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
    } 
  }
}
