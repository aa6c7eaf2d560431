/*
 * Option values for the controls in this namespace, covering number bases, direction, edit area,
 * line width, casing, scroll bar policy and element byte order. Where numbers are assigned, they
 * carry meaning: a base, a byte count or a width.
 */
namespace TELDEDOR.HostTools.Common.Controls
{
  public enum Radix
  {
    Binary = 2,
    Octal = 8,
    Decimal = 10,
    Hexadecimal = 16
  }

  public enum Direction
  {
    Forward,
    Reverse
  }

  public enum EditRegion
  {
    None,
    Hex,
    Text
  }

  public enum Action
  {
    None,
    Trim,
    Home,
    End,
  }

  public enum BytesPerLine
  {
    Two = 2,
    Four = 4,
    Eight = 8,
    Sixteen = 16,
    ThirtyTwo = 32,
  }

  public enum ColHeaderRadix
  {
    Decimal = 10,
    Hexadecimal = 16,
  }

  public enum ScrollBarVisibility
  {
    Never,
    Always,
    Automatic
  }

  public enum HexCasing
  {
    Upper,
    Lower
  }

  public enum ElementFormat
  {
    /// <summary>
    /// The sign gives the byte order and the magnitude the width in bytes. For example, -4 is four
    /// bytes little-endian and 4 is four bytes big-endian.
    /// </summary>
    LE64 = -8,
    LE32 = -4,
    LE16 = -2,
    Byte = 1,
    BE16 = 2,
    BE32 = 4,
    BE64 = 8,
  }
  
  public enum Selection
  {
    None,
    All,
  }
}
