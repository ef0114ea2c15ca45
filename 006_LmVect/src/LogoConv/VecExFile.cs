/*
 * Holds the shared definitions of the VEC-extended binary layout: format and element type codes,
 * packed structs whose field order is the on-disk order, and the valid signature value. It also
 * hands out one lazily created composer and one decomposer, and offers small offset helpers that
 * shift an address past the standard header, round it to 4 bytes, and size a block of vector
 * records.
 */
using System.Runtime.InteropServices;
using LmVect.LogoConv.Internals;

namespace LmVect.LogoConv {
    /// <summary>
    /// VEC拡張形式へのコンバートを行うクラスです。
    /// </summary>
    internal class VecExFile {

        /// <summary>
        /// 選択可能なコンバータ形式のEnumです。
        /// </summary>
        internal enum VecExFileType
        {
            /// <summary>
            /// These codes identify which source format a converted file came from.
            /// </summary>
            VecFile     = 0x0003,
            DxfFile     = 0x8010,
            HpglFile    = 0x8011,
            BmpFile     = 0x8012,
            JpegFile    = 0x8013,
        }

        /// <summary>
        /// プリマリデータのEnumです。
        /// </summary>
        internal enum PrimaryDataType {
            DataList = 0x1002,
        }

        /// <summary>
        /// 要素構造体です。
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TElement {
            public ushort type;
            public ushort size;
        }

        /// <summary>
        /// 2010.3 VEC拡張 プリマリデータ構造体です。
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TPrimaryData {
#pragma warning disable 0169
            /// <summary>
            /// Only DataList is defined; the record is 12 bytes with Pack = 4.
            /// </summary>
            public ushort primaryDataType;  //'0x1002:DataList'
            /// <summary>
            /// This is a fixed per-element size, unlike TtdFile, where the elements carry their own
            /// sizes.
            /// </summary>
            public ushort  elementSize;     //'要素サイズ(固定長)
            public uint elementStart;       //'要素データ開始位置
            public uint elementCount;       //'要素データ数
#pragma warning restore 0169
        }

        /// <summary>
        /// データタイプです。
        /// </summary>
        internal enum ElementType {
            VecConvertParam = 0x2100,
        }

        /// <summary>
        /// データ構造体です。
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TVecConvertParamElement {
#pragma warning disable 0169
            /// <summary>
            /// The common 4-byte type and size prefix; with Pack = 4 the whole element is 60 bytes.
            /// </summary>
            public TElement element;

            public int offsetX;
            public int offsetY;
            public int offsetAngle;

            public byte aspectRatio;
            public byte origin;

            public byte optimize;
            public byte fillDirection;

            public byte fontNumber;
            public byte invert;

            public byte bitmapMode;
            public byte antialias;

            public int width;
            public int height;

            public ushort threshold;
            public ushort resolution;

            /// <summary>
            /// Four 32-bit fields store layer usage.
            /// </summary>
            public uint usedLayer0;
            public uint usedLayer1;
            public uint usedLayer2;
            public uint usedLayer3;

            public int fillPitch;

            public byte isFixed;
            /// <summary>
            /// These three bytes pad isFixed out to a 4-byte boundary at the end of the struct.
            /// </summary>
            private readonly byte reserved0;
            private readonly byte reserved1;
            private readonly byte reserved2;
#pragma warning restore 0169
        }

        /// <summary>
        /// Vect拡張ファイル生成に用いるComposerのpointerです。
        /// </summary>
        private static VecExFileComposer composer = null;

        /// <summary>
        /// VectオリジナルファイルのDecomposerのpointerです。
        /// </summary>
        private static VecExFileDecomposer decomposer = null;

        /// <summary>
        /// VEC拡張のSignatureです。
        /// </summary>
        internal const uint ValidSignature          = 0x584E5553;
        
        /// <summary>
        /// Composerクラスのインスタンスを戻します。
        /// </summary>
        internal static VecExFileComposer GetComposer() {
            // Both accessors create their object on the first call and return the same reference
            // after that.
            return composer ?? (composer = new VecExFileComposer());
        }

        /// <summary>
        /// Decomposerクラスのインスタンスを戻します。
        /// </summary>
        internal static VecExFileDecomposer GetDecomposer() {
            return decomposer ?? (decomposer = new VecExFileDecomposer());
        }

        /// <summary>
        /// ファイルシグネチャを取得します。
        /// </summary>
        internal unsafe static uint ShiftToSignature(uint address) {
            // This adds the size of TVecStdHeader, so an address counted from the signature
            // becomes an absolute file position.
            return (address + (uint) sizeof(TVecStdHeader));
        }

        /// <summary>
        /// IsValidVecExSignature
        /// </summary>
        internal static bool IsValidSignature(uint signature) {
            return (ValidSignature == signature);
        }

        /// <summary>
        /// 4バイト境界に乗っていなかったら乗っけます。
        /// </summary>
        internal static uint RoundTo4ByteBoundary(uint address) {
            // For example, 5 gives (5 + 4) & ~3 = 8, 7 gives 11 & ~3 = 8, and 8 is returned
            // unchanged.
            if ((address & 0x03) != 0) {
                address = (address + 4) & ~((uint) 0x03);
            }
            return address;
        }

        /// <summary>
        /// Vect Dataのサイズを求めます。
        /// </summary>
        internal unsafe static uint CalcVecDataSize(uint dataCount) {
            // The byte size is the record count times the size of TMcVect, computed in uint.
            return(dataCount * (uint) sizeof(TMcVect));
        }
    }
}
