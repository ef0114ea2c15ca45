/*
 * The file's root header, read and written at offset 0 after the signature.
 */
using System;

namespace LmConv.Common
{
    internal class RootEntry
    {
        #region Constants

        /// <summary>
        /// A 4-byte signature plus four 16-bit fields.
        /// </summary>
        internal const UInt16 ByteLength = 12;

        /// <summary>
        /// Written and compared as a little-endian UInt32; a mismatch makes the reader return null.
        /// </summary>
        internal const UInt32 Signature = 0x584E5553;

        #endregion

        #region Ctor

        internal RootEntry()
        {

        }

        #endregion

        #region Properties

        internal UInt16 FileType
        {
            get;
            set;
        }

        internal UInt16 FileVersion
        {
            get;
            set;
        }

        internal UInt16 PrimaryStartAddress
        {
            get;
            set;
        }

        internal UInt16 PrimaryCount
        {
            get;
            set;
        }

        #endregion
    }
}
