/*
 * Converts text objects. Reading copies the text-specific fields of the element into a TextObject;
 * writing emits one text element followed by a name string and one or two text-data strings.
 * Layout is stored in two bytes, a layout kind and a kerning level, which combine into Fixed,
 * Justified or one of three Proportional layouts. Text data longer than
 * MarkFileSpec.MaxLengthOfTextData is split across a TextData and a TextDataAppendix string, which
 * HandleStringObjParam joins again on read.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmConv.Common;
using System;

namespace LmConv.MarkFile.ElementConverters
{
    /// <summary>
    /// テキスト図形の図形要素⇔MDオブジェクトの変換クラスを提供します。
    /// </summary>
    internal class TextObjectConverter : ObjectElementConverter
    {
        #region enum

        /// <summary>
        /// 文字送りレベル
        /// </summary>
        private enum TextKerningParam
        {
            /// <summary> 1レベル </summary>
            Level1 = 0,

            /// <summary> 1.25レベル </summary>
            Level2 = 1,

            /// <summary> 1.5レベル </summary>
            Level3 = 2,
        }

        /// <summary>
        /// 文字列のレイアウトタイプ
        /// </summary>
        private enum TextLayoutParam
        {
            /// <summary> 固定ピッチ </summary>
            Fixed = 0,

            /// <summary> 比例ピッチ </summary>
            Propotional = 1,

            /// <summary> 自動調整 </summary>
            Justified = 2,
        }

        #endregion

        #region メソッド

        /// <summary>
        /// テキスト図形用の具象図形オブジェクトを生成する。
        /// </summary>
        protected override unsafe MarkingObjectBase CreateMarkingObject(TObjectElement* objEntry)
        {
            // The element is not inspected; ReadElements fills the common fields and
            // ReadTypeSpecified the rest.
            return new TextObject();
        }

        /// <summary>
        /// テキスト図形特有の項目を<see cref="MarkingObjectBase"/>に読み込む。
        /// </summary>
        protected override unsafe void ReadTypeSpecified(MarkingObjectBase obj, TObjectElement* objectEntry)
        {
            var markingObj = obj as TextObject;
            // Within ReadElements the object comes from CreateMarkingObject above, so it is a
            // TextObject.
            if (markingObj == null)
                throw new InvalidOperationException("obj isn't TextObject.");


            // The same address is reinterpreted as the text layout, whose leading part is the
            // common object element.
            var textEntry = (TTextObjectElement*)objectEntry;

            #region フォント・文字列形状・基点に関する項目を読み取る


            // Unlisted shape codes leave ShapeInternal as the new TextObject has it.
            switch ((TTextObjectElement.Shape)textEntry->shape)
            {
                case TTextObjectElement.Shape.Horizontal:
                    markingObj.ShapeInternal = TextShape.Straight;
                    break;

                case TTextObjectElement.Shape.ArcOutward:
                    markingObj.ShapeInternal = TextShape.ArcOutward;
                    break;

                case TTextObjectElement.Shape.ArcInward:
                    markingObj.ShapeInternal = TextShape.ArcInward;
                    break;

                default:
                    break;
            }

            markingObj.Font = textEntry->font;
            markingObj.HOrigin = (TextOrigin)textEntry->h_origin;
            markingObj.VOrigin = (TextVertOrigin)textEntry->v_origin;


            #endregion


            #region 文字列レイアウト項目を読み取る

            // First pass: the layout byte picks Fixed or Justified. For a proportional layout, the
            // kerning byte, read as TextKerning, picks the level. Other values leave Layout
            // unchanged.
            switch (textEntry->layout)
            {
                case (byte)TextLayoutParam.Fixed:
                    markingObj.Layout = TextLayout.Fixed;
                    break;

                case (byte)TextLayoutParam.Justified:
                    markingObj.Layout = TextLayout.Justified;
                    break;

                case (byte)TextLayoutParam.Propotional:
                    switch ((TextKerning)textEntry->kerning)
                    {
                        case TextKerning.Level1:
                            markingObj.Layout = TextLayout.Proportional1;
                            break;

                        case TextKerning.Level2:
                            markingObj.Layout = TextLayout.Proportional2;
                            break;

                        case TextKerning.Level3:
                            markingObj.Layout = TextLayout.Proportional3;
                            break;

                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }

            // Second pass: for a layout that is already proportional, the kerning byte read as
            // TextKerningParam (0, 1, 2) overrides the level. For example, layout 1 with kerning 1
            // gives Proportional2. Fixed and Justified are left alone.
            switch ((TextKerningParam)textEntry->kerning)
            {
                case TextKerningParam.Level1:
                    markingObj.Layout = markingObj.Layout.IsProportional() ? TextLayout.Proportional1 : markingObj.Layout;
                    break;

                case TextKerningParam.Level2:
                    markingObj.Layout = markingObj.Layout.IsProportional() ? TextLayout.Proportional2 : markingObj.Layout;
                    break;

                case TextKerningParam.Level3:
                    markingObj.Layout = markingObj.Layout.IsProportional() ? TextLayout.Proportional3 : markingObj.Layout;
                    break;

                default:
                    break;
            }

            // Files before version 2000 have no interval type or space width. In that case the
            // interval type stays as constructed and space width is set to 0.
            if (ReadingFileVersion >= 2000)
            {
                // The raw byte is converted with default(CharIntervalType) passed as the fallback.
                markingObj.IntervalType = EnumHelper.ConvertToEnum<CharIntervalType>(
                    (int)textEntry->arc_interval_type2,
                    default(CharIntervalType));

                markingObj.SpaceWidth = textEntry->space_width;
            }
            else
            {
                markingObj.SpaceWidth = 0;
            }


            #endregion


            #region 文字列イメージのパラメータ値を読み取る

            // The remaining fields copy across unchanged.
            markingObj.TextWidth = textEntry->justify_width;
            markingObj.LineInterval = textEntry->line_interval;
            markingObj.ObliqueAngle = textEntry->oblique_angle;

            markingObj.BoldWeight = textEntry->bold_width;
            markingObj.BoldLines = textEntry->bold_lines;

            markingObj.CharHeight = textEntry->char_height;
            markingObj.CharWidth = textEntry->char_width;
            markingObj.CharInterval = textEntry->char_interval;
            markingObj.CharAngle = textEntry->char_rotate_angle;

            markingObj.Radius = textEntry->radius;
            markingObj.CharIntervalAngle = textEntry->char_interval_angle;
            markingObj.TextOpenAngle = textEntry->justify_angle;

            #endregion
        }

        /// <summary>
        /// テキスト図形の図形要素（文字列、パラメータ要素も含む）を<see cref="ExtendableBuffer"/>に書き込む。
        /// </summary>
        /// <remarks>
        /// <paramref name="position"/>からバッファ内に書き込む。<br/>
        /// 図形要素に付随する文字列/パラメータ要素も同様に書き込む。<br/>
        /// <paramref name="position"/>, <paramref name="count"/>に書き込んだ分を加算する。
        /// </remarks>
        protected override unsafe void WriteElements(ExtendableBuffer buffer, ref int position, ref int count, MarkingObjectBase obj)
        {
            var markingObj = obj as TextObject;
            if (markingObj == null)
                throw new InvalidOperationException("obj isn't TextObject.");


            #region 図形要素を書き込む

            // Alloc may replace the array, so it runs before Buffer is pinned. Alloc advances
            // Length, while position is advanced separately after the element is written.
            int entrySize = sizeof(TTextObjectElement);
            buffer.Alloc(entrySize); // バッファを拡張しておいて、

            // Pins the array so the struct can be written in place at position.
            fixed (byte* p = &buffer.Buffer[position])
            {
                var textEntry = (TTextObjectElement*)p;
                // Sets the shared fields, including an element size equal to the full text struct.
                WriteCommon((TObjectElement*)textEntry, obj, entrySize, ObjectType.Text); // 共通項目の設定

                textEntry->font = (byte)markingObj.Font;

                // Shape codes are 0, 2 and 3; other shapes leave the byte unwritten.
                switch (markingObj.ShapeInternal)
                {
                    case TextShape.Straight:
                        textEntry->shape = 0;
                        break;

                    case TextShape.ArcOutward:
                        textEntry->shape = 2;
                        break;

                    case TextShape.ArcInward:
                        textEntry->shape = 3;
                        break;
                }

                textEntry->h_origin = (byte)markingObj.HOrigin;
                textEntry->v_origin = (byte)markingObj.VOrigin;

                // All three proportional layouts share one layout code; the level goes into the
                // kerning byte below.
                switch (markingObj.Layout)
                {
                    case TextLayout.Fixed:
                        textEntry->layout = (byte)TextLayoutParam.Fixed;
                        break;

                    case TextLayout.Justified:
                        textEntry->layout = (byte)TextLayoutParam.Justified;
                        break;

                    case TextLayout.Proportional1:
                    case TextLayout.Proportional2:
                    case TextLayout.Proportional3:
                        textEntry->layout = (byte)TextLayoutParam.Propotional;
                        break;

                    default:
                        break;
                }

                // Kerning defaults to Level3. Layout minus one is read as a TextKerning, so this
                // mapping relies on how the two enums are numbered; values that match no case keep
                // Level3.
                textEntry->kerning = (byte)TextKerningParam.Level3;
                switch ((TextKerning)(markingObj.Layout - 1))
                {
                    case TextKerning.Level1:
                        textEntry->kerning = (byte)TextKerningParam.Level1;
                        break;

                    case TextKerning.Level2:
                        textEntry->kerning = (byte)TextKerningParam.Level2;
                        break;

                    case TextKerning.Level3:
                        textEntry->kerning = (byte)TextKerningParam.Level3;
                        break;
                }

                // The interval type is written for every text object, whereas the reader only
                // takes it from version 2000 on.
                textEntry->arc_interval_type2 = (byte)markingObj.IntervalType;

                textEntry->justify_width = markingObj.TextWidth;
                textEntry->line_interval = markingObj.LineInterval;
                textEntry->oblique_angle = markingObj.ObliqueAngle;

                textEntry->bold_width = (ushort)markingObj.BoldWeight;
                textEntry->bold_pitch = (ushort)markingObj.BoldFillPitch;
                textEntry->bold_lines = (ushort)markingObj.BoldLines;

                textEntry->char_height = markingObj.CharHeight;
                textEntry->char_width = markingObj.CharWidth;
                textEntry->char_interval = markingObj.CharInterval;
                textEntry->char_rotate_angle = markingObj.CharAngle;

                textEntry->radius = markingObj.Radius;
                textEntry->justify_angle = markingObj.TextOpenAngle;
                textEntry->char_interval_angle = markingObj.CharIntervalAngle;

                // Both row fields are written as -1 for every text object.
                textEntry->start_row = -1;
                textEntry->end_row = -1;

                textEntry->space_width = markingObj.SpaceWidth;
            }

            // Moves past the text element, counted as one element, before the strings follow.
            position += entrySize;
            ++count;

            #endregion


            // 名前文字列要素を書き込む
            StringElementConverter.Write(buffer, ref position, ref count, StringType.Name, obj.Name);

            // テキストデータ文字列要素を書き込む
            var textdata = markingObj.Data;

            // Text longer than the limit is split in two. For example, with a limit of N and N + 5
            // characters, the first N go into TextData and the last 5 into TextDataAppendix.
            if (textdata.Length > MarkFileSpec.MaxLengthOfTextData)
            {
                StringElementConverter.Write(
                    buffer, ref position, ref count,
                    StringType.TextData, textdata.Substring(0, MarkFileSpec.MaxLengthOfTextData));

                StringElementConverter.Write(
                    buffer, ref position, ref count,
                    StringType.TextDataAppendix, textdata.Substring(MarkFileSpec.MaxLengthOfTextData));
            }
            else
            {
                // Text within the limit goes in a single TextData string.
                StringElementConverter.Write(
                    buffer, ref position, ref count,
                    StringType.TextData, textdata);
            }
        }

        /// <summary>
        /// テキストデータ文字列要素の読み取り処理を行う。
        /// </summary>
        protected override void HandleStringObjParam(MarkingObjectBase obj, string str, StringType strtype)
        {
            var markingObj = obj as TextObject;
            if (markingObj == null)
                throw new InvalidOperationException("obj isn't TextObject.");

            // TextData replaces the text and TextDataAppendix appends to it. The write order
            // above, TextData first, is what reassembles the text.
            switch (strtype)
            {
                case StringType.TextData:
                    markingObj.Data = str;
                    break;

                case StringType.TextDataAppendix:
                    markingObj.Data += str;
                    break;

                default:
                    // Anything else, such as the name, goes to the base class.
                    base.HandleStringObjParam(obj, str, strtype);
                    break;
            }
        }

        #endregion
    }
}
