/*
 * Extends the VeltaLor command set with bool-returning wrappers for the operations this program
 * needs. These cover reading the controller version and status, downloading a file, and the
 * clearing steps used to reset a marker. Inside their try blocks, each wrapper turns a response
 * other than Ready, or an exception, into false. CountAllClear builds a bitmap of used file
 * numbers through GetFileList before clearing counters. Format polls GetLaserMarkerStatus until
 * the busy flag drops.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading;
using VeltaLor;

namespace DeleteUserData.Controllers
{
    public class Session : VeltaLor.Commands
    {
        readonly int MarkingFileNoMin = 0;
        /// <summary>
        /// Length of the status array handed to MonitorPoll. Callers in this program read indices
        /// 0, 6 and 15 from it.
        /// </summary>
        readonly int MonitorInfoNum = 100;              // モニター情報用配列数
        readonly int MarkingFileNoMax = 9999;
        /// <summary>
        /// At 32 files per uint, (0x1FFFF + 32) / 32 = 4096 uints = 16384 bytes. That is exactly
        /// FileTablePageNum pages of FileTablePageSize bytes (32 × 512).
        /// </summary>
        readonly int MaxFileNo = 0x1FFFF;               // ファイルテーブル最大ファイル番号
        readonly int FileTablePageNum = 32;             // ファイルテーブルページ数
        readonly int FileTablePageSize = 0x200;         // ファイルテーブルページサイズ
        /// <summary>
        /// Size of the reusable chunk buffer passed to LmfsReadData in RetrieveFile.
        /// </summary>
        readonly int CommandBufferSize = 0xFF0;         // 通信コマンドのバッファサイズ

        /// <summary>
        /// Serializes RetrieveFile calls on this instance so that two downloads cannot interleave
        /// their open, read and close commands. No other command takes this lock.
        /// </summary>
        private readonly object readFileSection = new Object();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="debug">デバック表示</param>
        public Session(bool debug) : base(debug) { }

        /// <summary>
        /// 制御ファイルバージョンを取得する
        /// </summary>
        /// <param name="version">バージョン情報</param>
        /// <returns></returns>
        public bool GetControllerVersion(out uint version)
        {
            // 引数初期化
            version = 0;

            // 戻り値初期化
            bool ret = true;

            // ローカル変数の初期化
            uint updateDate = 0, crcValue = 0, sectionType = 0;

            // Only the version is passed back; the update date, CRC and section type are read and
            // then discarded.
            try
            {
                // 通信実行し戻り値がReadyの場合はtrueで返す
                ret = CommxVersion(
                    ref version,
                    ref updateDate,
                    ref crcValue,
                    ref sectionType) == VeltaLor.Response.Ready;
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// レーザーマーカー本体の状態を取得する
        /// </summary>
        /// <param name="monArgs">レーザーマーカー本体のステータス</param>
        /// <returns></returns>
        public bool GetLaserMarkerStatus(out int[] monArgs)
        {
            // 引数初期化
            monArgs = new int[MonitorInfoNum];

            // 戻り値の初期化
            bool ret = true;

            // The array is allocated before the call, so monArgs is assigned even when polling
            // fails or throws. Callers in this program check the bool before reading it.
            try
            {
                // 通信実行し戻り値がReadyの場合はtrueで返す
                ret = MonitorPoll(monArgs) == Response.Ready;
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 指定したfileNoのデータファイルを取得する
        /// </summary>
        /// <param name="fileno">データファイル番号</param>
        /// <param name="fileData">ダウンロードデータストリーム</param>
        /// <returns>成功/失敗</returns>
        public bool RetrieveFile(int fileno, Stream fileData)
        {
            uint actualSize = 0;

            // 戻り値の初期化
            bool ret = true;

            // スレッド防御を行う
            lock (readFileSection)
            {
                // LmfsReadClose in the finally block runs on every path, including when the open
                // itself failed.
                try
                {
                    // 読み込み開始
                    if(LmfsReadOpen((uint)fileno) != Response.Ready)
                    {
                        throw new Exception("ファイルが開けません");
                    }

                    // 読み込みを開始
                    var buff = new byte[CommandBufferSize];
                    while (true)
                    {
                        // EndOfFileで終了、Ready以外はエラーとする
                        var res = LmfsReadData(out actualSize, buff);
                        // Reading ends only on LmfsEndRead. Each Ready response appends actualSize
                        // bytes, taken from the start of the reused buffer, to fileData.
                        if (res == Response.LmfsEndRead)
                        {
                            // 終了
                            break;
                        }
                        else if (res != Response.Ready)
                        {
                            throw new Exception("ファイル読み込みに失敗");
                        }

                        // データを指定したストリームに書き込み
                        fileData.Write(buff, 0, (int)actualSize);
                    }
                }
                catch
                {
                    // Bytes already written to fileData stay there on failure; the caller only
                    // sees false.
                    ret = false;
                }
                finally
                {
                    // 読み込み終了処理を行う
                    LmfsReadClose();
                }
            }

            return ret;
        }

        /// <summary>
        /// レーザーマーカー本体のエラー履歴クリア
        /// </summary>
        /// <returns>成功/失敗</returns>
        public bool ClearErrHistory()
        {
            bool ret = true;

            try
            {
                // Success means the command answered Ready. Any other response, or an exception,
                // gives false; the three clear wrappers below follow the same pattern.
                ret = this.LogErrorClear() == VeltaLor.Response.Ready;
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// レーザーマーカー本体の送受信履歴クリア
        /// </summary>
        /// <returns>成功/失敗</returns>
        public bool ClearCommHistory()
        {
            bool ret = true;

            try
            {
                ret = this.LogTermClear() == VeltaLor.Response.Ready;
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// レーザーマーカー本体の測定出力校正履歴クリア
        /// </summary>
        /// <returns>成功/失敗</returns>
        public bool ClearPowMeasHistory()
        {
            bool ret = true;

            try
            {
                ret = this.PmeaLogClear() == VeltaLor.Response.Ready;
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// レーザーマーカー本体の出力校正履歴クリア
        /// </summary>
        /// <returns>成功/失敗</returns>
        public bool ClearPowCorrHistory()
        {
            bool ret = true;

            try
            {
                ret = this.PcorLogClear() == VeltaLor.Response.Ready;
            }
            catch
            {
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// レーザーマーカー本体の存在するマーキングファイルのカウンタをクリアして保存する。
        /// </summary>
        public bool CountAllClear()
        {
            bool ret = true;

            try
            {
                uint[] fileList;
                // If the file listing fails, the whole step fails before any counter is touched.
                var result = GetFileList(out fileList);
                if (result)
                {
                    // マーキングファイル番号範囲内でかつ存在するファイルのカウンタをクリア
                    for (int fno = MarkingFileNoMin; fno < MarkingFileNoMax; fno++)
                    {
                        // fno / 32 picks the uint and fno % 32 the bit, so fno 37 uses list[1]
                        // with mask 0x20. A clear bit marks an existing file, because GetFileList
                        // starts every bit at 1 and then overwrites the bits with the table read
                        // from the unit. File numbers 0 to 9998 are checked.
                        int offset = 32;
                        int offsetPage = fno / offset;
                        int offsetBit = fno % offset;

                        var mask = (1L << offsetBit);
                        var flag = (fileList[offsetPage] & mask);
                        if (flag == 0)
                        {
                            // ファイルが存在する場合はカウンタをクリアして保存する
                            if (CountClear(fno) != Response.Ready ||
                                CountSave(fno) != Response.Ready)
                            {
                                // CountSave runs only after CountClear answered Ready. The first
                                // failure stops the loop, and files handled before it stay cleared
                                // and saved.
                                ret = false;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// レーザーマーカー本体のファイル一覧を取得
        /// </summary>
        /// <param name="list"></param>
        /// <returns>成功/失敗</returns>
        private bool GetFileList(out uint[] list)
        {
            bool ret = true;

            int fileCountPerPage = 32;      // 32個のファイル/ページ

            // ファイル取得上限数分、ファイル使用状況リストを初期化する
            list = new uint[(MaxFileNo + fileCountPerPage) / fileCountPerPage];

            // リストを全て未使用設定する
            for (int i = 0; i < list.Length; i++)
            {
                // Every bit starts at 1, meaning unused, so any part of the array not overwritten
                // by a page read shows no file.
                list[i] = uint.MaxValue;
            }

            try
            {
                // ページサイズ
                var pageSize = FileTablePageSize;               // ページサイズ['0x200' 固定値]

                // 全ページ分、ファイルリストデータを取得する
                for (uint page = 0; page < FileTablePageNum; page++)
                {
                    // Each 512-byte page is copied to byte offset page × 512 of the uint array, so
                    // page 1 fills uints 128 to 255. The first page not answered Ready ends the
                    // listing with false.
                    byte[] outBuff = new byte[pageSize];

                    // 通信処理
                    if (LmfsList(page, outBuff) != Response.Ready)
                    {
                        ret = false;
                        break;
                    }

                    // 取得したブロック分、リストに格納する
                    Buffer.BlockCopy(outBuff, 0, list, (int)page * pageSize, outBuff.Length);
                }
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// レーザーマーカー本体の指定領域コンフィグ消去
        /// </summary>
        public bool InitializeConfigData()
        {
            bool ret = true;

            // 消去対象のコンフィグアドレス一覧を作成
            var list = new System.Collections.Generic.List<ConfigAddr>();

            // 103 configuration addresses are erased: single addresses plus runs stepping by 4.
            // For example, Enumerable.Range(0, 64) below yields 92, 96, …, 344.
            list.Add((ConfigAddr)88);
            list.AddRange(Enumerable.Range(0, 64).Select(x => (ConfigAddr)(92 + (4 * x))).ToList());
            list.AddRange(Enumerable.Range(0, 4).Select(x => (ConfigAddr)(1600 + (4 * x))).ToList());
            list.AddRange(Enumerable.Range(0, 4).Select(x => (ConfigAddr)(1616 + (4 * x))).ToList());
            list.AddRange(Enumerable.Range(0, 4).Select(x => (ConfigAddr)(1632 + (4 * x))).ToList());
            list.Add((ConfigAddr)3024);
            list.Add((ConfigAddr)2112);
            list.Add((ConfigAddr)2176);
            list.AddRange(Enumerable.Range(0, 4).Select(x => (ConfigAddr)(2116 + (4 * x))).ToList());
            list.AddRange(Enumerable.Range(0, 4).Select(x => (ConfigAddr)(2180 + (4 * x))).ToList());
            list.Add((ConfigAddr)2132);
            list.Add((ConfigAddr)2196);
            list.Add((ConfigAddr)3028);
            list.Add((ConfigAddr)2720);
            list.Add((ConfigAddr)2784);
            list.AddRange(Enumerable.Range(0, 4).Select(x => (ConfigAddr)(2724 + (4 * x))).ToList());
            list.AddRange(Enumerable.Range(0, 4).Select(x => (ConfigAddr)(2788 + (4 * x))).ToList());
            list.Add((ConfigAddr)2740);
            list.Add((ConfigAddr)2804);

            try
            {
                foreach (var addr in list)
                {
                    // 各項目でエラーが発生した場合は、停止する
                    if (this.SudoConfigErase(addr) != Response.Ready)
                    {
                        ret = false;
                        break;
                    }
                }
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// レーザーマーカー本体のフォーマット,フラッシュメモリ初期化
        /// </summary>
        /// <returns>成功/失敗</returns>
        public bool Format()
        {
            bool ret = true;

            try
            {
                // フォーマット
                if (FsysFormat() == VeltaLor.Response.Ready)
                {
                    // Index 15 is the busy flag named below. The loop polls every 100 ms for as
                    // long as that flag stays nonzero, and a failed poll ends the wait with false.
                    do
                    {
                        // 100ms毎にステータスのモニター値、CB_BUSY(CBがFormat実行中)を取得
                        int[] monArgs;
                        if (GetLaserMarkerStatus(out monArgs) == false)
                        {
                            ret = false;
                            break;
                        }
                        else if (monArgs[15] == 0)
                        {
                            break;
                        }

                        // 実行中であれば100ms秒待つ。実行中でなくなるまで繰り返す。
                        Thread.Sleep(100);

                    } while (true);
                }
                else
                {
                    // A format command that is not answered Ready fails at once, without any
                    // polling.
                    ret = false;
                }
            }
            catch
            {
                ret = false;
            }

            return ret;
        }
    }
}
