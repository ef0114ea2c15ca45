/*
 * One 12-byte primary table entry: its type, a fixed size, and the address and number of its
 * elements.
 */
using System;

namespace LmConv.Common
{
    internal class PrimEntry
    {
        #region Constants

        /// <summary>
        /// 2 + 2 + 4 + 4 bytes, in the order the writer emits them.
        /// </summary>
        internal const UInt16 ByteLength = 12;

        #endregion

        #region Properties

        internal UInt16 PrimaryType
        {
            get;
            set;
        }

        internal UInt16 FixedSize
        {
            get;
            set;
        }

        internal UInt32 ElementStartAddress
        {
            get;
            set;
        }

        internal UInt32 ElementCount
        {
            get;
            set;
        }

        #endregion
    }
}
