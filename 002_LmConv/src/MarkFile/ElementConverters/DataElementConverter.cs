/*
 * Writes one data element: a TDataElement header followed by the raw bytes, padded to a multiple
 * of four, at the running position.
 */
using System;
using LmConv.Common;

namespace LmConv.MarkFile.ElementConverters
{
  internal class DataElementConverter
  {
    #region 静的メソッド

    public static unsafe void Write(
      ExtendableBuffer buffer,
      ref int position,
      ref int count,
      DataType type,
      byte[] data)
    {
      // For example, 5 bytes of data round up to 8, giving an element of sizeof(TDataElement) + 8,
      // while data_size still records 5.
      const int Alignment = 4;

      // データ部は 4byte アラインメント
      var size = (data.Length + Alignment - 1) / Alignment * Alignment;

      // データ要素のサイズ
      var elementSize = sizeof(TDataElement) + size;
      buffer.Alloc(elementSize);

      fixed (byte* buf = &buffer.Buffer[position])
      {
        var element = (TDataElement*)buf;

        element->element.size = (ushort)elementSize;
        element->element.type = 8197;
        element->type = (ushort)type;
        element->data_size = (ushort)data.Length;
      }

      // Only data.Length bytes are copied, so this call does not write the padding bytes.
      Array.Copy(data, 0, buffer.Buffer, position + sizeof(TDataElement), data.Length);

      position += elementSize;
      count++;
    }
    #endregion
  }
}
