/*
 * Describes the VEC file records. There is a 40-byte header, and an extended header whose first 40
 * bytes repeat it, followed by 24 more. Points come in 5-byte and 7-byte forms, each packing kind
 * and attribute into one info byte.
 */
using System.Runtime.InteropServices;

namespace LmVect.LogoConv.Internals
{
    /// <summary>
    /// VECファイル（旧形式）のヘッダ。40バイト。VecType 1 は16ビット座標の点（TVECPoint）を表す。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal unsafe struct TVECHeader
    {
        public uint Count;
        public uint VecType;
        public uint Scale;
        /// <summary>
        /// Three uints plus 28 reserved bytes make the 40 bytes.
        /// </summary>
        public fixed byte Reserved[28];

        /// <summary>点が16ビット座標か</summary>
        public bool Use16BitCoord
        {
            get { return this.VecType == 1; }
            // Writing false stores 2, and the getter treats only 1 as 16-bit, so any other VecType
            // reads as false.
            set { this.VecType = value ? 1u : 2u; }
        }

        /// <summary>ヘッダをファイル上のバイト列にします。</summary>
        public byte[] ToBytes()
        {
            // Copies the struct's bytes as they sit in memory, in the machine's byte order.
            var bytes = new byte[sizeof(TVECHeader)];
            fixed (byte* p = bytes)
            {
                *(TVECHeader*)p = this;
            }
            return bytes;
        }
    }

    /// <summary>
    /// VEC拡張ファイルの先頭のうち、旧形式のヘッダに当たる部分。40バイト。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal unsafe struct TVecStdHeader
    {
        public uint Count;
        public uint VecType;
        public uint Scale;
        public fixed byte Reserved[28];
    }

    /// <summary>
    /// VEC拡張ファイルのヘッダ。TVecStdHeader に続けてシグネチャ以降の24バイトを持つ。
    /// アドレスはシグネチャの位置からの相対値。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal unsafe struct TVecExHeader
    {
        public uint Count;
        public uint VecType;
        public uint Scale;
        public fixed byte Reserved[28];
        /// <summary>
        /// Offset 40, right after the part shared with TVecStdHeader; the whole struct is 64 bytes.
        /// </summary>
        public uint Signature;
        public ushort FileType;
        public ushort FileVersion;
        public uint PrimaryDataStart;
        public uint PrimaryDataCount;
        public uint OriginalDataStart;
        public uint OriginalDataSize;
    }

    /// <summary>
    /// 16ビット座標の点（5バイト）。info の下位4ビットが種類、上位4ビットが属性。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TVECPoint
    {
        public short X;
        public short Y;
        private byte info;

        public TVECPoint(short x, short y, VECPointKind kind, VECAttribute attr)
        {
            this.X = x;
            this.Y = y;
            // The attribute goes to the high nibble and the kind to the low nibble: End (3) with
            // Attribute1 (1) gives 0x13.
            this.info = (byte)(((byte)attr << 4) | ((byte)kind & 0x0F));
        }

        public VECPointKind Kind
        {
            get { return (VECPointKind)(this.info & 0x0F); }
        }
    }

    /// <summary>
    /// 24ビット座標の点（7バイト、リトルエンディアン）。info は TVECPoint と同じ。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal unsafe struct TVEC24Point
    {
        private fixed byte x[3];
        private fixed byte y[3];
        private byte info;

        public TVEC24Point(int x, int y, VECPointKind kind, VECAttribute attr)
        {
            for (int i = 0; i < 3; i++)
            {
                // Low byte first: 0x012345 is stored as 45 23 01, and -1 becomes FF FF FF, its
                // 24-bit two's complement form.
                this.x[i] = (byte)(x >> (8 * i));
                this.y[i] = (byte)(y >> (8 * i));
            }
            this.info = (byte)(((byte)attr << 4) | ((byte)kind & 0x0F));
        }
    }
}
