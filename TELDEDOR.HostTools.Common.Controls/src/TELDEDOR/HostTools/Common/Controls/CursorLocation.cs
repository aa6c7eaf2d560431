namespace TELDEDOR.HostTools.Common.Controls
{
  /// <summary>
  /// A caret position in HextextBox: the element (Index) and the digit in the hex view or the byte
  /// in the text view (SubIndex). Locations are ordered by Index, then SubIndex.
  /// </summary>
  public struct CursorLocation
  {
    /// <summary>
    /// The start of the data.
    /// </summary>
    public static readonly CursorLocation Empty = new CursorLocation(0, 0);

    /// <summary>
    /// A SubIndex marker for "the end of the row before Index". It is negative so that it passes
    /// the clamp of SubIndex to the element length.
    /// </summary>
    public const int EndOfLine = -1;

    private readonly long mIndex;
    private readonly int mSubIndex;

    public CursorLocation(long index) : this(index, 0)
    {
    }

    public CursorLocation(long index, int subIndex)
    {
      mIndex = index;
      mSubIndex = subIndex;
    }

    public long Index { get { return mIndex; } }
    public int SubIndex { get { return mSubIndex; } }

    private static int Compare(CursorLocation left, CursorLocation right)
    {
      int result = left.mIndex.CompareTo(right.mIndex);
      return result != 0 ? result : left.mSubIndex.CompareTo(right.mSubIndex);
    }

    public static bool operator ==(CursorLocation left, CursorLocation right) { return Compare(left, right) == 0; }
    public static bool operator !=(CursorLocation left, CursorLocation right) { return Compare(left, right) != 0; }
    public static bool operator <(CursorLocation left, CursorLocation right) { return Compare(left, right) < 0; }
    public static bool operator >(CursorLocation left, CursorLocation right) { return Compare(left, right) > 0; }
    public static bool operator <=(CursorLocation left, CursorLocation right) { return Compare(left, right) <= 0; }
    public static bool operator >=(CursorLocation left, CursorLocation right) { return Compare(left, right) >= 0; }

    public override bool Equals(object obj)
    {
      return obj is CursorLocation && this == (CursorLocation)obj;
    }

    public override int GetHashCode()
    {
      return mIndex.GetHashCode() ^ mSubIndex;
    }

    public override string ToString()
    {
      return string.Format("({0}, {1})", mIndex, mSubIndex);
    }
  }
}
