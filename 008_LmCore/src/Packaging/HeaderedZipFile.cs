/*
 * Writes and reads an archive made of a 48-byte header followed by an ordinary ZIP archive. The
 * header holds a four-byte magic number, the file type given to the constructor, a format version
 * and, at bytes 32 to 47, an MD5 hash of everything after the header. Compress writes a
 * placeholder header, streams the ZIP through SubWriteStream so its offsets count from byte 48,
 * then hashes the data and rewrites the header. Both Uncompress overloads check the header and
 * hash, then give ZipArchive the ZIP part through SubReadStream and extract entries. Compress and
 * the first Uncompress also report progress and check for cancellation.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using LmCore.Utility;

namespace LmCore.Packaging
{
    /// <summary>
    /// ファイルタイプを識別できるヘッダ部と ZIP ファイルを持つファイルです。
    /// </summary>
    internal class HeaderedZipFile : ICompressedFileHandler, ICancellableInsideAsyncOperation, IReportableInsideAsyncOperation
    {
        #region 定数

        /// <summary>
        /// Total header size; the ZIP data always starts at this offset in the file, both when
        /// writing and when reading.
        /// </summary>
        private const int ZIPEX_HEADER_LEN = 48;
        /// <summary>
        /// Size of the MD5 hash stored at header offset 32; it fills the last 16 bytes of the
        /// header, since 32 + 16 = 48.
        /// </summary>
        private const int ZIPEX_HASH_LEN = 16;
        /// <summary>
        /// Written into the first four bytes of the header with BitConverter and compared on
        /// reading; a file whose first four bytes differ is rejected.
        /// </summary>
        private const uint MAGIC_NUMBER = 1481528659u;

        #endregion
        #region クラス内クラス

        /// <summary>
        /// ストリームの読み取りを部分的なストリームとして扱える機能を持たせた Stream 継承クラスです。
        /// </summary>
        private sealed class SubReadStream : Stream
        {
            /// <summary>
            /// もとのストリーム
            /// </summary>
            private readonly Stream _realStream;

            /// <summary>
            /// 元ストリームの開始位置
            /// </summary>
            private readonly long _startPosition;

            /// <summary>
            /// 元ストリームの終端位置
            /// </summary>
            private readonly long _endPosition;

            /// <summary>
            /// 現在位置
            /// </summary>
            private long _currentPosition;

            /// <summary>
            /// 読み取り可能かどうか
            /// </summary>
            private bool _canRead;

            /// <summary>
            /// シーク可能かどうか
            /// </summary>
            private bool _canSeek;

            /// <summary>
            /// ディスポ済みかどうか
            /// </summary>
            private bool _isDisposed;

            /// <summary>
            /// インスタンスを初期化します。
            /// </summary>
            /// <param name="realStream">もとになる実際のストリーム</param>
            /// <param name="startPosition">もとのストリームで読み取りを開始する位置</param>
            /// <param name="length">読み取れる長さ</param>
            public SubReadStream(Stream realStream, long startPosition, long length)
            {
                // Callers supply a range inside the real stream; Uncompress passes the header
                // length as the start and the file length minus the header as the length.
                ThrowIf.Null(realStream, "realStream");

                _realStream = realStream;
                _startPosition = startPosition;
                // _endPosition is absolute in the real stream: for start 48 and length 1000 it is
                // 1048, while Length reports 1000.
                _endPosition = (startPosition + length);
                // All positions are kept as absolute offsets in the real stream and turned into
                // relative ones only in the Position getter.
                _currentPosition = startPosition;
                _canRead = true;
                _canSeek = true;
                _isDisposed = false;
            }

            /// <summary>
            /// 現在のストリームの最大の長さを取得します。
            /// </summary>
            public override long Length
            {
                get
                {
                    ThrowIfDisposed();

                    // Fixed at construction, so unlike SubWriteStream it does not follow later
                    // changes in the real stream's length.
                    return (_endPosition - _startPosition);
                }
            }

            /// <summary>
            /// 現在のストリームの位置を取得・設定します。
            /// </summary>
            /// <remarks>
            /// 設定する場合は、Length 未満にしないかぎり例外が発生します。
            /// また、この位置はもとのストリームの開始位置からの相対位置として扱われます。
            /// </remarks>
            public override long Position
            {
                get
                {
                    ThrowIfDisposed();

                    // Relative to the start: right after construction Position is 0, while
                    // _currentPosition equals startPosition.
                    return (_currentPosition - _startPosition);
                }
                set
                {
                    ThrowIfDisposed();
                    ThrowIfCantSeek();

                    // There is no range check, so a position past Length is accepted; a later Read
                    // from there returns 0, because the trimmed count becomes negative.
                    _currentPosition = (_startPosition + value);

                    // The real stream is only sought when its position differs, which avoids a
                    // seek on every call that is already in place.
                    if (_realStream.Position != _currentPosition)
                    {
                        _realStream.Seek(_currentPosition, SeekOrigin.Begin);
                    }
                }
            }

            /// <summary>
            /// 現在のストリームが読み取りをサポートしているかどうかを示す値を取得します。
            /// </summary>
            /// <returns>サポートしていれば true、していなければ false を返します</returns>
            public override bool CanRead
            {
                get
                {
                    // Reports false once disposed, even if the real stream could still be read.
                    return (!_isDisposed && _realStream.CanRead && _canRead);
                }
            }

            /// <summary>
            /// 現在のストリームがシーク操作をサポートしているかどうかを示す値を取得します。
            /// </summary>
            /// <returns>サポートしていれば true、していなければ false を返します</returns>
            public override bool CanSeek
            {
                get
                {
                    return (!_isDisposed && _realStream.CanSeek && _canSeek);
                }
            }

            /// <summary>
            /// 現在のストリームが書き込みをサポートしているかどうかを示す値を取得します。
            /// </summary>
            /// <returns>サポートしていれば true、していなければ false を返します</returns>
            public override bool CanWrite
            {
                get
                {
                    // Always false: this wrapper only ever reads, and Write, Flush and SetLength
                    // all throw.
                    return false;
                }
            }

            /// <summary>
            /// ストリームからバイトのブロックを読み取ります。
            /// </summary>
            /// <param name="buffer">バイトの読み取り先</param>
            /// <param name="offset">読み書きを始めるバッファの位置</param>
            /// <param name="count">読み取る最大のバイト数</param>
            /// <returns>実際に読み取れたバイト数 読み取れなければ0 を返します</returns>
            public override int Read(byte[] buffer, int offset, int count)
            {
                // A null buffer, a disposed stream and an unreadable stream are all rejected
                // before the real stream is moved.
                ThrowIf.Null(buffer, "buffer");
                ThrowIfDisposed();
                ThrowIfCantRead();

                // The requested count is kept, so the trimmed count can be compared with it below.
                int readCount = count;

                // The real stream is shared; after ValidateOriginalHeader hashes the file, the
                // FileStream sits at its end, so the first Read here must seek back to
                // _currentPosition, which starts at byte 48.
                if (_realStream.Position != _currentPosition)
                {
                    _realStream.Seek(_currentPosition, SeekOrigin.Begin);
                }

                // 読み取り開始位置から読む長さが Length を超える場合
                if ((_currentPosition + count) > _endPosition)
                {
                    // 切り詰める
                    count = (int)(_endPosition - _currentPosition);
                }

                // Example: with end 1048, current 1040 and count 100, count becomes 8 and at most
                // 8 bytes are read; with current 1050 it becomes -2 and the method returns 0, as
                // at end of stream.
                if ((0 <= count) && (count <= readCount))
                {
                    int actualRead = _realStream.Read(buffer, offset, count);
                    // Advances by what the real stream actually returned, which may be less than
                    // count.
                    _currentPosition += actualRead;

                    return actualRead;
                }

                // Returning 0 tells ZipArchive and any other reader that the end of this sub-range
                // has been reached.
                return 0;
            }

            /// <summary>
            /// 現在のストリームの現在位置を設定します。
            /// </summary>
            /// <param name="offset">現在のストリームの基になるデータの参照先 Position に対するオフセット。</param>
            /// <param name="origin">
            /// 新しい位置を取得するために使用する参照先としての
            /// System.IO.SeekOrigin.Begin ストリームの先頭、
            /// System.IO.SeekOrigin.Current 現在位置、
            /// または System.IO.SeekOrigin.End ストリームの末尾
            /// </param>
            /// <returns>現在のストリーム内の新しい位置</returns>
            public override long Seek(long offset, SeekOrigin origin)
            {
                ThrowIfDisposed();
                ThrowIfCantSeek();

                switch (origin)
                {
                    case SeekOrigin.Begin:
                        {
                            // Each origin is mapped onto the relative Position setter; for
                            // example, with Length 1000, Seek(-10, End) moves to relative 990,
                            // which is absolute startPosition + 990.
                            Position = offset;
                        }
                        break;
                    case SeekOrigin.Current:
                        {
                            Position += offset;
                        }
                        break;
                    case SeekOrigin.End:
                        {
                            Position = (Length + offset);
                        }
                        break;
                }

                // Returns the new relative position, not the absolute position in the real stream.
                return Position;
            }

            /// <summary>
            /// このストリームはストリーム長の設定をサポートしていないため、
            /// このメソッドを呼ぶと、必ず NotSupportedException が発生します。
            /// </summary>
            /// <param name="value">未サポート この値は処理には使用されません</param>
            public override void SetLength(long value)
            {
                ThrowIfDisposed();

                throw new NotSupportedException("このストリームはストリーム長の設定をサポートしていません。");
            }

            /// <summary>
            /// このストリームは書き込みをサポートしていないため、
            /// このメソッドを呼ぶと、必ず NotSupportedException が発生します。
            /// </summary>
            /// <param name="buffer">(ダミーパラメータ) 未サポートです</param>
            /// <param name="offset">(ダミーパラメータ) 未サポートです</param>
            /// <param name="count">(ダミーパラメータ) 未サポートです</param>
            public override void Write(byte[] buffer, int offset, int count)
            {
                ThrowIfDisposed();

                throw new NotSupportedException("このストリームは書き込みをサポートしていません。");
            }

            /// <summary>
            /// このストリームは書き込みをサポートしていないため、
            /// このメソッドを呼ぶと、必ず NotSupportedException が発生します。
            /// </summary>
            public override void Flush()
            {
                ThrowIfDisposed();

                throw new NotSupportedException("このストリームは書き込みをサポートしていません。");
            }

            /// <summary>
            /// 現在のストリームが使用しているすべてのリソースを解放します。
            /// </summary>
            /// <param name="disposing">マネージ リソースとアンマネージ リソースの両方を解放する場合は true。アンマネージ リソースだけを解放する場合は false。</param>
            protected override void Dispose(bool disposing)
            {
                // Disposing only clears the flags and never closes _realStream, so the FileStream
                // stays open for the code that opened it.
                if (false == _isDisposed)
                {
                    // Exceptions from the base call are swallowed, and the finally marks the
                    // stream as disposed in every case, so a second Dispose does nothing.
                    try
                    {
                        if (disposing)
                        {
                            this._canRead = false;
                            this._canSeek = false;

                            this._isDisposed = true;
                        }

                        base.Dispose(disposing);
                    }
                    catch
                    {
                        // do nothing.
                    }
                    finally
                    {
                        // 必ず設定する
                        this._isDisposed = true;
                    }
                }
            }

            /// <summary>
            /// Dispose された後で呼ばれた場合は、例外を発生させます。
            /// </summary>
            private void ThrowIfDisposed()
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException(this.GetType().ToString(), "ストリームが閉じた後でメソッドが呼び出されました。");
                }
            }

            /// <summary>
            /// 読み取りをサポートしていない場合は、例外を発生させます。
            /// </summary>
            private void ThrowIfCantRead()
            {
                // Goes through CanRead, so a read fails after Dispose and also when the real
                // stream itself cannot read.
                if (false == this.CanRead)
                {
                    throw new NotSupportedException("このストリームは読み込みをサポートしていません。");
                }
            }

            /// <summary>
            /// シークをサポートしていない場合は、例外を発生させます。
            /// </summary>
            private void ThrowIfCantSeek()
            {
                if (false == this.CanSeek)
                {
                    throw new NotSupportedException("このストリームはシークをサポートしていません。");
                }
            }
        }

        /// <summary>
        /// ストリームの書き込みを部分的なストリームとして扱える機能を持たせた Stream 継承クラスです。
        /// 注意)くり返し書き込みを行う前提で使い、書き込み終了後、元データの終端でこのクラスを Dispose してください。
        /// </summary>
        private sealed class SubWriteStream : Stream
        {
            /// <summary>
            /// もとのストリーム
            /// </summary>
            private readonly Stream _realStream;

            /// <summary>
            /// 元ストリームの開始位置
            /// </summary>
            private readonly long _startPosition;

            /// <summary>
            /// 現在位置
            /// </summary>
            private long _currentPosition;

            /// <summary>
            /// 書き込みが可能かどうか
            /// </summary>
            private bool _canWrite;

            /// <summary>
            /// シーク可能かどうか
            /// </summary>
            private bool _canSeek;

            /// <summary>
            /// ディスポ済みかどうか
            /// </summary>
            private bool _isDisposed;

            /// <summary>
            /// インスタンスを初期化します。
            /// </summary>
            /// <param name="realStream">置き換えるストリーム</param>
            /// <param name="startPosition">書き込みを行うストリームの開始位置</param>
            public SubWriteStream(Stream realStream, long startPosition)
            {
                ThrowIf.Null(realStream, "realStream");

                _realStream = realStream;
                // Only a start offset is kept and no end, so the writable region runs to the end
                // of the real stream and grows as data is written.
                _startPosition = startPosition;
                _currentPosition = startPosition;
                _canWrite = true;
                _canSeek = true;
                _isDisposed = false;
            }

            /// <summary>
            /// 現在のストリームの最大の長さを取得します。
            /// </summary>
            public override long Length
            {
                get
                {
                    ThrowIfDisposed();

                    // Example: with start 48 and a real stream of 5048 bytes, Length is 5000, so
                    // ZipArchive sees only the bytes after the header.
                    return (_realStream.Length - _startPosition);
                }
            }

            /// <summary>
            /// 現在のストリームの位置を取得・設定します。
            /// 常に0以上, Length未満しか設定できず、
            /// このストリームは Length のみがストリーム終端でもあります。
            /// </summary>
            public override long Position
            {
                get
                {
                    ThrowIfDisposed();

                    // 開始位置を返す
                    return (_currentPosition - _startPosition);
                }
                set
                {
                    ThrowIfDisposed();
                    ThrowIfCantSeek();

                    // 元ストリームで考えた位置を計算して保持する
                    _currentPosition = (_startPosition + value);

                    // Any seek made through this wrapper, for instance by ZipArchive, lands at
                    // startPosition plus the relative value in the real stream.
                    if (_realStream.Position != _currentPosition)
                    {
                        _realStream.Seek(_currentPosition, SeekOrigin.Begin);
                    }
                }
            }

            /// <summary>
            /// 現在のストリームが読み取りをサポートしているかどうかを示す値を取得します。
            /// このストリームはサポートしていません。
            /// </summary>
            /// <returns>常に false を返します</returns>
            public override bool CanRead
            {
                get
                {
                    // このストリームはサポートしない
                    return false;
                }
            }

            /// <summary>
            /// 現在のストリームがシーク操作をサポートしているかどうかを示す値を取得します。
            /// </summary>
            /// <returns>サポートしていれば true、していなければ false を返します</returns>
            public override bool CanSeek
            {
                get
                {
                    return (!_isDisposed && _realStream.CanSeek && _canSeek);
                }
            }

            /// <summary>
            /// 現在のストリームが書き込みをサポートしているかどうかを示す値を取得します。
            /// </summary>
            /// <returns>サポートしていれば true、していなければ false を返します</returns>
            public override bool CanWrite
            {
                get
                {
                    // False once disposed or when the real stream cannot write; Write and Flush
                    // check this through ThrowIfCantWrite.
                    return (!_isDisposed && _realStream.CanWrite && _canWrite);
                }
            }

            /// <summary>
            /// ストリームからバイトのブロックを読み取ります。
            /// </summary>
            /// <param name="buffer">(ダミーパラメータ) 未サポートです</param>
            /// <param name="offset">(ダミーパラメータ) 未サポートです</param>
            /// <param name="count">(ダミーパラメータ) 未サポートです</param>
            /// <returns>常に NotSupportedException が発生するため、返りません</returns>
            public override int Read(byte[] buffer, int offset, int count)
            {
                ThrowIfDisposed();

                // このストリームはサポートしない
                throw new NotSupportedException("このストリームは読み込みをサポートしていません。");
            }

            /// <summary>
            /// 現在のストリームの現在位置を設定します。
            /// </summary>
            /// <param name="offset">現在のストリームの基になるデータの参照先 Position に対するオフセット。</param>
            /// <param name="origin">
            /// 新しい位置を取得するために使用する参照先としての
            /// System.IO.SeekOrigin.Begin ストリームの先頭、
            /// System.IO.SeekOrigin.Current 現在位置、
            /// または System.IO.SeekOrigin.End ストリームの末尾
            /// </param>
            /// <returns>現在のストリーム内の新しい位置</returns>
            public override long Seek(long offset, SeekOrigin origin)
            {
                ThrowIfDisposed();
                ThrowIfCantSeek();

                switch (origin)
                {
                    case SeekOrigin.Begin:
                        {
                            Position = offset;
                        }
                        break;
                    case SeekOrigin.Current:
                        {
                            Position += offset;
                        }
                        break;
                    case SeekOrigin.End:
                        {
                            // Seeking from End uses the current real length minus the start, so it
                            // lands relative to the data written so far.
                            Position = (Length + offset);
                        }
                        break;
                }

                return Position;
            }

            /// <summary>
            /// このストリームはストリーム長の設定をサポートしていないため、
            /// このメソッドを呼ぶと、必ず NotSupportedException が発生します。
            /// </summary>
            /// <param name="value">未サポート この値は処理には使用されません</param>
            public override void SetLength(long value)
            {
                ThrowIfDisposed();

                throw new NotSupportedException("このストリームはストリーム長の設定をサポートしていません。");
            }

            /// <summary>
            /// このストリームは書き込みをサポートしています。
            /// 注意)くり返し書き込みを行う前提で使い、書き込み終了後、元データの終端でこのクラスを Dispose してください。
            /// </summary>
            /// <param name="buffer">書き込むバイトの配列</param>
            /// <param name="offset">書き込みを開始する buffer 内の位置</param>
            /// <param name="count">書き込むバイト数</param>
            public override void Write(byte[] buffer, int offset, int count)
            {
                ThrowIf.Null(buffer, "buffer");
                ThrowIfDisposed();
                ThrowIfCantWrite();

                // The shared real stream may have been moved since the previous write, so it is
                // put back to this wrapper's position before writing.
                if (_realStream.Position != _currentPosition)
                {
                    _realStream.Seek(_currentPosition, SeekOrigin.Begin);
                }

                // A negative count is skipped rather than passed on; a zero count reaches the real
                // stream and writes nothing.
                if (0 <= count)
                {
                    _realStream.Write(buffer, offset, count);
                }

                // 書き込んだので、元ストリームの終端位置を保持する
                _currentPosition = _realStream.Position;
            }

            /// <summary>
            /// このストリームはバッファのフラッシュをサポートしていますが、
            /// このラッパー・クラスは保持しません。
            /// </summary>
            public override void Flush()
            {
                ThrowIfDisposed();
                ThrowIfCantWrite();

                _realStream.Flush();
            }

            /// <summary>
            /// 現在のストリームが使用しているすべてのリソースを解放します。
            /// </summary>
            /// <param name="disposing">マネージ リソースとアンマネージ リソースの両方を解放する場合は true。アンマネージ リソースだけを解放する場合は false。</param>
            protected override void Dispose(bool disposing)
            {
                // As in SubReadStream, disposing only clears the flags and leaves the real stream
                // open; Compress relies on this to hash and rewrite outFile after the ZIP is
                // finished.
                if (false == _isDisposed)
                {
                    try
                    {
                        if (disposing)
                        {
                            this._canWrite = false;
                            this._canSeek = false;

                            this._isDisposed = true;
                        }

                        base.Dispose(disposing);
                    }
                    catch
                    {
                        // do nothing.
                    }
                    finally
                    {
                        // 必ず設定する
                        this._isDisposed = true;
                    }
                }
            }

            /// <summary>
            /// Dispose された後で呼ばれた場合は、例外を発生させます。
            /// </summary>
            private void ThrowIfDisposed()
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException(this.GetType().ToString(), "ストリームが閉じた後でメソッドが呼び出されました。");
                }
            }

            /// <summary>
            /// 書き込みをサポートしていない場合は、例外を発生させます。
            /// </summary>
            private void ThrowIfCantWrite()
            {
                if (false == this.CanWrite)
                {
                    throw new NotSupportedException("このストリームは書き込みをサポートしていません。");
                }
            }

            /// <summary>
            /// シークをサポートしていない場合は、例外を発生させます。
            /// </summary>
            private void ThrowIfCantSeek()
            {
                if (false == this.CanSeek)
                {
                    throw new NotSupportedException("このストリームはシークをサポートしていません。");
                }
            }
        }

        #endregion
        #region プロパティ

        /// <summary>
        /// 読み込んだファイル形式のバージョンを取得します。
        /// </summary>
        internal ushort ReadingFileVersion { get; private set; }

        /// <summary>
        /// 書き込むファイル形式のバージョンを取得・設定します。
        /// </summary>
        internal ushort WritingFileVersion { private get; set; }

        /// <summary>
        /// 対象のアーカイブが保持する追加情報を割り当てます。
        /// </summary>
        private readonly ushort _fileType;

        /// <summary>
        /// 処理を中断する場合に操作を行った UI スレッド毎に呼ばれる関数を取得・設定します。
        /// </summary>
        Func<bool> ICancellableInsideAsyncOperation.CurrentCancelFunc
        {
            get; set;
        }

        /// <summary>
        /// 処理の状態を UI スレッド経由で外に控えめに通知するために呼ばれるアクションを取得・設定します。
        /// </summary>
        Action<System.ComponentModel.ProgressChangedEventArgs> IReportableInsideAsyncOperation.CurrentReportProgressAction
        {
            get; set;
        }

        #endregion
        #region コンストラクタ

        /// <summary>
        /// HeaderedZipFile クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="fileType">当該 zip ファイルの区別用の情報</param>
        internal HeaderedZipFile(ushort fileType)
        {
            // Compress writes this value at header offset 4, and ValidateOriginalHeader requires
            // an exact match when reading, so an instance only accepts archives of its own file
            // type.
            _fileType = fileType;
        }

        #endregion
        #region パブリック メソッド

        /// <summary>
        /// 複数のファイルを圧縮・アーカイブして、指定の名前で出力します。
        /// </summary>
        /// <param name="archiveFilePath">アーカイブのファイル名 拡張子を付与してください</param>
        /// <param name="pathList">アーカイブに格納する複数ファイルのパスのリスト</param>
        /// <remarks>このメソッドは Zip ファイル標準フォーマットではない独自のフォーマットを出力します。</remarks>
        public void Compress(string archiveFilePath, IEnumerable<string> pathList)
        {
            // A cancel requested before the start returns before the existing archive file is
            // deleted, so that file is left untouched.
            ThrowIf.NullOrEmpty(archiveFilePath, "archiveFilePath");
            ThrowIf.Null(pathList, "pathList");

            // (他スレッドから来る) 中断要求を確認
            if (((ICancellableInsideAsyncOperation)this).IsCancelRequested())
            {
                // 他スレッドで中断要求されているので処理中断
                return;
            }

            // UI スレッドを経由して外部に開始（0%）を通知
            ((IReportableInsideAsyncOperation)this).ReportProgress(0);

            // The old archive is removed before the empty-list check, so calling with no paths
            // leaves no file at the target path at all.
            WinFileSystemHelper.DeleteFile(archiveFilePath);

            // pathList is enumerated twice, once by Count and again by the loop, so it must yield
            // the same paths each time.
            int pathCnt = pathList.Count();

            if (0 >= pathCnt)
            {
                // UI スレッドを経由して外部に完了（100%）を通知
                ((IReportableInsideAsyncOperation)this).ReportProgress(100);

                return;
            }

            // 進捗取得や中断要求の確認を間引くための機能を備えたオブジェクトを生成（ループまで破棄してはダメ）
            using (var dProgCtx = new DecimatedProgressContext(pathCnt))
            {
                // Starts zero-filled; bytes 0 to 7 are set now and bytes 32 to 47 only after
                // hashing, so bytes 8 to 31 stay zero.
                byte[] headerBytes = new byte[ZIPEX_HEADER_LEN];

                // Each field is copied in BitConverter's byte order, and ValidateOriginalHeader
                // decodes with BitConverter too, so both sides read the same values.
                byte[] zipEx1Bytes = BitConverter.GetBytes(MAGIC_NUMBER);
                Buffer.BlockCopy(zipEx1Bytes, 0, headerBytes, 0, Math.Min(zipEx1Bytes.Length, 4));

                byte[] dataTypeBytes = BitConverter.GetBytes(_fileType);
                Buffer.BlockCopy(dataTypeBytes, 0, headerBytes, 4, Math.Min(dataTypeBytes.Length, 2));

                // WritingFileVersion is 0 unless a caller sets it, and ValidateOriginalHeader
                // rejects version 0, so it must be set before Compress for Uncompress to accept
                // the archive.
                byte[] appVerBytes = BitConverter.GetBytes(WritingFileVersion);
                Buffer.BlockCopy(appVerBytes, 0, headerBytes, 6, Math.Min(appVerBytes.Length, 2));

                // ReadWrite access is needed because the file is read back for hashing once the
                // ZIP is written.
                using (FileStream outFile = WinFileSystemHelper.CreateFileStream(archiveFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    outFile.Seek(0, SeekOrigin.Begin);

                    // 後で置き換える
                    outFile.Write(headerBytes, 0, headerBytes.Length);

                    // アーカイブヘッダーの次にデータを圧縮する
                    long archiveHeaderPosition = outFile.Position;
                    // SubWriteStream makes position 0 of the ZIP equal byte 48 of the file, so the
                    // offsets ZipArchive stores are relative to the ZIP start, matching the view
                    // SubReadStream gives when reading.
                    using (var oldDataRemoverWriter = new SubWriteStream(outFile, archiveHeaderPosition))
                    {
                        // leaveOpen is true, so disposing the archive leaves the wrapper alone;
                        // the archive finishes its data when disposed at the end of this block,
                        // which must happen before the hash is computed.
                        using (var zipArchive = new ZipArchive(oldDataRemoverWriter, ZipArchiveMode.Create, true))
                        {
                            // A cancel inside this loop returns through the using blocks, which
                            // dispose the archive and the file, but the header written first still
                            // has zeros in its hash field, so ValidateOriginalHeader rejects that
                            // partial file.
                            foreach (string path in pathList)
                            {
                                // Only the file name becomes the entry name, so folder structure
                                // is dropped; two paths with the same file name give two entries
                                // of the same name, and the name-filtered Uncompress then extracts
                                // only the first.
                                string entryName = PathHelper.GetFileName(path);
                                zipArchive.CreateEntryFromFile(path, entryName, CompressionLevel.Fastest);

                                // 進捗をアーカイブ中は 90%まで、残りはヘッダーを含むデータの検証
                                if (dProgCtx.PerformStep())
                                {
                                    // (他スレッドから来る) 中断要求を確認
                                    if (((ICancellableInsideAsyncOperation)this).IsCancelRequested())
                                    {
                                        // 他スレッドで中断要求されているので処理中断
                                        return;
                                    }

                                    // DecimatedProgressContext の進捗率を出力全体に対する比率で UI スレッドを経由して
                                    // 外部に通知
                                    int progress = ProgressValueHelper.CalcPercentage(dProgCtx.GetProgress(), 0, 90);
                                    ((IReportableInsideAsyncOperation)this).ReportProgress(progress);
                                }
                            }
                        }
                    }

                    // 識別用ヘッダー部分以降のデータのハッシュを求める
                    using (MD5CryptoServiceProvider md5CsProvider = new MD5CryptoServiceProvider())
                    {
                        // Hashes from byte 48 to the end of the file, the same range
                        // ValidateOriginalHeader hashes when reading.
                        outFile.Seek(archiveHeaderPosition, SeekOrigin.Begin);
                        // MD5 yields 16 bytes, exactly ZIPEX_HASH_LEN, and they are copied to
                        // header offset 32.
                        byte[] hashBytes = md5CsProvider.ComputeHash(outFile) ?? new byte[ZIPEX_HASH_LEN];

                        Buffer.BlockCopy(hashBytes, 0, headerBytes, 32, Math.Min(hashBytes.Length, ZIPEX_HASH_LEN));
                    }

                    // 先頭にヘッダーを書き込む
                    outFile.Seek(0, SeekOrigin.Begin);
                    // Overwrites the zero-hash placeholder at the start with the finished header;
                    // exactly 48 bytes are rewritten, so the file length does not change.
                    outFile.Write(headerBytes, 0, ZIPEX_HEADER_LEN);

                    // UI スレッドを経由して外部に完了（100%）を通知
                    ((IReportableInsideAsyncOperation)this).ReportProgress(100);
                }
            }
        }

        /// <summary>
        /// ZIPファイルを解凍します。
        /// </summary>
        /// <param name="archiveFilePath">zipファイルのパス</param>
        /// <param name="dstDirectoryPath">出力先ディレクトリのパス</param>
        /// <returns>解凍が完了したら true, 失敗したら false を返します</returns>
        public bool Uncompress(string archiveFilePath, string dstDirectoryPath)
        {
            // The cancel check comes before the destination is cleared, so a cancel requested up
            // front leaves existing files in place.
            ThrowIf.FileNotFound(archiveFilePath, "archiveFilePath");
            ThrowIf.NullOrEmpty(dstDirectoryPath, "dstDirectoryPath");

            // (他スレッドから来る) 中断要求を確認
            if (((ICancellableInsideAsyncOperation)this).IsCancelRequested())
            {
                // 他スレッドで中断要求されているので処理中断
                return false;
            }

            // UI スレッドを経由して外部に開始（0%）を通知
            ((IReportableInsideAsyncOperation)this).ReportProgress(0);

            // 出力先ディレクトリ内のファイルを削除
            WinFileSystemHelper.DeleteFilesInDirectory(dstDirectoryPath, string.Empty);

            // By this point the files in the destination are already deleted, even if the header
            // check below then fails.
            using (FileStream inputFs = WinFileSystemHelper.CreateFileStream(archiveFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ushort dataType;
                // Checks the magic number, the file type, a nonzero version and the MD5 hash; any
                // mismatch returns false before anything is extracted.
                if (!ValidateOriginalHeader(inputFs, out dataType))
                {
                    // ReadingFileVersion keeps its previous value on this failure; it is only set
                    // once the header is accepted.
                    return false;
                }

                // 読み込んだファイルのバージョンを取得
                ReadingFileVersion = dataType;

                // ヘッダーサイズと一致させる
                int zipExHeaderLen = ZIPEX_HEADER_LEN;
                // Example: a 5048-byte file gives a 5000-byte ZIP part starting at byte 48; a file
                // shorter than 48 bytes already failed the header check, so this is never
                // negative.
                long archiveLen = inputFs.Length - zipExHeaderLen;

                // Disposing this wrapper leaves inputFs open; inputFs is closed by its own using
                // block.
                using (SubReadStream zipArchiveStream = new SubReadStream(inputFs, zipExHeaderLen, archiveLen))
                {
                    // zip ヘッダー判別はヘッダー後のアーカイブ部分から行う
                    if (!CompressedFile.IsValidZipSignature(zipArchiveStream))
                    {
                        // A file whose header and hash are correct but whose payload is not a ZIP
                        // still fails here, before ZipArchive is created.
                        return false;
                    }

                    // 判別の終了後は、シーク位置をアーカイブの先頭に戻す
                    zipArchiveStream.Seek(0, SeekOrigin.Begin);

                    // Any exception while reading or extracting, including the IOException
                    // ExtractZipEntry throws for an entry outside the destination, becomes false;
                    // entries extracted before the failure stay on disk.
                    try
                    {
                        // ZipArchive reads through the sub-range, so every offset it follows is
                        // taken from byte 48, the same base Compress wrote with.
                        using (ZipArchive inputArchive = new ZipArchive(zipArchiveStream, ZipArchiveMode.Read))
                        {
                            System.Collections.ObjectModel.ReadOnlyCollection<ZipArchiveEntry> entries = inputArchive.Entries;
                            if (null == entries)
                            {
                                // ここは通らないはず

                                // UI スレッドを経由して外部に完了（100%）を通知
                                ((IReportableInsideAsyncOperation)this).ReportProgress(100);

                                return true;
                            }

                            int cnt = entries.Count;

                            // An archive with no entries counts as success here, unlike the
                            // name-filtered overload, which returns false for it.
                            if (0 >= cnt)
                            {
                                // UI スレッドを経由して外部に完了（100%）を通知
                                ((IReportableInsideAsyncOperation)this).ReportProgress(100);

                                return true;
                            }

                            // 進捗取得や中断要求の確認を間引くための機能を備えたオブジェクトを生成（ループまで破棄してはダメ）
                            using (var dProgCtx = new DecimatedProgressContext(cnt))
                            {
                                foreach (ZipArchiveEntry entry in entries)
                                {
                                    // overwrite false works because the destination files were
                                    // deleted first; two entries with the same path would make
                                    // ExtractToFile throw on the second, and the method returns
                                    // false.
                                    ExtractZipEntry(entry, dstDirectoryPath, false);

                                    // 進捗取得や中断要求の確認を間引くための機能で生成した Step 数で工程が進んだ場合
                                    if (dProgCtx.PerformStep())
                                    {
                                        // (他スレッドから来る) 中断要求を確認
                                        if (((ICancellableInsideAsyncOperation)this).IsCancelRequested())
                                        {
                                            // 他スレッドで中断要求されているので処理中断
                                            return false;
                                        }

                                        // DecimatedProgressContext の進捗率を出力全体に対する比率で UI スレッドを経由して
                                        // 外部に通知
                                        int progress = ProgressValueHelper.CalcPercentage(dProgCtx.GetProgress(), 0, 100);
                                        ((IReportableInsideAsyncOperation)this).ReportProgress(progress);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            // Reached after a full extraction; a cancel inside the loop returns false instead.
            return true;
        }

        /// <summary>
        /// ZIPファイルを解凍します。
        /// </summary>
        /// <param name="archiveFilePath">zipファイルのパス</param>
        /// <param name="dstDirectoryPath">出力先ディレクトリのパス</param>
        /// <param name="targetNames">解凍するファイル名のシーケンス</param>
        /// <returns>解凍が完了したら true, 失敗したら false を返します</returns>
        public bool Uncompress(string archiveFilePath, string dstDirectoryPath, IEnumerable<string> targetNames)
        {
            // This overload neither reports progress nor checks for cancellation anywhere.
            ThrowIf.FileNotFound(archiveFilePath, "archiveFilePath");
            ThrowIf.NullOrEmpty(dstDirectoryPath, "dstDirectoryPath");
            ThrowIf.Null(targetNames, "targetNames");

            // Only the named files are deleted from the destination, not the whole directory, so
            // other files there are kept; targetNames is enumerated again later, so it must yield
            // the same names both times.
            foreach (var name in targetNames)
            {
                WinFileSystemHelper.DeleteFile(Path.Combine(dstDirectoryPath, name));
            }

            using (FileStream inputFs = WinFileSystemHelper.CreateFileStream(archiveFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ushort dataType;
                if (!ValidateOriginalHeader(inputFs, out dataType))
                {
                    // As in the first overload, ReadingFileVersion changes only when the header is
                    // accepted.
                    return false;
                }

                // 読み込んだファイルのバージョンを取得
                ReadingFileVersion = dataType;

                // ヘッダーサイズと一致させる
                int zipExHeaderLen = ZIPEX_HEADER_LEN;
                long archiveLen = inputFs.Length - zipExHeaderLen;

                using (SubReadStream zipArchiveStream = new SubReadStream(inputFs, zipExHeaderLen, archiveLen))
                {
                    // zip ヘッダー判別はヘッダー後のアーカイブ部分から行う
                    if (!CompressedFile.IsValidZipSignature(zipArchiveStream))
                    {
                        return false;
                    }

                    // 判別の終了後は、シーク位置をアーカイブの先頭に戻す
                    zipArchiveStream.Seek(0, SeekOrigin.Begin);

                    // Any exception during extraction becomes false, and files already extracted
                    // remain on disk.
                    try
                    {
                        using (ZipArchive inputArchive = new ZipArchive(zipArchiveStream, ZipArchiveMode.Read))
                        {
                            System.Collections.ObjectModel.ReadOnlyCollection<ZipArchiveEntry> entries = inputArchive.Entries;
                            if (null == entries)
                            {
                                return false;
                            }

                            int entryCnt = entries.Count;
                            // Here an archive with no entries is a failure, even if targetNames is
                            // empty as well.
                            if (0 >= entryCnt)
                            {
                                return false;
                            }

                            foreach (var name in targetNames)
                            {
                                // Null or empty names are skipped rather than matched against
                                // entries.
                                if (string.IsNullOrEmpty(name))
                                {
                                    continue;
                                }

                                // 名前の一致するエントリは先頭の 1 つだけを対象とする
                                ZipArchiveEntry entry = entries.FirstOrDefault(e => StringHelper.CompareOrdinalIgnoreCase(name, e.Name));
                                // Matching uses entry.Name, the last path segment, ignoring case,
                                // so a name matches entries in any folder of the archive; names
                                // with no matching entry are skipped.
                                if (null != entry)
                                {
                                    ExtractZipEntry(entry, dstDirectoryPath, false);
                                }
                            }
                        }
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            // True even when none of the requested names matched an entry.
            return true;
        }

        #endregion
        #region プライベート メソッド

        /// <summary>
        /// 元の zip ファイルのヘッダー部分を検証します。
        /// </summary>
        /// <param name="fs">開いている入力ファイルのストリーム</param>
        /// <param name="fileVersion">読み込んだファイルのバージョン（失敗時 0）</param>
        /// <returns>成功したら true, それ以外は false</returns>
        private bool ValidateOriginalHeader(FileStream fs, out ushort fileVersion)
        {
            ThrowIf.Null(fs, "fs");

            // ファイルのバージョン（デフォルトは0）
            fileVersion = 0;

            // Always reads from the start of the file, whatever position the stream had before.
            fs.Seek(0, SeekOrigin.Begin);

            byte[] headerBytes = new byte[ZIPEX_HEADER_LEN];

            // A file shorter than 48 bytes returns fewer bytes from this Read and is rejected just
            // below.
            int readed = fs.Read(headerBytes, 0, headerBytes.Length);

            // 最低ヘッダーのサイズがあるかどうか
            if (headerBytes.Length != readed)
            {
                return false;
            }

            // マジックナンバーの確認
            uint magicNumber = BitConverter.ToUInt32(headerBytes, 0);
            if (MAGIC_NUMBER != magicNumber)
            {
                return false;
            }

            // データタイプの確認
            ushort dataType = BitConverter.ToUInt16(headerBytes, 4);
            // The stored type must equal the constructor's file type exactly.
            if (_fileType != dataType)
            {
                return false;
            }

            // ファイルのバージョンを取得
            fileVersion = BitConverter.ToUInt16(headerBytes, 6);

            // ファイルのバージョンがあるかどうかの確認
            if (0 == fileVersion)
            {
                return false;
            }

            // From here on, fileVersion already holds the value read from bytes 6 to 7, even if
            // the hash check below fails.
            byte[] desiredHashBytes = new byte[ZIPEX_HASH_LEN];
            Buffer.BlockCopy(headerBytes, 32, desiredHashBytes, 0, desiredHashBytes.Length);

            using (MD5CryptoServiceProvider md5ChsProvider = new MD5CryptoServiceProvider())
            {
                // ComputeHash reads from byte 48 to the end of the file, the range Compress
                // hashed, and leaves the stream at its end.
                fs.Seek(ZIPEX_HEADER_LEN, SeekOrigin.Begin);
                byte[] hashBytes = md5ChsProvider.ComputeHash(fs) ?? new byte[ZIPEX_HASH_LEN];

                Buffer.BlockCopy(hashBytes, 0, headerBytes, 32, Math.Min(Buffer.ByteLength(hashBytes), ZIPEX_HASH_LEN));

                // StructuralEqualityComparer compares the two arrays element by element rather
                // than by reference.
                bool isSameHash = StructuralComparisons.StructuralEqualityComparer.Equals(desiredHashBytes, hashBytes);
                if (!isSameHash)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// ZIPファイルのエントリを展開します。
        /// </summary>
        /// <param name="entry">ZIPファイルのエントリ</param>
        /// <param name="dstDirectoryPath">出力先ディレクトリのパス</param>
        /// <param name="overwrite">上書きを行うかどうか</param>
        private void ExtractZipEntry(ZipArchiveEntry entry, string dstDirectoryPath, bool overwrite)
        {
            // The entry path goes through GetFullPath before the prefix check, so an entry name
            // such as ..\x.txt resolves outside the destination and is refused.
            ThrowIf.Null(entry, "entry");
            ThrowIf.NullOrEmpty(dstDirectoryPath, "dstDirectoryPath");

            // 出力先のディレクトリ名の生成、ディレクトリが存在しない場合は作成
            DirectoryInfo dirInfo = Directory.CreateDirectory(dstDirectoryPath);

            // Example: without a trailing separator, a destination of C:\out would also pass the
            // prefix check for C:\outside\a.txt; with C:\out\ it does not.
            string destDirectoryFullPath = dirInfo.FullName;

            // 最後にセパレータが付いているかどうか
            if (false == destDirectoryFullPath.EndsWith(new string(Path.DirectorySeparatorChar, 1)))
            {
                // 後で接頭明がルートディレクトリ以下を示しているかを調べたいので、セパレータを保障する
                destDirectoryFullPath += Path.DirectorySeparatorChar;
            }

            // Zip Slip 脆弱性などセキュリティを考慮して出力先のフォルダ外部に抽出しないようにする
            string extractFullPath = Path.GetFullPath(Path.Combine(destDirectoryFullPath, entry.FullName));

            // 抽出先がターゲットフォルダの配下かを確認
            if (false == extractFullPath.StartsWith(destDirectoryFullPath, StringComparison.OrdinalIgnoreCase))
            {
                // 指定のディレクトリ以下の対象かどうか
                throw new IOException("ZIPファイルエントリを展開した場合、指定のディレクトリでない場所に展開されます。");
            }

            // 終端にディレクトリの区切り文字がある場合
            if (0 == Path.GetFileName(extractFullPath).Length)
            {
                // データがあるかどうかを確認
                if (0 != entry.Length)
                {
                    // An entry name ending in a separator has an empty file name and is treated as
                    // a folder, so it must hold no data; otherwise extraction stops with this
                    // IOException.
                    throw new IOException("ZIPファイルエントリ名がディレクトリの区切り文字で終わっているがデータが含まれています。");
                }

                // ディレクトリ作成
                Directory.CreateDirectory(extractFullPath);
                // Folder entries stop here; file entries go on below, where parent folders are
                // created and ExtractToFile with overwrite false throws if the file already
                // exists.
                return;
            }

            // パスのディレクトリがなければ作成
            Directory.CreateDirectory(Path.GetDirectoryName(extractFullPath));

            // 絶対パスの展開
            entry.ExtractToFile(extractFullPath, overwrite);
        }

        #endregion
    }
}
