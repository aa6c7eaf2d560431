/*
 * Keeps the bytes in a List<byte> copied from the constructor's array. Every write, insert, delete
 * and Data replacement goes through OnChanged, which sets the dirty flag that HasChanges reports
 * until ApplyChanges clears it.
 */
using System;
using System.Collections.Generic;

namespace TELDEDOR.HostTools.Common.Controls
{
  /// <summary>
  /// An in-memory byte store for HextextBox. Every change raises Changed, and a change of length
  /// also raises LengthChanged.
  /// </summary>
  public class DynamicByteProvider : IDataProvider
  {
    private List<byte> mData;
    private bool mHasChanges;

    public DynamicByteProvider(byte[] data)
    {
      // The list constructor copies the array, so later edits to the caller's array do not reach
      // the provider.
      mData = new List<byte>(data);
    }

    public event EventHandler Changed;
    public event EventHandler LengthChanged;

    public List<byte> Data
    {
      get { return mData; }
      set
      {
        // The length is captured before the swap so OnChanged can tell whether the new list
        // differs in length.
        long oldLength = Length;
        mData = value;
        OnChanged(oldLength);
      }
    }

    public long Length { get { return mData.Count; } }
    public bool SupportsWrite { get { return true; } }
    public bool SupportsInsert { get { return true; } }
    public bool SupportsDelete { get { return true; } }

    public bool HasChanges()
    {
      return mHasChanges;
    }

    public void ApplyChanges()
    {
      mHasChanges = false;
    }

    public byte Read(long index)
    {
      return mData[(int)index];
    }

    /// <summary>
    /// Bytes past the end of the data read as 0, so the append position can be read as an empty
    /// element.
    /// </summary>
    public byte[] Read(long index, long length)
    {
      var result = new byte[length];
      // The loop stops at the end of the data, leaving the rest zero: with 10 bytes, Read(8, 4)
      // returns bytes 8 and 9, then 0, 0.
      for (long i = 0; i < length && index + i < mData.Count; i++)
      {
        result[i] = mData[(int)(index + i)];
      }
      return result;
    }

    public void Write(long index, byte value)
    {
      mData[(int)index] = value;
      // Overwriting cannot change the length, so the current Length is passed as the old one and
      // only Changed fires.
      OnChanged(Length);
    }

    public void Write(long index, byte[] value)
    {
      for (int i = 0; i < value.Length; i++)
      {
        mData[(int)index + i] = value[i];
      }
      OnChanged(Length);
    }

    public void Insert(long index, byte[] data)
    {
      long oldLength = Length;
      // Inserting an empty array leaves the length equal, so only Changed fires.
      mData.InsertRange((int)index, data);
      OnChanged(oldLength);
    }

    public void Delete(long index, long length)
    {
      long oldLength = Length;
      // On 10 bytes, Delete(2, 3) leaves 7, so both Changed and LengthChanged fire.
      mData.RemoveRange((int)index, (int)length);
      OnChanged(oldLength);
    }

    private void OnChanged(long oldLength)
    {
      // The flag is set before the events so handlers already see HasChanges return true.
      mHasChanges = true;
      if (Changed != null) Changed(this, EventArgs.Empty);
      if (oldLength != Length && LengthChanged != null) LengthChanged(this, EventArgs.Empty);
    }
  }
}
