/*
 * IByteCharConverter maps single bytes to display characters and back. IDataProvider exposes a
 * byte buffer through long-indexed reads, writes, inserts and deletes, with capability flags,
 * change and length events, and pending changes checked by HasChanges and committed by
 * ApplyChanges.
 */
using System;
using System.Collections.Generic;

namespace TELDEDOR.HostTools.Common.Controls
{
  public interface IByteCharConverter
  {
    char ToChar(byte value);
    byte ToByte(char value);
  }

  public interface IDataProvider
  {
    List<byte> Data { get; set; }

    #region Overrides

    bool HasChanges();

    long Length { get; }
    /// <summary>
    /// These flags tell callers which of the Write, Insert and Delete methods the provider accepts.
    /// </summary>
    bool SupportsWrite { get; }
    bool SupportsInsert { get; }
    bool SupportsDelete { get; }

    event EventHandler Changed;
    event EventHandler LengthChanged;

    void ApplyChanges();

    byte Read(long index);

    byte[] Read(long index, long length);

    void Write(long index, byte value);

    void Write(long index, byte[] value);

    void Insert(long index, byte[] data);

    void Delete(long index, long length);

    #endregion
  }
}
