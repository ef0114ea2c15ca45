/*
 * Converts one object element of a mark file, plus the parameter and string elements that follow
 * it, to and from a MarkingObjectBase. Reading picks a converter from the object type in the
 * element and hands it the file version. ReadElements then fills the common fields, and the
 * subclass fills its own. Writing picks a converter from the object's type and lets the subclass
 * emit its element and trailing strings into an ExtendableBuffer. offset and count are shared with
 * the caller by reference, and on return they point past every element this object consumed.
 */
using LmCore.MarkingData;
using LmConv.Common;
using System;
using System.Diagnostics.CodeAnalysis;

namespace LmConv.MarkFile.ElementConverters
{
    /// <summary>
    /// 図形要素⇔MD ObjectBase 変換クラスを提供します。
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1063: ImplementIDisposableCorrectly")]
    [SuppressMessage("Microsoft.Design", "CA1001: TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "_readingFileVersion はdisposeできないフィールド")]
    internal abstract class ObjectElementConverter
    {
        #region 静的メソッド

        /// <summary>
        /// 図形要素を読み込んで<see cref="MarkingObjectBase"/>へ変換します。
        /// </summary>
        /// <remarks>図形要素の読み込み開始オフセット</remarks>
        internal static unsafe MarkingObjectBase Read(byte* buffer, ref uint offset, ref int count, uint bufferSize, uint numOfElements, int readingFileVersion)
        {
            // Returns null without moving offset when even the fixed object header would not fit.
            // Otherwise the chosen converter consumes the element and its followers.
            if (!IsWithinBuffer(offset, bufferSize, sizeof(TObjectElement)))
                return null; // 図形要素が不正 (図形要素がバッファサイズを超えている）

            var elem = (TObjectElement*)(buffer + offset); // 図形要素の開始位置

            // Unknown object types still get a converter, so their trailing elements are consumed
            // and the next object starts at the right place.
            ObjectElementConverter converter = GetReader(elem); // 図形の種類に応じたConverterを取得して

            // A fresh converter is made per call, so the version set here applies to this element
            // only.
            converter._readingFileVersion = readingFileVersion;

            // Advances offset and count even on failure, and returns null when the element cannot
            // be converted.
            return converter.ReadElements(buffer, ref offset, ref count, bufferSize, numOfElements); // 図形要素を読み込む
        }

        /// <summary>
        /// <see cref="MarkingObjectBase"/>から図形要素へ変換する。
        /// </summary>
        /// <remarks>
        /// <paramref name="position"/>からバッファ内に書き込む。<br/>
        /// 図形要素に付随する文字列/パラメータ要素も同様に書き込む。<br/>
        /// <paramref name="position"/>, <paramref name="count"/>に書き込んだ分を加算する。
        /// </remarks>
        internal static void Write(MarkingObjectBase obj, ExtendableBuffer buffer, ref int position, ref int count)
        {
            // GetWriter throws ArgumentException for object types it does not list.
            ObjectElementConverter converter = GetWriter(obj);

            if (converter != null)
                converter.WriteElements(buffer, ref position, ref count, obj); // 図形要素（文字列、パラメータ要素も含む）を書き込む
        }

        #endregion


        #region プロパティ

        /// <summary>
        /// 読み込むマークファイルのバージョン
        /// </summary>
        protected int ReadingFileVersion
        { get { return _readingFileVersion; } }

        #endregion


        #region メソッド

        #region protected abstract

        /// <summary>
        /// 図形要素の型により異なる図形オブジェクトを生成する。
        /// </summary>
        /// <remarks>
        /// 図形要素を<see cref="MarkingObjectBase"/>へ変換する過程で呼ばれる。
        /// </remarks>
        protected abstract unsafe MarkingObjectBase CreateMarkingObject(TObjectElement* objEntry);

        /// <summary>
        /// 図形要素の型により異なるフィールドを<see cref="MarkingObjectBase"/>に設定する。
        /// </summary>
        /// <remarks>
        /// 図形要素を<see cref="MarkingObjectBase"/>へ変換する過程で呼ばれる。
        /// </remarks>
        protected abstract unsafe void ReadTypeSpecified(MarkingObjectBase obj, TObjectElement* objectEntry);

        /// <summary>
        /// 図形要素（文字列、パラメータ要素も含む）を<see cref="ExtendableBuffer"/>に書き込む。
        /// </summary>
        /// <remarks>
        /// <paramref name="position"/>からバッファ内に書き込む。<br/>
        /// 図形要素に付随する文字列/パラメータ要素も同様に書き込む。<br/>
        /// <paramref name="position"/>, <paramref name="count"/>に書き込んだ分を加算する。
        /// </remarks>
        protected abstract void WriteElements(ExtendableBuffer buffer, ref int position, ref int count, MarkingObjectBase obj);

        #endregion


        #region protected virtual

        /// <summary>
        /// 文字列要素（図形オブジェクトに付随するもの）の種別により異なる<see cref="MarkingObjectBase"/>の処理を行う。
        /// </summary>
        protected virtual void HandleStringObjParam(MarkingObjectBase obj, string str, StringType strtype)
        {
            // The base class uses only the Name string; other string types are ignored here.
            switch (strtype)
            {
                case StringType.Name:
                    obj.Name = str;
                    break;
            }
        }

        /// <summary>
        /// 派生クラスで付加情報（パラメータ要素など）を解釈する。
        /// </summary>
        protected virtual void HandleParam(MarkingObjectBase obj, SettingBase param)
        {
            // Parameters are attached to the object as read; null on either side is ignored.
            if (obj != null && param != null)
            {
                // 図形オブジェクトにパラメータを追加
                obj.Add(param);
            }
        }

        #endregion


        #region 補助メソッド

        /// <summary>
        /// 図形要素の共通項目を設定する。
        /// </summary>
        protected unsafe void WriteCommon(TObjectElement* element, MarkingObjectBase obj, int entrySize, ObjectType type)
        {
            // Fills only the fields shared by every object element; the subclass writes the rest
            // of its struct.
            element->element.type = 0x2002;
            // Stored in 16 bits, so entrySize must stay below 65536; ReadElements steps to the
            // next element by this value.
            element->element.size = (ushort)entrySize;
            element->object_type = (ushort)type;
            element->object_id = (ushort)obj.ID;

            var group = obj.Parent as ObjectGroup;
            // Group id 0 is written when the parent is not an ObjectGroup.
            element->group_id = (ushort)(group?.ID ?? 0);

            // Booleans become 1 or 0.
            element->enabled = Convert.ToByte(obj.IsMarkable);
            element->workimage = Convert.ToByte(obj.IsWorkImage);
            element->x = obj.PositionX;
            element->y = obj.PositionY;
            element->angle = obj.Angle;
            element->power = (ushort)obj.LaserPowerOffset;
            element->speed = (ushort)obj.ScanSpeedOffset;
            element->pulse = (ushort)obj.PulseCycleOffset;
            // Convert.ToByte throws OverflowException for a layer id outside 0 to 255.
            element->layer_id = Convert.ToByte(obj.LayerId);
        }

        /// <summary>
        /// 図形要素を<see cref="MarkingObjectBase"/>へ変換する。
        /// </summary>
        /// <remarks>
        /// buffer + offset の位置から変換を行う。<br/>
        /// 図形要素（図形要素に付随する文字列/パラメータ要素含む）を読み終わったら、<br/>
        /// <paramref name="offset"/>をバッファ内における次の要素開始位置に進め、<br/>
        /// <paramref name="count"/> を +1ずつ増やす。
        /// </remarks>
        private unsafe MarkingObjectBase ReadElements(byte* buffer, ref uint offset, ref int count, uint bufferSize, uint numOfElements)
        {
            // Reads the object element at offset, then every parameter or string element after it.
            // Stops when count reaches numOfElements or another element type appears.
            TElement* elem = (TElement*)(buffer + offset);
            TObjectElement* objEntry = (TObjectElement*)elem; // 図形要素の開始位置

            // Both the fixed object header and the element's own declared size must fit before
            // anything is read.
            if (!IsWithinBuffer(offset, bufferSize, sizeof(TObjectElement)) || !IsWithinBuffer(offset, bufferSize, elem->size))
                return null; // 図形要素が不正 (次の要素開始位置がバッファサイズを超えている）

            try
            {
                #region 図形要素（図形要素に付随する文字列/パラメータ要素含む）を読み取って MarkingObjectBase へ変換する

                MarkingObjectBase markingObj; // 変換先の図形オブジェクト

                // The finally block moves past the object element even when creation or
                // ReadTypeSpecified throws. This way the skip loop in the catch starts at the
                // following element.
                try
                {
                    markingObj = CreateMarkingObject(objEntry);

                    // A null object, as from UnknownObjectConverter, skips all field reads.
                    if (markingObj != null)
                    {
                        // 図形要素から共通項目を読み取る
                        markingObj.ID = (int)objEntry->object_id;
                        markingObj.IsMarkable = Convert.ToBoolean(objEntry->enabled);
                        markingObj.IsWorkImage = Convert.ToBoolean(objEntry->workimage);
                        markingObj.PositionX = objEntry->x;
                        markingObj.PositionY = objEntry->y;
                        markingObj.Angle = objEntry->angle;
                        markingObj.LaserPowerOffset = (int)objEntry->power;
                        markingObj.ScanSpeedOffset = (int)objEntry->speed;

                        // Newer fields are read only from files new enough to contain them: pulse
                        // from version 119, layer id from 3004. Older files keep the object's
                        // defaults.
                        if (ReadingFileVersion >= 119)
                            markingObj.PulseCycleOffset = Convert.ToInt32(objEntry->pulse);

                        if (ReadingFileVersion >= 3004)
                            markingObj.LayerId = Convert.ToInt32(objEntry->layer_id);

                        // 図形要素から図形オブジェクトに固有の項目を読み取る
                        // （呼び元のクラスで実装されたもの）
                        ReadTypeSpecified(markingObj, objEntry);
                    }
                }
                finally
                {
                    // 次の図形要素（文字列、パラメータ要素）へ進める
                    offset += elem->size;
                    // count tallies elements, not objects; one object with two strings adds three.
                    ++count;
                }


                // Trailing elements belong to this object until a different element type appears;
                // that element is left unread for the caller.
                while (count < numOfElements)
                {
                    elem = (TElement*)(buffer + offset); // 次の図形要素（文字列、パラメータ要素）

                    // A header or size that would run past the buffer ends the loop, leaving
                    // offset at that element.
                    if (!IsWithinBuffer(offset, bufferSize, sizeof(TElement)) || !IsWithinBuffer(offset, bufferSize, elem->size))
                        break; // 図形要素が不正 (次の要素開始位置がバッファサイズを超えている）

                    // For parameters, offset and count are passed by reference to
                    // ParamElementConverter.Read and are not advanced in this branch.
                    if (elem->type == (ushort)ElementType.Parameter) // パラメータ要素の場合
                    {
                        // パラメータ要素を読み取って変換する
                        var param = ParamElementConverter.Read(buffer, ref offset, ref count, bufferSize, numOfElements, markingObj, ReadingFileVersion);

                        HandleParam(markingObj, param);
                    }
                    else if (elem->type == (ushort)ElementType.String) // 文字列要素の場合
                    {
                        // 文字列要素を読み込んで、図形オブジェクトに応じた処理を行う
                        var strElem = (TStringElement*)elem;
                        var str = StringElementConverter.Read(strElem);

                        // The string element's own type field tells the converter what the string
                        // means for the object.
                        HandleStringObjParam(markingObj, str, (StringType)strElem->type);

                        // String elements are advanced here by their declared size.
                        offset += elem->size;
                        ++count;
                    }
                    else
                    {
                        break;
                    }
                }

                var csobj = markingObj as CustomShapeObject;
                if (csobj != null)
                {
                    // Runs only after every trailing element has been read.
                    csobj.FillOutElements();
                }

                #endregion


                return markingObj;
            }
            catch
            {
                #region 図形要素（図形要素に付随する文字列/パラメータ要素含む）を変換できなかった場合の読み飛ばし処理

                // On any exception, the remaining parameter and string elements of this object are
                // skipped and null is returned. Reading can then resume at the next object.
                while (count < numOfElements)
                {
                    elem = (TElement*)(buffer + offset); // 次の図形要素（文字列、パラメータ要素）

                    if (!IsWithinBuffer(offset, bufferSize, sizeof(TElement)) || !IsWithinBuffer(offset, bufferSize, elem->size))
                        break; // 図形要素が不正 (次の要素開始位置がバッファサイズを超えている）


                    // Only the two follower types are skipped; an element of any other type stops
                    // the loop.
                    if ((elem->type == (ushort)ElementType.Parameter) ||
                        (elem->type == (ushort)ElementType.String))
                    {
                        // パラメータ要素または文字列要素（図形要素に付随）ならば飛ばす
                        offset += elem->size;
                        ++count;
                    }
                    else
                    {
                        break;
                    }
                }

                // count now covers the failed object and its skipped followers.
                return null;

                #endregion
            }
        }

        /// <summary>
        /// offset から length バイトがバッファ内に収まるかどうかを判定する。
        /// </summary>
        private static bool IsWithinBuffer(uint offset, uint bufferSize, int length)
        {
            // Subtracts instead of adding to avoid overflow. With offset 90 and bufferSize 100, a
            // length of 10 fits and 12 does not; an offset past the end or a negative length
            // fails.
            return (offset <= bufferSize) && (length >= 0) && ((uint)length <= (bufferSize - offset));
        }

        /// <summary>
        /// 図形要素の種類に応じたConverterを取得する。
        /// </summary>
        /// <remarks>対応しないものの場合、<see cref="UnknownObjectConverter"/>を返す。</remarks>
        private static unsafe ObjectElementConverter GetReader(TObjectElement* entry)
        {
            // Seven object types share BarcodeObjectConverter; any other value gets
            // UnknownObjectConverter.
            switch ((ObjectType)entry->object_type)
            {
                case ObjectType.Text:
                    return new TextObjectConverter();

                case ObjectType.Logo:
                    return new LogoObjectConverter();

                case ObjectType.Barcode:
                case ObjectType.Pdf417:
                case ObjectType.Gs1DataBar:
                case ObjectType.Code93:
                case ObjectType.Gs1DataBar2:
                case ObjectType.GS1_128:
                case ObjectType.EanComposite:
                    return new BarcodeObjectConverter();

                case ObjectType.Line:
                    return new LineObjectConverter();

                case ObjectType.Spot:
                    return new SpotObjectConverter();

                case ObjectType.TrueType:
                    return new TrueTypeObjectConverter();

                case ObjectType.LookupText:
                    return new LookupTextObjectElementConverter();

                case ObjectType.PointRad:
                    return new PointRadiationObjectConverter();

                case ObjectType.CustomShape:
                    return new CustomShapeObjectConverter();

                default:
                    return new UnknownObjectConverter();
            }
        }

        /// <summary>
        /// 図形オブジェクトの種類に応じたConverterを取得する。
        /// </summary>
        /// <exception cref="ArgumentException">図形オブジェクトの種類が対応していないもの</exception>
        private static ObjectElementConverter GetWriter(MarkingObjectBase obj)
        {
            switch (obj.ObjectType)
            {
                case MarkingObjectType.LOGO:
                    return new LogoObjectConverter();

                case MarkingObjectType.FIGURE:
                    // Among figures, only straight lines and points are supported; other figure
                    // types fall through to the exception.
                    switch (((Figure)obj).FigureObjectType)
                    {
                        case FigureType.STRAIGHT_LINE:
                            return new LineObjectConverter();

                        case FigureType.POINT:
                            return new SpotObjectConverter();

                        default:
                            break;
                    }
                    break;

                case MarkingObjectType.TEXT:
                    return new TextObjectConverter();

                case MarkingObjectType.BARCODE:
                    return new BarcodeObjectConverter();

                case MarkingObjectType.TRUETYPE:
                    return new TrueTypeObjectConverter();

                case MarkingObjectType.LOOKUP_TEXT:
                    return new LookupTextObjectElementConverter();

                case MarkingObjectType.POINTRAD:
                    return new PointRadiationObjectConverter();

                case MarkingObjectType.CUSTOM_SHAPE:
                    return new CustomShapeObjectConverter();

                default:
                    break;
            }
            // Reached for figure types other than line and point, and for object types not listed.
            throw new ArgumentException();
        }

        #endregion

        #endregion


        #region フィールド

        /// <summary>
        /// 読み込むマークファイルのバージョン
        /// </summary>
        private int _readingFileVersion;

        #endregion
    }
}
