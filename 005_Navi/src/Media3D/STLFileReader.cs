/*
 * Loads an STL model from a path into StlFileData. It tries the binary layout first, then rewinds
 * the same stream and tries the ASCII keyword format. It returns null when the file does not exist
 * or neither parser accepts it. The binary parser accepts a file only if its length matches the
 * facet count exactly. The ASCII parser is a small state machine over solid, facet, outer loop,
 * vertex, endloop and endsolid lines, and it reads only the first solid. Dispose and Close release
 * only the stored path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Media.Media3D;

namespace Navi.Media3D
{
    public class StlFileReader : IDisposable
    {
        private bool   disposed;
        private string path = string.Empty;
        /// <summary>
        /// The path is only stored; the file is not opened until Read.
        /// </summary>
        public StlFileReader(string path)
        {
            this.path = path;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Close()
        {
            Dispose(true);
        }

        /// <summary>
        /// The disposed flag is set only on the disposing path, so repeated calls after the first
        /// do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // After disposal File.Exists receives null and returns false, so Read returns
                    // null instead of throwing.
                    this.path = (null)!;
                    this.disposed = true;
                }
            }
        }

        public StlFileData? Read()
        {
            StlFileData? stl   = null;
            bool     isValid = false;
            // A missing file yields null, not an exception.
            if (File.Exists(path))
            {
                using (FileStream fs = LmCore.Utility.WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    fs.Seek(0, SeekOrigin.Begin);
                    BinaryStlFileReader binaryReader = new BinaryStlFileReader();
                    // Binary comes first, so any file whose length fits the binary size formula is
                    // read as binary, even if it is text.
                    stl      = binaryReader.Read(fs);
                    isValid  = null != stl;
                    // On rejection the stream is rewound, because the binary attempt has advanced
                    // it past the header.
                    if (!isValid)
                    {
                        fs.Seek(0, SeekOrigin.Begin);
                        AsciiStlFileReader asciiReader = new AsciiStlFileReader();
                        stl     = asciiReader.Read(fs);
                        isValid = null != stl;
                    }
                }
            }
            // isValid mirrors stl != null, so this returns null whenever both parsers fail.
            return isValid ? stl : null;
        }
        #region バイナリファイル読み込みクラス
        private class BinaryStlFileReader
        {
            /// <summary>
            /// Binary layout: an 80-byte header, a 4-byte facet count, then 50 bytes per facet (12
            /// floats of 4 bytes plus a 2-byte attribute).
            /// </summary>
            private const int BF_HEADER_LENGTH        = 80;
            private const int BF_NUM_OF_FACETS_LENGTH = 4;
            private const int BF_FACET_LENGTH         = 50;

            internal StlFileData? Read(Stream stream)
            {
                long size     = stream.Length;
                // 84 bytes precede the first facet; a shorter stream cannot be binary STL.
                int  position = (BF_HEADER_LENGTH + BF_NUM_OF_FACETS_LENGTH);
                if (position > size)
                {
                    return null;
                }
                string             header = string.Empty;
                List<StlFacetData> facets = new List<StlFacetData>();
                // leaveOpen is true, so disposing the reader leaves the stream usable for the
                // ASCII retry; no character reads are made, so the encoding has no effect.
                using (BinaryReader br = new BinaryReader(stream, LmCore.Utility.EncodingBox.Unicode, true))
                {
                    // The header is decoded as ASCII, and trailing spaces and NUL padding are
                    // trimmed from both ends.
                    header = LmCore.Utility.EncodingBox.ASCII.GetString(br.ReadBytes(BF_HEADER_LENGTH)).Trim('\x0020', '\x0000');
                    uint numberOfFacets = this.ReadUInt32(br);
                    // The length must match exactly; for example, 2 facets require 84 + 2 × 50 =
                    // 184 bytes, and any other length rejects the file as binary.
                    if ((size - position) != (numberOfFacets * BF_FACET_LENGTH))
                    {
                        return null;
                    }
                    for (int i = 0; i < numberOfFacets; ++i)
                    {
                        StlFacetData? facet = this.ReadFacet(br);
                        // ReadFacet never returns null, so every facet read is added.
                        if (null != facet)
                        {
                            facets.Add(facet);
                        }
                    }
                }
                return new StlFileData
                {
                    Header = header,
                    Facets = facets
                };
            }
            private StlFacetData? ReadFacet(BinaryReader br)
            {
                // The order is fixed by the format: normal, three vertices, then the attribute.
                // This order keeps each facet at exactly 50 bytes.
                Vector3D normal   = (Vector3D)this.ReadTriplet(br);
                Point3D  vertex1  = this.ReadTriplet(br);
                Point3D  vertex2  = this.ReadTriplet(br);
                Point3D  vertex3  = this.ReadTriplet(br);
                // The attribute is read only to advance the stream; it is not stored.
                ushort    attrByte = this.ReadUInt16(br);
                StlFacetData facet = new StlFacetData
                {
                    Normal  = normal,
                    Vertex1 = vertex1,
                    Vertex2 = vertex2,
                    Vertex3 = vertex3
                };
                return facet;
            }
            private UInt16 ReadUInt16(BinaryReader br)
            {
                byte[] bytes = br.ReadBytes(sizeof(UInt16));
                return BitConverter.ToUInt16(bytes, 0);
            }
            private UInt32 ReadUInt32(BinaryReader br)
            {
                byte[] bytes = br.ReadBytes(sizeof(UInt32));
                return BitConverter.ToUInt32(bytes, 0);
            }
            private float ReadFloat(BinaryReader br)
            {
                byte[] bytes = br.ReadBytes(sizeof(float));
                return BitConverter.ToSingle(bytes, 0);
            }
            private Point3D ReadTriplet(BinaryReader br)
            {
                float x = this.ReadFloat(br);
                float y = this.ReadFloat(br);
                float z = this.ReadFloat(br);
                // The floats are widened to double in the Point3D.
                return new Point3D(x, y, z);
            }
        }
        #endregion バイナリファイル読み込みクラス

        #region テキストファイル読み込みクラス
        private class AsciiStlFileReader
        {
            /// <summary>
            /// hasSolid is true between solid and endsolid. isEof means stop with failure, except
            /// when endsolid has just produced a result.
            /// </summary>
            internal StlFileData? Read(Stream stream)
            {
                StlFileData? stl = null;
                bool     isEof   = false;
                bool     hasSolid   = false;
                // Disposing this reader also disposes the underlying stream, so the ASCII attempt
                // must come last.
                using (StreamReader sr = new StreamReader(stream, LmCore.Utility.EncodingBox.ASCII))
                {
                    string             header           = string.Empty;
                    List<StlFacetData> facets           = new List<StlFacetData>();
                    while (!sr.EndOfStream)
                    {
                        string line = (sr.ReadLine() ?? string.Empty).Trim();
                        if (string.IsNullOrEmpty(line))
                        {
                            continue;
                        }
                        // Each line splits into at most two parts: the keyword and the rest of the
                        // line.
                        string[] sections = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                        if (0 == sections.Length)
                        {
                            continue;
                        }
                        // Keywords other than these three, such as endfacet, are ignored.
                        switch (sections[0].ToLowerInvariant())
                        {
                            case "solid":
                                // A second solid before endsolid counts as a failure.
                                isEof    = hasSolid;
                                if (isEof)
                                {
                                    break;
                                }
                                hasSolid = true;
                                if (2 <= sections.Length)
                                {
                                    // The header is the text after solid, such as the model's
                                    // name.
                                    header   = (sections[1] ?? string.Empty).Trim('\x0020', '\x0000');
                                }
                                break;
                            case "facet":
                                // A facet outside a solid counts as a failure.
                                isEof = !hasSolid;
                                if (isEof)
                                {
                                    break;
                                }
                                // Here sections[1] is, for example, "normal 0 0 1".
                                string normalSt = (2 <= sections.Length ? sections[1] : string.Empty);
                                StlFacetData? facet    = this.ReadFacet(sr, normalSt);
                                // A malformed facet ends the parse with failure.
                                isEof = (null == facet);
                                if (isEof)
                                {
                                    break;
                                }
                                facets.Add(facet!);
                                break;
                            // endsolid without an open solid fails. Otherwise it builds the
                            // result, and the loop then exits after the first solid.
                            case "endsolid":
                                isEof = !hasSolid;
                                if (!isEof)
                                {
                                    hasSolid = false;
                                    stl = new StlFileData
                                    {
                                        Header = header,
                                        Facets = facets
                                    };
                                }
                                break;
                        }
                        if (isEof)
                        {
                            break;
                        }
                        if (null != stl)
                        {
                            break;
                        }
                    }
                }
                // Returns null when the stream ends while a solid is still open, on failure, or
                // when no solid was found.
                return hasSolid || isEof ? null : stl;
            }
            private StlFacetData? ReadFacet(StreamReader sr, string normalText)
            {
                bool isEof = false;
                // The normal text must read "normal x y z"; anything else fails the facet before
                // any lines are read.
                if (!this.TryParseNormal(normalText, out Vector3D normal))
                {
                    isEof = true;
                }
                bool isLoop = false;
                StlFacetData? facet  = null;
                if (!isEof)
                {
                    List<Point3D> vertexes = new List<Point3D>();
                    // Reads the lines after the facet line until endloop; the endfacet line is
                    // left for the caller, which ignores it.
                    while (!sr.EndOfStream)
                    {
                        string line = (sr.ReadLine() ?? string.Empty).Trim();
                        if (string.IsNullOrEmpty(line))
                        {
                            continue;
                        }
                        string[] sections = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                        if (0 == sections.Length)
                        {
                            continue;
                        }
                        string command = sections[0].ToLowerInvariant();
                        // "outer loop" is recognised when the text after outer is exactly "loop".
                        if ("outer" == command && 2 <= sections.Length)
                        {
                            string next = sections[1].ToLowerInvariant();
                            if ("loop" == next)
                            {
                                command = "outer loop";
                            }
                        }
                        switch (command)
                        {
                            case "outer loop":
                                // A second outer loop before endloop fails the facet.
                                isEof = isLoop;
                                if (isEof)
                                {
                                    break;
                                }
                                isLoop = true;
                                break;
                            case "vertex":
                                isEof = !isLoop;
                                if (isEof)
                                {
                                    break;
                                }
                                // A fourth vertex fails the facet, so a loop holds at most three.
                                isEof = 3 <= vertexes.Count;
                                if (isEof)
                                {
                                    break;
                                }
                                string triplet = (2 <= sections.Length ? sections[1] : string.Empty);
                                if (!this.TryReadTriplet(triplet, out Point3D vertex))
                                {
                                    isEof = true;
                                }
                                if (isEof)
                                {
                                    break;
                                }
                                vertexes.Add(vertex);
                                break;
                            case "endloop":
                                // With the check above, endloop succeeds only with an open loop
                                // and exactly three vertices.
                                isEof = !isLoop || 3 > vertexes.Count;
                                if (!isEof)
                                {
                                    isLoop = false;
                                    facet = new StlFacetData
                                    {
                                        Normal  = normal,
                                        Vertex1 = vertexes[0],
                                        Vertex2 = vertexes[1],
                                        Vertex3 = vertexes[2],
                                    };
                                }
                                break;
                        }
                        // Reading stops at the first endloop, leaving the stream positioned after
                        // it.
                        if (isEof || null != facet)
                        {
                            break;
                        }
                    }
                }
                // If the stream ends inside a loop, the result is null.
                return isEof || isLoop ? null : facet;
            }
            private bool TryParseNormal(string line, out Vector3D normal)
            {
                // Splits "normal x y z" into the keyword and "x y z".
                var sections = (line ?? string.Empty).Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (2 <= sections.Length)
                {
                    var command = sections[0].ToLowerInvariant();
                    if ("normal" == command)
                    {
                        if (this.TryReadTriplet(sections[1] ?? string.Empty, out Point3D triplet))
                        {
                            normal = (Vector3D)triplet;
                            return true;
                        }
                    }
                }
                normal = default;
                return false;
            }
            private bool TryReadTriplet(string line, out Point3D triplet)
            {
                // At most three parts are made, so extra tokens stay in the third part; "1 2 3 4"
                // gives "3 4", which fails to parse and rejects the line.
                var sections = (line ?? string.Empty).Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (3 <= sections.Length)
                {
                    // Parsing uses the invariant culture's number format.
                    if (double.TryParse(sections[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x)
                        && double.TryParse(sections[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y)
                        && double.TryParse(sections[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double z))
                    {
                        triplet = new Point3D(x, y, z);
                        return true;
                    }
                }
                triplet = default;
                return false;
            }
        }
        #endregion テキストファイル読み込みクラス
    }
}
