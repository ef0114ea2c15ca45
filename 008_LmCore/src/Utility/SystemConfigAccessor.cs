/*
 * Wraps an array of 32-bit configuration words and reads and writes it through ConfigAddr values,
 * each divided by 4 to pick an array element. The single-word and range accessors tolerate a null
 * array or out-of-range positions by reading 0 and skipping the write. The string helpers build on
 * those accessors. SetString encodes text into a run of words and stores its byte count in a
 * separate word, and GetString reads both back, clamps the count and decodes. The only state is
 * the array given to the constructor, and every write changes that array in place.
 */
namespace LmCore.Utility
{
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// SystemInfoデータの読み書きを簡略化するためのアクセサです。
    /// </summary>
    internal class SystemConfigAccessor
    {
        /// <summary>
        /// アクセッサが対象とするデータのインスタンスを初期化します。
        /// </summary>
        /// <param name="source">アクセッサが操作する対象のデータ</param>
        internal SystemConfigAccessor(uint[] source)
        {
            // Only the reference is kept, so writes go straight into the caller's array. A null
            // array is accepted: reads then return 0 and writes do nothing.
            _source = source;
        }

        /// <summary>
        /// アクセッサが対象とするデータを取得します。
        /// </summary>
        private readonly uint[] _source;

        /// <summary>
        /// 対象のデータから指定されたインデックスのデータを取得します。
        /// </summary>
        /// <param name="addr">取得するデータのインデックスを指定します。</param>
        /// <returns>指定されたインデックスのデータが返されます。</returns>
        internal uint GetData(VeltaLor.ConfigAddr addr)
        {
            // The address value is divided by 4 to get a word index, so a value of 12 reads
            // element 3. Values 12 to 15 all map to element 3.
            var index = (int)addr / 4;
            // A null array or an index outside the array yields 0 instead of an exception.
            return this._source?.ElementAtOrDefault(index) ?? 0;
        }

        /// <summary>
        /// 対象のデータの指定されたインデックスにデータを設定します。
        /// </summary>
        /// <param name="addr">設定するデータのインデックスを指定します。</param>
        /// <param name="data">設定するデータを指定します。</param>
        internal void SetData(VeltaLor.ConfigAddr addr, uint data)
        {
            if (this._source != null)
            {
                var index = (int)addr / 4;
                // Writes past the end of the array are dropped silently, so a short array never
                // grows.
                if (index < this._source.Length)
                {
                    this._source[index] = data;
                }
            }
        }

        /// <summary>
        /// データ配列から指定されたインデックスを起点に指定された要素数のデータを取得します。
        /// </summary>
        /// <param name="addr">
        /// 取得するデータを起点となるインデックスを指します。
        /// </param>
        /// <param name="length">
        /// 取得するデータの要素数を指します。
        /// </param>
        /// <returns>
        /// 取得したデータが返されます。
        /// </returns>
        internal uint[] GetData(VeltaLor.ConfigAddr addr, int length)
        {
            var retval = new uint[length];
            var start = (int)addr / 4;
            // Each element is fetched separately, so a range that runs past the end is padded with
            // 0. For example, start 6, length 4 and an array of 8 words gives two real values and
            // then 0, 0.
            for (var index = 0; index < length; index++)
            {
                var pos = start + index;
                retval[index] = this._source?.ElementAtOrDefault(pos) ?? 0;
            }
            return retval;
        }

        /// <summary>
        /// 指定された起点に指定された要素数を格納できるように、データ配列にデータを設定します。
        /// </summary>
        /// <param name="addr">
        /// データを格納する起点のインデックスを指定します。
        /// </param>
        /// <param name="length">
        /// データの要素数を指定します。
        /// </param>
        /// <param name="data">
        /// データ配列に格納するデータを指定します。
        /// </param>
        internal void SetData(VeltaLor.ConfigAddr addr, int length, uint[] data)
        {
            if (this._source != null)
            {
                var start = (int)addr / 4;
                for (var index = 0; index < length; index++)
                {
                    var pos = start + index;
                    if (pos < this._source.Length)
                    {
                        // If data is null or shorter than length, the remaining positions are
                        // overwritten with 0, which clears that part of the region.
                        this._source[pos] = data?.ElementAtOrDefault(index) ?? 0;
                    }
                }
            }
        }

