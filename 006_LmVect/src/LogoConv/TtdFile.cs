/*
 * Reads and writes a binary file made of a fixed header, a block of VEC24 point records, and a
 * primary-data table that points to a chain of typed elements holding TrueType text settings and
 * strings. Load reads the header, then the primary-data records, then walks the elements of each
 * DataList record, using each element's size to find the next one, and copies the values into the
 * supplied TrueTypeObject. Save works out every offset first, builds the header, the primary
 * record and the element buffers in memory, and then writes header, points, primary record and
 * elements in that order. Every offset stored in the file counts from the signature position, 0x28
 * bytes into the file, so each seek adds SignatureOffset. The structs are cast to and from raw
 * bytes through pointers, so their field order and packing are the on-disk layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using LmCore.MarkingData;
using LmCore.Utility;
using LmVect.LogoConv.Internals;

namespace LmVect.LogoConv {

    /// <summary>
    /// VECファイルの入出力を行うクラスです。
    /// </summary>
    public static class TtdFile {
        /// <summary>
        /// シグネチャオフセットです。
        /// </summary>
        private const int SignatureOffset = 0x28;

        /// <summary>
        /// 2010.3 デコード対象ファイル情報構造体です。
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private unsafe struct TTtdFileHeader {
            /// <summary>
            /// シグネチャオフセットまでの予約領域.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 40)]
            public unsafe struct ReservedArea {
#pragma warning disable 0169
                //固定要素
                public byte FixedElementField;
#pragma warning restore 0169
            }

#pragma warning disable 0169
            /// <summary>
            /// This 40-byte block puts signature at file offset 0x28, the value of SignatureOffset,
            /// and makes the whole header 64 bytes (40 + 4 + 2 + 2 + 4 × 4).
            /// </summary>
            private ReservedArea reserved;

            /// <summary>
            /// MakeHeader writes fixed values into signature, fileType and fileVersion.
            /// </summary>
            public uint signature;
            public ushort fileType;
            public ushort fileVersion;

            /// <summary>
            /// This is an offset relative to the signature, not to the start of the file, so
            /// LoadPrimaryData seeks to SignatureOffset + primaryDataStart.
            /// </summary>
            public uint primaryDataStart;
            /// <summary>
            /// This is the number of consecutive TPrimaryData records that LoadPrimaryData reads;
            /// Save always writes 1.
            /// </summary>
            public uint primaryDataCount;
            /// <summary>
            /// This is relative to the signature; Save stores 64 − 40 = 24, which points directly
            /// after the header where the points are written.
            /// </summary>
            public uint vec24DataStart;
            public uint vec24DataCount;
#pragma warning restore 0169
        }

        /// <summary>
        /// データ構造体です。
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct TPrimaryData {
#pragma warning disable 0169
            /// <summary>
            /// Load casts this to PrimaryDataType and processes only DataList records; records of
            /// any other type are read but ignored.
            /// </summary>
            public ushort primaryDataType;
            /// <summary>
            /// Save writes 0 here, and Load does not use it; each element's own TElement.size
            /// decides how far to step.
            /// </summary>
            public ushort elementSize;

            /// <summary>
            /// This is signature-relative like the header offsets; Save sets it to primaryDataStart
            /// + 12 so the elements directly follow the 12-byte record.
            /// </summary>
            public uint elementStart;
            /// <summary>
            /// This is the number of size-chained elements that LoadDataList walks, starting at
            /// elementStart.
            /// </summary>
            public uint elementCount;
#pragma warning restore 0169
        }

        /// <summary>
        /// プリマリーデータのタイプです。
        /// </summary>
        private enum PrimaryDataType {
            DataList = 0x1002,
        }

        /// <summary>
        /// 要素構造体です。
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct TElement {
#pragma warning disable 0169
            /// <summary>
            /// This selects the loader in LoadDataElement; an unrecognised type is skipped by its
            /// size.
            /// </summary>
            public ushort type;
            /// <summary>
            /// This is the total byte length of the element, including this 4-byte prefix, so the
            /// next element starts at offset + size; LoadDataElement rejects values below 4.
            /// </summary>
            public ushort size;
#pragma warning restore 0169
        }

        /// <summary>
        /// 文字列要素タイプです。
        /// </summary>
        private enum ElementType {
            TrueTypeParam = 0x2000,
            String = 0x2001,
        }

        /// <summary>
        /// 文字列要素の構造体です。
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct TStringElement {
#pragma warning disable 0169
            /// <summary>
            /// The 4-byte prefix plus type and count make an 8-byte head, which the UTF-16
            /// characters follow directly.
            /// </summary>
            public TElement elementInfo;

            public ushort type;
            /// <summary>
            /// This counts characters, not bytes, and does not include the terminator or padding
            /// that MakeStringElement adds.
            /// </summary>
            public ushort count;
#pragma warning restore 0169
        }

        /// <summary>
        /// 文字列の種別を示します。
        /// </summary>
        private enum StringType {
            TextData = 0x0000,        // 書込テキスト
            FontFamilyName = 0x0001,  // フォント名
        }

        /// <summary>
        /// トゥルータイプの構造体です。
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct TTrueTypeParamElement {
#pragma warning disable 0169
            /// <summary>
            /// With Pack = 4 this struct is 52 bytes; LoadTrueTypeParamElement needs at least that
            /// many bytes in the element buffer.
            /// </summary>
            public TElement elementInfo;

            public byte shape;    // 変形
            public byte layout;   // 配置方向
            public byte hOrigin;  // 横基点
            public byte vOrigin;  // 縦基点

            public byte kerning;  // カーニング
            public byte isBold;   // 太字
            public byte isItalic; // 斜体

            /// <summary>
            /// This pads the seven flag bytes to 8, so charHeight falls on a 4-byte boundary at
            /// offset 12.
            /// </summary>
            private byte reserved0;

            public int charHeight;    // 文字高さ
            public int charWidth;     // 文字幅
            public int charInterval;  // 文字間隔
            public int lineInterval;  // 行間隔

            public int justifyWidth;  // 文字幅調節幅

            public int radius;              // 変形半径
            public int charIntervalAngle;   // 文字間隔角度
            public int justifyAngle;        // 文字幅調節角度

            public byte isHatched;          // ハッチング仕様
            public byte isWithoutOutline;   // 輪郭線なし仕様
            public byte hatchingDirection;  // ハッチング方向 

            /// <summary>
            /// This pads the three hatching bytes to 4 so the two 16-bit hatching fields fill the
            /// last 4 bytes.
            /// </summary>
            private byte reserved1;

            public ushort hatchingPitch;    // ハッチングピッチ
            public short hatchingMargin;    // ハッチング輪郭線隙間
#pragma warning restore 0169
        }

        /// <summary>
        /// VECファイルをLoadします。
        /// </summary>
        internal static void Load(string inputFilePath, TrueTypeObject obj) {
            using (FileStream inputFile = WinFileSystemHelper.CreateFileStream(inputFilePath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                TTtdFileHeader header = new TTtdFileHeader();
                // The header has to be read first, because it supplies the position and count of
                // the primary-data records read next.
                LoadHeader(inputFile, ref header);
                TPrimaryData[] primaryData = LoadPrimaryData(inputFile, ref header);
                // Each DataList record loads its elements into the same obj, so a later element
                // overwrites a value set by an earlier one.
                foreach (TPrimaryData item in primaryData) {
                    switch ((PrimaryDataType) item.primaryDataType) {
                        case PrimaryDataType.DataList:
                            LoadDataList(inputFile, item, obj);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// VECファイルをSaveします。
        /// </summary>
        internal unsafe static void Save(string outputFilePath, List<TVect[]> vecdataList, TrueTypeObject obj) {
            // The total number of points across all the arrays fixes how much space the point
            // block takes, and therefore where the primary data starts.
            int vec24DataCount = 0;
            foreach (TVect[] item in vecdataList) {
                vec24DataCount += item.Length;
            }
            // For example, with no points primaryDataStart is 0x28, so the primary record is
            // written at file offset 0x28 + 0x28 = 0x50.
            uint primaryDataStart = (uint) (SignatureOffset + vec24DataCount * sizeof(TVEC24Point));

            // ファイルヘッダー
            byte[] fileHeader = MakeHeader(vec24DataCount, primaryDataStart);

            // 管理データ(TrueType情報)
            List<byte[]> elements = new List<byte[]>();
            // Load dispatches on element and string type, so it does not depend on this order of
            // parameters, text and font name.
            elements.Add(MakeTrueTypeParamElement(obj));
            elements.Add(MakeStringElement(obj.Data, StringType.TextData));
            elements.Add(MakeStringElement(obj.FontFamilyName, StringType.FontFamilyName));
            // This is built after the element list so that elementCount is known.
            byte[] primaryData = MakePrimaryData(primaryDataStart, elements);

            // ファイルへWrite
            using (FileStream output = WinFileSystemHelper.CreateFileStream(outputFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None)) {
                // ファイルヘッダー
                output.Write(fileHeader, 0, fileHeader.Length);

                // VECデータ
                foreach (TVect[] item in vecdataList) {
                    foreach (TVect vect in item) {
                        // Each TVect is converted to the on-disk point struct, and its bytes are
                        // written in memory order, matching the struct's layout.
                        TVEC24Point p = (TVEC24Point) vect;
                        byte* c = (byte*) (&p);
                        for (int i = 0; i < sizeof(TVEC24Point); i++) {
                            output.WriteByte(c[i]);
                        }
                    }
                }

                // 管理データ
                output.Seek(SignatureOffset + primaryDataStart, SeekOrigin.Begin);
                output.Write(primaryData, 0, primaryData.Length);

                // TrueType情報
                foreach (byte[] buffer in elements) {
                    output.Write(buffer, 0, buffer.Length);
                }
            }
        }

        /// <summary>
        /// DataListのロードをします。
        /// </summary>
        private static void LoadDataList(FileStream inputFile, TPrimaryData item, TrueTypeObject obj) {
            // This converts the signature-relative start into an absolute file position.
            uint offset = SignatureOffset + item.elementStart;
            for (int i = 0; i < item.elementCount; i++) {
                // Each call returns the absolute offset of the next element, so the elements must
                // be contiguous and their size fields correct.
                offset = LoadDataElement(inputFile, offset, obj);
            }
        }

        /// <summary>
        /// DataListの内容をロードします。
        /// </summary>
        private unsafe static uint LoadDataElement(FileStream inputFile, uint offset, TrueTypeObject obj) {
            // This seeks for each element because the previous element's loader does not leave the
            // stream at the next element.
            inputFile.Seek(offset, SeekOrigin.Begin);
            byte[] buffer = new byte[sizeof(TElement)];
            inputFile.Read(buffer, 0, buffer.Length);

            ushort elementType = BitConverter.ToUInt16(buffer, 0);
            ushort elementSize = BitConverter.ToUInt16(buffer, 2);
            // A size below the 4-byte prefix could not contain its own header and would make the
            // offset stop advancing, so it is rejected.
            if (elementSize < sizeof(TElement)) {
                throw new InvalidDataException();
            }
            // The buffer keeps the 4 bytes already read and grows to the full element, so the
            // typed loaders can cast from offset 0.
            Array.Resize(ref buffer, elementSize);
            inputFile.Read(buffer, sizeof(TElement), buffer.Length - sizeof(TElement));

            switch ((ElementType) elementType) {
                case ElementType.TrueTypeParam:
                    LoadTrueTypeParamElement(buffer, obj);
                    break;
                case ElementType.String:
                    LoadStringElement(buffer, obj);
                    break;
                default:
                    break;
            }
            // For example, a 52-byte TrueType element at offset 0x34 gives 0x68 as the next
            // offset, whether or not its type was recognised.
            return offset + elementSize;
        }

        /// <summary>
        /// TrueType情報の要素のロードします。
        /// </summary>
        private unsafe static void LoadTrueTypeParamElement(byte[] buffer, TrueTypeObject obj) {
            // The buffer must cover all 52 bytes of the struct before the pointer cast reads its
            // fields.
            if (buffer.Length < sizeof(TTrueTypeParamElement)) {
                throw new InvalidDataException();
            }
            fixed (byte* p = buffer) {
                TTrueTypeParamElement* e = (TTrueTypeParamElement*) p;
                obj.Shape = (TrueTypeShape) e->shape;
                obj.Layout = (TrueTypeLayout) e->layout;
                obj.HOrigin = (TrueTypeHOrigin) e->hOrigin;
                obj.VOrigin = (TrueTypeVOrigin) e->vOrigin;
                // Convert.ToBoolean maps any nonzero byte to true and 0 to false.
                obj.IsKerningEnabled = Convert.ToBoolean(e->kerning);
                obj.IsBold = Convert.ToBoolean(e->isBold);
                obj.IsItalic = Convert.ToBoolean(e->isItalic);
                obj.CharHeight = e->charHeight;
                obj.CharWidth = e->charWidth;
                obj.CharInterval = e->charInterval;
                obj.LineInterval = e->lineInterval;
                // TextWidth is stored in justifyWidth, and ArcOpenAngle in justifyAngle below;
                // MakeTrueTypeParamElement uses the same pairing.
                obj.TextWidth = e->justifyWidth;
                obj.Radius = e->radius;
                obj.CharIntervalAngle = e->charIntervalAngle;
                obj.ArcOpenAngle = e->justifyAngle;
                obj.IsHatched = Convert.ToBoolean(e->isHatched);
                obj.IsWithoutOutline = Convert.ToBoolean(e->isWithoutOutline);
                obj.HatchingDirection = (TrueTypeHatchingDirection) e->hatchingDirection;
                obj.HatchingPitch = e->hatchingPitch; 
                obj.HatchingMargin = e->hatchingMargin; 
            }
        }

        /// <summary>
        /// 文字列要素のロードします。
        /// </summary>
        private unsafe static void LoadStringElement(byte[] buffer, TrueTypeObject obj) {
            if (buffer.Length < sizeof(TStringElement)) {
                throw new InvalidDataException();
            }
            fixed (byte* p = buffer) {
                TStringElement* e = (TStringElement*) p;
                // This checks that count UTF-16 characters (2 bytes each) fit after the 8-byte
                // head, computing in long.
                if ((long) e->count * sizeof(char) > buffer.Length - sizeof(TStringElement)) {
                    throw new InvalidDataException();
                }
                // Only count characters are taken, so the zero terminator and padding written by
                // MakeStringElement are dropped.
                string str = new string((char*) (p + sizeof(TStringElement)), 0, e->count);
                switch ((StringType) e->type) {
                    case StringType.TextData:
                        obj.Data = str;
                        break;
                    case StringType.FontFamilyName:
                        obj.FontFamilyName = str;
                        break;
                    // Strings of any other type are read but not stored.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// プリマリーデータをロードをします。
        /// </summary>
        private unsafe static TPrimaryData[] LoadPrimaryData(FileStream inputFile, ref TTtdFileHeader header) {
            inputFile.Seek(SignatureOffset + header.primaryDataStart, SeekOrigin.Begin);
            // The array length comes from the header; a count of 0 gives an empty array, and Load
            // then reads no elements.
            TPrimaryData[] ret = new TPrimaryData[header.primaryDataCount];
            for (int i = 0; i < header.primaryDataCount; i++) {
                byte[] buffer = new byte[sizeof(TPrimaryData)];
                inputFile.Read(buffer, 0, buffer.Length);
                fixed (byte* p = buffer) {
                    // The records are read one after another, each 12 bytes, from the
                    // signature-relative start.
                    ret[i] = *(TPrimaryData*) p;
                }
            }

            return ret;
        }

        /// <summary>
        /// ヘッダーをロードします。
        /// </summary>
        private unsafe static void LoadHeader(FileStream inputFile, ref TTtdFileHeader header) {
            byte[] buffer = new byte[sizeof(TTtdFileHeader)];
            inputFile.Seek(0, SeekOrigin.Begin);
            inputFile.Read(buffer, 0, buffer.Length);
            fixed (byte* p = buffer) {
                // The header is copied out of the pinned buffer as a whole struct, so it is a
                // byte-for-byte image of the first 64 bytes.
                header = *(TTtdFileHeader*) p;
            }
        }

        /// <summary>
        /// ヘッダー情報を作成します。
        /// </summary>
        private unsafe static byte[] MakeHeader(int vec24DataCount, uint primaryDataStart) {
            byte[] ret = new byte[sizeof(TTtdFileHeader)];
            fixed (byte* p = ret) {
                TTtdFileHeader* header = (TTtdFileHeader*) p;
                header->signature = 0x584E5553;
                header->fileType = 0x8014;
                header->fileVersion = 0x0000;
                header->primaryDataStart = primaryDataStart;
                // Only one primary record is written: the DataList built by MakePrimaryData.
                header->primaryDataCount = 1;
                // This evaluates to 24: the point block starts at file offset 64, which is 24
                // bytes past the signature.
                header->vec24DataStart = (uint) (sizeof(TTtdFileHeader) - TtdFile.SignatureOffset);
                header->vec24DataCount = (uint) vec24DataCount;
            }
            return ret;
        }

        /// <summary>
        /// プリマリーデータを作成します。
        /// </summary>
        private unsafe static byte[] MakePrimaryData(uint primaryDataStart, List<byte[]> dataElements) {
            byte[] ret = new byte[sizeof(TPrimaryData)];
            fixed (byte* p = ret) {
                TPrimaryData* header = (TPrimaryData*) p;
                header->primaryDataType = (ushort) PrimaryDataType.DataList;
                // The elements have variable sizes, so 0 is written here and each element carries
                // its own size.
                header->elementSize = 0;
                // For example, primaryDataStart 0x28 gives elementStart 0x34, directly after the
                // 12-byte record.
                header->elementStart = (uint) (primaryDataStart + sizeof(TPrimaryData));
                header->elementCount = (uint) dataElements.Count;
            }
            return ret;
        }

        /// <summary>
        /// TrueType情報を作成します。
        /// </summary>
        private unsafe static byte[] MakeTrueTypeParamElement(TrueTypeObject obj) {
            byte[] ret = new byte[sizeof(TTrueTypeParamElement)];
            fixed (byte* p = ret) {
                TTrueTypeParamElement* e = (TTrueTypeParamElement*) p;
                e->elementInfo.type = (ushort)ElementType.TrueTypeParam;
                // This records the fixed 52-byte size, which LoadDataElement uses to read the
                // element and to step past it.
                e->elementInfo.size = (ushort) sizeof(TTrueTypeParamElement);
                e->shape = (byte) obj.Shape;
                e->layout = (byte) obj.Layout;
                e->hOrigin = (byte) obj.HOrigin;
                e->vOrigin = (byte) obj.VOrigin;
                e->kerning = Convert.ToByte(obj.IsKerningEnabled);
                e->isBold = Convert.ToByte(obj.IsBold);
                e->isItalic = Convert.ToByte(obj.IsItalic);

                e->charHeight = obj.CharHeight;
                e->charWidth = obj.CharWidth;
                e->charInterval = obj.CharInterval;
                e->lineInterval = obj.LineInterval;

                e->justifyWidth = obj.TextWidth;

                e->radius = obj.Radius;
                e->charIntervalAngle = obj.CharIntervalAngle;
                e->justifyAngle = obj.ArcOpenAngle;

                e->isHatched = Convert.ToByte(obj.IsHatched);
                e->isWithoutOutline = Convert.ToByte(obj.IsWithoutOutline);
                e->hatchingDirection = (byte)obj.HatchingDirection;

                // The pitch and margin are stored in 16 bits, so the casts keep only the low 16
                // bits of each value.
                e->hatchingPitch = (ushort) obj.HatchingPitch;
                e->hatchingMargin = (short) obj.HatchingMargin;
            }
            return ret;
        }

        /// <summary>
        /// 文字列要素を作成します。
        /// </summary>
        private unsafe static byte[] MakeStringElement(string s, StringType stringType) {
            // The + 1 reserves one zero character as a terminator; for example, "ab" gives (2 + 1)
            // × 2 = 6 bytes.
            uint stringSize = (uint) ((s.Length + 1) * 2);
            // This rounds up to a multiple of 4: 6 has low bits 2, so (6 + 4) & ~3 = 8, and the
            // element size becomes 8 + 8 = 16.
            if ((stringSize & 0x03) != 0) {
                stringSize = (stringSize + 4) & ~((uint) 0x03);
            }

            // The new array is zero-filled, so the terminator and padding bytes stay 0 without
            // being written.
            byte[] ret = new byte[sizeof(TStringElement) + stringSize];
            fixed (byte* p = ret) {
                TStringElement* e = (TStringElement*) p;
                e->elementInfo.type = (ushort)ElementType.String;
                e->elementInfo.size = (ushort) (sizeof(TStringElement) + stringSize);
                e->type = (ushort) stringType;
                e->count = (ushort) s.Length;

                char* c = (char*) (p + sizeof(TStringElement));
                for (int i = 0; i < e->count; i++) {
                    // Characters are copied as UTF-16 code units straight after the 8-byte head,
                    // which is where LoadStringElement reads them.
                    c[i] = s[i];
                }
            }
            return ret;
        }
    }
}
