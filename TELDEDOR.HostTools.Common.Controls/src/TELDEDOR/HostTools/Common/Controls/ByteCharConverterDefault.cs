namespace TELDEDOR.HostTools.Common.Controls
{
  /// <summary>
  /// The text view's default converter: printable ASCII bytes show as themselves, every other
  /// byte as '.'. A typed character becomes its code.
  /// </summary>
  public class ByteCharConverterDefault : IByteCharConverter
  {
    public char ToChar(byte value)
    {
      return (value >= 0x20 && value <= 0x7E) ? (char)value : '.';
    }

    public byte ToByte(char value)
    {
      return (byte)value;
    }
  }
}
