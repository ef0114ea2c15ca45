/*
 * Holds an element header as read from a file: a 16-bit type, then a 16-bit size, ByteLength bytes
 * in all.
 */
using System;

namespace LmConv.Common
{
    internal class ElemEntry
    {
        #region Constants

        internal const Int32 ByteLength = 4;

        #endregion

        #region Properties

        internal UInt16 ElementType
        {
            get;
            set;
        }

        internal UInt16 ElementSize
        {
            get;
            set;
        }

        #endregion
    }
}
