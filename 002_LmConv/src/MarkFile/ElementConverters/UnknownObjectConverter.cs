/*
 * Handles object types that no other converter recognises. Reading yields no object and discards
 * the element's parameters and strings; writing is refused.
 */
using LmCore.MarkingData;
using LmConv.Common;
using System;

namespace LmConv.MarkFile.ElementConverters
{
    /// <summary>
    /// 未知の図形要素⇔異常オブジェクトの変換クラスを提供します。
    /// </summary>
    internal class UnknownObjectConverter : ObjectElementConverter
    {
        /// <summary>
        /// 常にnullを返す。
        /// </summary>
        protected override unsafe MarkingObjectBase CreateMarkingObject(TObjectElement* objEntry)
        {
            // With a null object, ReadElements skips the common fields, walks past the trailing
            // elements, and returns null.
            return null;
        }

        /// <summary>
        /// なにもしない。
        /// </summary>
        protected override unsafe void ReadTypeSpecified(MarkingObjectBase obj, TObjectElement* objectEntry)
        {
        }

        /// <summary>
        /// 常に<see cref="NotSupportedException"/>例外をスローする。
        /// </summary>
        protected override void WriteElements(ExtendableBuffer buffer, ref int position, ref int count, MarkingObjectBase obj)
        {
            // GetWriter never selects this converter, as it lists no unknown type.
            throw new NotSupportedException();
        }

        /// <summary>
        /// なにもしない。
        /// </summary>
        protected override void HandleStringObjParam(MarkingObjectBase obj, string str, StringType strtype)
        {
        }

        /// <summary>
        /// なにもしない。
        /// </summary>
        protected override void HandleParam(MarkingObjectBase obj, SettingBase param)
        {
        }
    }
}
