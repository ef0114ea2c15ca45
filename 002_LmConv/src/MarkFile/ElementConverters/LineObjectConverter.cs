/*
 * Converts straight-line figures between binary object records and StraightLineFigure.
 * CreateMarkingObject builds an empty figure without looking at the record. ReadTypeSpecified then
 * copies the end points and the dash settings into it. WriteElements stores the line record with
 * its shared object header, then writes the figure's name as a separate string element, so writing
 * one line adds two to count.
 */
namespace LmConv.MarkFile.ElementConverters {
  using System;
  using LmCore.MarkingData;

  /// <summary>
  /// 直線図形の読込み/書込み機能をサポートするクラスです。
  /// </summary>
  internal class LineObjectConverter : ObjectElementConverter {
    #region implements ObjectElementConverter

    /// <summary>
    /// 継承クラスでオーバーライドされる場合、指定された情報から、各情報に対応したモデルのインスタンスを生成して返します。
    /// </summary>
    /// <param name="objEntry">読込み元の情報を参照するポインタ</param>
    /// <returns>生成したモデルのインスタンス</returns>
    protected override unsafe MarkingObjectBase CreateMarkingObject(TObjectElement* objEntry) {
      // The record is not inspected here; every line property is filled in by ReadTypeSpecified.
      return new StraightLineFigure();
    }

    /// <summary>
    /// 継承クラスでオーバーライドされる場合、指定された読込み用の情報からモデルのインスタンスに情報をセットします。
    /// </summary>
    /// <param name="obj">情報をセットする先のモデルのインスタンス</param>
    /// <param name="objectEntry">読込み用の情報を参照するポインタ</param>
    protected override unsafe void ReadTypeSpecified(MarkingObjectBase obj, TObjectElement* objectEntry) {
      var line = obj as StraightLineFigure;
      if (null == line) {
        throw new InvalidOperationException("obj isn't StraightLineFigure.");
      }

      var entry = (TLineObjectElement*)(objectEntry);
      line.StartPointX = entry->x0;
      line.StartPointY = entry->y0;
      line.EndPointX = entry->x1;
      line.EndPointY = entry->y1;
      // Any nonzero dashed byte gives a broken line; the writer stores 1 or 0.
      line.BrokenLine = Convert.ToBoolean(entry->dashed);
      line.LineLength = entry->solid_len;
      line.BrokenLength = entry->blank_len;
    }

    /// <summary>
    /// 継承クラスでオーバーライドされる場合、指定された情報をもとに、バッファーに格納可能な形式に変換します。
    /// </summary>
    /// <param name="buffer">バッファーオブジェクト</param>
    /// <param name="position">格納開始位置</param>
    /// <param name="count">格納した要素数</param>
    /// <param name="obj">変換元の情報を提供するモデルのインスタンス。</param>
    protected override unsafe void WriteElements(Common.ExtendableBuffer buffer, ref int position, ref int count, MarkingObjectBase obj) {
      var line = obj as StraightLineFigure;
      if (null == line) {
        throw new InvalidOperationException("obj isn't StraightLineFigure.");
      }

      var len = sizeof(TLineObjectElement);

      buffer.Alloc(len);
      fixed (byte* p = &buffer.Buffer[position]) {
        var entry = (TLineObjectElement*)(p);
        // The shared object header, with the record length and ObjectType.Line, is filled before
        // the line-specific fields at the start of the same pinned record.
        this.WriteCommon((TObjectElement*)(entry), obj, len, ObjectType.Line);
        entry->x0 = line.StartPointX;
        entry->y0 = line.StartPointY;
        entry->x1 = line.EndPointX;
        entry->y1 = line.EndPointY;
        entry->dashed = Convert.ToByte(line.BrokenLine);
        entry->solid_len = line.LineLength;
        entry->blank_len = line.BrokenLength;
      }
      // The cursor is advanced past the line record before the name is written, so the name string
      // element follows the record directly.
      position += len;
      count += 1;
      // The name is written as its own string element and adds one to count.
      StringElementConverter.Write(buffer, ref position, ref count, StringType.Name, obj.Name);
    }
    #endregion
  }
}
