/*
 * Reads the header of an old-format VEC file, a TVECHeader followed by fixed-size TVECPoint
 * records, and keeps its point count and scale. IsValidFile reopens the file to check the body
 * length, the count limit and the Start/Mid/End order of the points, and UpdateScaleInfo writes a
 * copy with only the scale changed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LmCore.Utility;
using LmVect.LogoConv.Internals;
using System.IO;

namespace LmVect.LogoConv
{
    // ReSharper disable once InconsistentNaming
    public class VecFile
    {
        const int MAX_COUNT = 131072;

        readonly string _path;
        readonly int _filesize;

        TVECHeader _vecHeader;
        readonly int _count;
        readonly uint _scale;

        public unsafe VecFile(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException();
            }

            this._path = path;
            var size = Marshal.SizeOf(typeof(TVECHeader));
            var buffer = new byte[size];

            //ヘッダ情報取得
            using (var fs = WinFileSystemHelper.CreateFileStream(path
                                                                    , FileMode.Open
                                                                    , FileAccess.Read
                                                                    , FileShare.Read))
            {
                this._filesize = (int)fs.Length;
                // The return value of Read is ignored; for a file shorter than the header the rest
                // of the buffer stays zero, and the count and scale come from those zeros.
                fs.Read(buffer, 0, size);
            }

            fixed (byte* pointer = buffer)
            {
                // The header is copied out of the buffer by pointer, so TVECHeader's memory layout
                // is taken as the file layout.
                this._vecHeader = *(TVECHeader*)pointer;
                this._count = (int)this._vecHeader.Count;
                this._scale = this._vecHeader.Scale;
            }
        }

        /// <summary>
        /// VECデータのスケール
        /// </summary>
        public uint Scale
        {
            get { return this._scale; }
        }

        /// <summary>
        /// スケール値を書き換え、新規ファイルを作る
        /// </summary>
        /// <param name="path"></param>
        /// <param name="scale"></param>
        public void UpdateScaleInfo(string path, uint scale)
        {
            // TVECHeader is dereferenced through a pointer and so is an unmanaged struct; h is a
            // copy, and _vecHeader and Scale keep their old values.
            var h = this._vecHeader;
            var size = Marshal.SizeOf(typeof(TVECHeader));
            h.Scale = scale;

            using (var fsNew = WinFileSystemHelper.CreateFileStream(path
                                                                    , FileMode.Create
                                                                    , FileAccess.Write
                                                                    , FileShare.None))
            {
                var hb = h.ToBytes();
                fsNew.Write(hb, 0, hb.Length);

                using (var fsOld = WinFileSystemHelper.CreateFileStream(this._path
                                                                        , FileMode.Open
                                                                        , FileAccess.Read
                                                                        , FileShare.Read))
                {
                    // Everything after the header is copied unchanged from the file this instance
                    // was created from.
                    fsOld.Seek(size, SeekOrigin.Begin);
                    fsOld.CopyTo(fsNew);
                }
            }
        }

        /// <summary>
        /// 古いVEC形式として有効であるか
        /// </summary>
        /// <returns></returns>
        public unsafe bool IsValidFile()
        {
            // The part after the header must be a whole number of points; this checks the file
            // size, not the count stored in the header.
            if ((this._filesize - sizeof(TVECHeader)) % sizeof(TVECPoint) != 0)
            {
                return false;
            }

            if (this._count > MAX_COUNT)
            {
                return false;
            }

            using (var fs = WinFileSystemHelper.CreateFileStream(this._path
                                                                    , FileMode.Open
                                                                    , FileAccess.Read
                                                                    , FileShare.Read))
            {
                fs.Seek(sizeof(TVECHeader), SeekOrigin.Begin);

                var kind = VECPointKind.Start;
                var preKind = VECPointKind.Start;
                var bytes = new byte[5];
                // From the second point on, Start may not follow Start or Mid, and Mid or End may
                // not follow End. Start, Mid, End, Start passes; Start, Start or End, End fails.
                for (var i = 0; i < this._count; i++)
                {
                    fs.Read(bytes, 0, sizeof(TVECPoint));

                    fixed (byte* pb = bytes)
                    {
                        var point = (TVECPoint*)pb;
                        //TVECで扱っているのはStart, End, MidのみなのでDraw, Meshは無視
                        kind = point->Kind;
                        if (i != 0)
                        {
                            if (kind == VECPointKind.Start)
                            {
                                if (preKind == VECPointKind.Start || preKind == VECPointKind.Mid)
                                {
                                    return false;
                                }
                            }

                            if (preKind == VECPointKind.End)
                            {
                                if (kind == VECPointKind.Mid || kind == VECPointKind.End)
                                {
                                    return false;
                                }
                            }
                        }

                        preKind = kind;
                    }
                }
            }

            return true;
        }
    }
}