        /// <summary>
        /// データ配列から文字列を取得します。
        /// <para>
        /// この関数は配列データをバイト配列に変換し、文字列と配列長を対象のエンコーディングで復元して文字列データを取得します。
        /// </para>
        /// </summary>
        /// <param name="dataAddr">
        /// 取得する文字列データの先頭位置を指定します。
        /// </param>
        /// <param name="dlenAddr">
        /// 文字列のバイト数を保持するデータ位置を指定します。
        /// </param>
        /// <param name="dataLength">
        /// データ配列の要素数を指定します。フォーマットによって定義された読み書きを指定された要素数の範囲に制限されます。
        /// </param>
        /// <param name="encoding">
        /// エンコーディングを指定します。
        /// </param>
        /// <returns>
        /// 取得した文字列データを返します。
        /// </returns>
        internal string GetString(
            VeltaLor.ConfigAddr dataAddr,
            VeltaLor.ConfigAddr dlenAddr,
            int dataLength,
            Encoding encoding)
        {
            ThrowIf.Null(encoding, nameof(encoding));
            // The run holds four bytes per word, so dataLength 4 allows at most 16 bytes of text.
            var byteCount = dataLength * 4;
            var buffer = this.GetData(dataAddr, dataLength);
            var length = this.GetData(dlenAddr);
            var text = encoding.GetString(
                this.GetBytes(buffer, byteCount),
                0,
                (int)Math.Min(length, byteCount));
            // Zero padding left in the run is stripped from the end of the decoded text.
            return text?.TrimEnd('\0') ?? string.Empty;
        }

        /// <summary>
        /// データ配列に文字列を設定します。
        /// <para>
        /// この関数は文字列から配列データとバイト数を生成し、データ配列に対して設定を行います。
        /// </para>
        /// </summary>
        /// <param name="str">
        /// 文字列を指定します。
        /// </param>
        /// <param name="dataAddr">
        /// 文字列データを設定するデータ配列上のインデックスを指定します。
        /// </param>
        /// <param name="dlenAddr">
        /// 文字列のバイト数を設定するデータ配列上のインデックスを指定します。
        /// </param>
        /// <param name="dataLength">
        /// データ配列の要素数を指定します。フォーマットによって定義された読み書きを指定された要素数の範囲に制限されます。
        /// </param>
        /// <param name="encoding">
        /// エンコーディングを指定します。
        /// </param>
        internal void SetString(
            string str,
            VeltaLor.ConfigAddr dataAddr,
            VeltaLor.ConfigAddr dlenAddr,
            int dataLength,
            Encoding encoding)
        {
            ThrowIf.Null(encoding, nameof(encoding));
            // A null string is stored as empty, which gives a byte count of 0 and an all-zero run.
            var text = encoding.GetBytes(str ?? string.Empty);
            var buffer = new uint[dataLength];
            var srcByteLength = Buffer.ByteLength(text);
            var dstByteLength = Buffer.ByteLength(buffer);
            // Text longer than the run is cut by bytes, not characters. A 10-byte encoding with
            // dataLength 2 keeps 8 bytes and records 8 as the length.
            var byteLength = Math.Min(srcByteLength, dstByteLength);
            Buffer.BlockCopy(text, 0, buffer, 0, byteLength);
            // The whole zero-initialised buffer is written, so any leftover bytes of a longer
            // previous string are cleared.
            this.SetData(dataAddr, dataLength, buffer);
            this.SetData(dlenAddr, (uint)byteLength);
        }

        /// <summary>
        /// 配列データをバイト配列に変換します。
        /// </summary>
        /// <param name="source">
        /// 変換するデータのデータ配列を指定します。
        /// </param>
        /// <param name="dstByteCount">
        /// 変換先のバイト配列のバイト数を指定します。コピーされるバイト長が足りない場合は0で補完されます。
        /// </param>
        /// <returns>変換されたデータが返されます。</returns>
        private byte[] GetBytes(Array source, int dstByteCount)
        {
            var retval = new byte[dstByteCount];
            if (source != null)
            {
                var srcByteLength = Buffer.ByteLength(source);
                // Bytes are copied in the array's memory layout. Any shortfall stays 0 from the
                // new array, and any excess in the source is ignored.
                Buffer.BlockCopy(source, 0, retval, 0, Math.Min(srcByteLength, dstByteCount));
            }

            return retval;
        }
    }
}
