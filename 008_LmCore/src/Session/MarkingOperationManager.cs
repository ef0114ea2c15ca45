/*
 * Sends marker commands through one INaviCommands instance and turns each device Response into a
 * bool, with data returned through out or ref parameters. Almost every method runs its commands
 * inside a lambda passed to CommandExecuter.Execute; the lambda writes captured locals that are
 * read once Execute returns, because C# lambdas cannot assign out or ref parameters. Files go to
 * the device in 4096-byte chunks followed by a load command, and come back through a save command
 * followed by repeated VirtFileRead calls. The log readers first ask a Snap command for a record
 * count, then fetch that many records and sort them by the index the device reports. The only
 * state the methods share is the _commands reference, and several operations depend on call order,
 * such as PmeaPowerSet before PmeaStart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VeltaLor;
using LmCore.Utility;
using LmData.Properties;
using LmCore.MarkingData;
using System.IO;
using LmCore.MarkerUnitInfo;
using System.Runtime.InteropServices;
using LmCore.LoggingData;

namespace LmCore.Session
{
    /// <summary>
    /// マーカー本体へのコマンド送信をまとめたクラス。
    /// 
    /// 各メソッドは以下の処理でコマンドを送信します。
    /// ・引数のチェック
    /// ・CommandExecuter でコマンドを送信
    /// </summary>
    internal class MarkingOperationManager
    {
        /// <summary>
        /// 一度に読み込むパワーチェックログの件数
        /// </summary>
        private const int MaxPowerCheckLogPage = 50;

        /// <summary>
        /// コマンド送信インターフェース
        /// </summary>
        private readonly INaviCommands _commands;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal MarkingOperationManager(INaviCommands commands) => _commands = commands;

        #region データ送信系
        /// <summary>
        /// 加工ファイルを選択する。
        /// </summary>
        /// <param name="fnum">ファイル番号</param>
        /// <returns>成功したか</returns>
        internal bool SelectFile(int fnum)
        {
            // Starts false, so any response other than STS_SELF, and any exit from the lambda
            // before the assignment, reports failure.
            bool result = false;
            CommandExecuter.Execute(() => {
                // The file number goes to the device unchecked; the device's answer decides
                // whether the selection succeeded.
                Response rsp = _commands.FileSelect(fnum);
                result = rsp == Response.STS_SELF;
            });
            return result;
        }
        #endregion
        #region データ取得系

        /// <summary>
        /// 現在選択されているファイルの番号を取得する
        /// </summary>
        /// <returns></returns>
        internal int GetSelectedFileNumber()
        {
            // Zero is returned both when the query fails and when the device reports file number
            // 0, so callers cannot tell the two apart from the value alone.
            int result = 0;
            CommandExecuter.Execute(() =>
            {
                // FileStatus fills four outputs and only the second one, the selected file number,
                // is kept; the other three are discarded.
                Response rsp = _commands.FileStatus(out int _, out int fnum, out int _, out int _);
                if (rsp == Response.STS_SELF)
                {
                    result = fnum;
                }
            });
            return result;
        }

        /// <summary>
        /// ファイル名を取得する
        /// </summary>
        /// <param name="name">ファイル名</param>
        /// <returns>取得に成功したかどうか</returns>
        internal bool GetFileName(out string name)
        {
            bool result = false;
            string tempName = string.Empty;
            CommandExecuter.Execute(() =>
            {
                // 256 bytes is the most FileInfoExtended can write into this buffer; nameLength
                // reports how many of those bytes hold the name.
                var nameBytes = new byte[256];
                var rsp = _commands.FileInfoExtended(out int _, out int _, out int _, out int _, out bool valid, out int nameLength, nameBytes);
                // A successful command is not enough: the device must also set valid, or the name
                // is treated as unavailable.
                if (Response.STS_SELF == rsp && valid)
                {
                    result = true;
                    // Only the first nameLength bytes are decoded, so the unused tail of the
                    // 256-byte buffer never ends up in the string.
                    tempName = LmCore.Utility.EncodingBox.Unicode.GetString(nameBytes, 0, nameLength);
                }
            });
            // Copied out after Execute because an out parameter cannot be assigned inside the
            // lambda; on failure the caller gets string.Empty, never null.
            name = tempName;
            return result;
        }

        /// <summary>
        /// LM本体から加工データをファイルで取得
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        internal bool GetTempCommonFile(string filePath)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // VirtFileSaveCommon prepares the device-side data for reading; if it fails,
                // nothing is read and no local file is created.
                if (Response.STS_SELF != _commands.VirtFileSaveCommon(out int _))
                {
                    result = false;
                }
                else
                {
                    // FileMode.Create replaces any existing file at filePath, so an earlier
                    // download there is lost even if this read stops partway.
                    using (var fStream = WinFileSystemHelper.CreateFileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    using (var bw = new BinaryWriter(fStream))
                    {
                        // Fixed 4096-byte chunks: the buffer, the first request and the reset at
                        // the end of each pass all use the same size.
                        var sendBuffer = new byte[4096];
                        uint offsetByteNum = 0;
                        uint requestSizeByte = 4096;
                        Response rsp = Response.STS_SELF;
                        while (true)
                        {
                            // offsetByteNum and requestSizeByte are passed by ref: the device may
                            // return fewer bytes than requested, and requestSizeByte then holds
                            // the count actually written to sendBuffer.
                            rsp = _commands.VirtFileRead(ref offsetByteNum, ref requestSizeByte, sendBuffer);
                            // The loop ends on the first response that is not STS_SELF; the
                            // ERR_FAULT test adds no extra case, since ERR_FAULT is never
                            // STS_SELF.
                            if (Response.ERR_FAULT == rsp || Response.STS_SELF != rsp)
                            {
                                break;
                            }
                            // Only the reported byte count is written, so a short final chunk adds
                            // no padding. Example: a 5000-byte file reads as 4096 bytes at offset
                            // 0, then 904 bytes at offset 4096.
                            bw.Write(sendBuffer, 0, (int)requestSizeByte);
                            offsetByteNum += requestSizeByte;
                            // Restores the full chunk size after a short read, so the next request
                            // asks for 4096 bytes again.
                            requestSizeByte = 4096;
                        }
                        // The loop only exits on a non-STS_SELF response, so in practice this is
                        // true only when the read ended with ERR_FAULT, which is taken as the
                        // normal end of the data. Any other response means failure, and the partly
                        // written file is left on disk.
                        result = Response.STS_SELF == rsp || Response.ERR_FAULT == rsp;
                    }
                }
            });
            return result;
        }

        /// <summary>
        /// LM本体から加工データをファイルで取得
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        internal bool GetFileToMark(string filePath)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Same download loop as GetTempCommonFile, but the device is prepared with
                // VirtFileSave instead of VirtFileSaveCommon; the read, end-of-data and success
                // rules are identical.
                if (Response.STS_SELF != _commands.VirtFileSave(out int _))
                {
                    result = false;
                }
                else
                {
                    // Opened with FileShare.None, so no other handle can open the file until the
                    // download finishes and the writer is disposed.
                    using (var fStream = WinFileSystemHelper.CreateFileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    using (var bw = new BinaryWriter(fStream))
                    {
                        var sendBuffer = new byte[4096];
                        uint offsetByteNum = 0;
                        uint requestSizeByte = 4096;
                        Response rsp = Response.STS_SELF;
                        while (true)
                        {
                            rsp = _commands.VirtFileRead(ref offsetByteNum, ref requestSizeByte, sendBuffer);
                            if (Response.ERR_FAULT == rsp || Response.STS_SELF != rsp)
                            {
                                break;
                            }
                            bw.Write(sendBuffer, 0, (int)requestSizeByte);
                            offsetByteNum += requestSizeByte;
                            requestSizeByte = 4096;
                        }
                        result = Response.STS_SELF == rsp || Response.ERR_FAULT == rsp;
                    }
                }
            });
            return result;
        }

        /// <summary>
        /// マーキングファイルをsendBuffer.Lengthのサイズのパケットに分けて送る。
        /// </summary>
        /// <param name="path">マーキングファイルのパス</param>
        /// <param name="isVirtFile">VirtFileかどうか</param>
        /// <returns>送信に成功したかどうか</returns>
        internal bool WriteMarkingFile(string path, bool isVirtFile)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // The load command is sent only after every chunk has been accepted; a failed
                // upload returns false without asking the device to load anything.
                if (ExecuteVirtFileWrite(path, isVirtFile))
                {
                    // isVirtFile chooses the pair of commands: VirtFileWrite with VirtFileLoad, or
                    // TestFileWrite with TestFileLoad. The same flag must reach
                    // ExecuteVirtFileWrite so that the upload and the load target the same area.
                    Response rsp = isVirtFile ? _commands.VirtFileLoad() : _commands.TestFileLoad();
                    result = (Response.STS_SELF == rsp);
                }
            });
            return result;
        }

        /// <summary>
        /// マーキングファイルをsendBuffer.Lengthのサイズのパケットに分けて送る。
        /// </summary>
        /// <param name="path">一時マーキングファイルのパス</param>
        /// <param name="isVirtFile">VirtFileかどうか</param>
        internal void WriteCommonFile(string path, bool isVirtFile)
        {
            CommandExecuter.Execute(() =>
            {
                // Same upload as WriteMarkingFile, but this method returns nothing and ignores the
                // load response, so callers cannot find out whether the device accepted the file.
                if (ExecuteVirtFileWrite(path, isVirtFile))
                {
                    if (!isVirtFile)
                    {
                        // This load is sent with the argument 1, unlike the argument-less load in
                        // WriteMarkingFile.
                        _commands.TestFileLoad(1);
                    }
                    else
                    {
                        _commands.VirtFileLoad(1);
                    }
                }
            });
        }

        /// <summary>
        /// マーキングファイルをsendBuffer.Lengthのサイズのパケットに分けて送る。
        /// </summary>
        /// <param name="path">マーキングファイルのパス</param>
        /// <param name="isVirtFile">VirtFileかどうか</param>
        /// <returns></returns>
         private bool ExecuteVirtFileWrite(string path, bool isVirtFile)
        {
            // Not wrapped in CommandExecuter.Execute itself; both callers invoke it from inside
            // their own Execute lambda.
            using (var fStream = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var br = new BinaryReader(fStream))
                {
                    var sendBuffer = new byte[4096];
                    // The file length is cast to int, and the whole upload is addressed with int
                    // offsets that are cast to uint for each command.
                    var marFileSize = (int)fStream.Length;
                    var offset = 0;
                    do
                    {
                        // Each pass sends at most 4096 bytes. Example: a 10000-byte file goes out
                        // as 4096 bytes at offset 0, 4096 at offset 4096, then 1808 at offset
                        // 8192.
                        int an_siz = marFileSize < 4096 ? marFileSize : 4096;
                        for (int i = 0; i < an_siz; i++)
                        {
                            sendBuffer[i] = br.ReadByte();
                        }
                        // Zero-fills the unused tail of the buffer, so the last chunk never
                        // carries bytes left over from the previous one; the command still
                        // receives the real length an_siz.
                        for (int i = an_siz; i < 4096; i++)
                        {
                            sendBuffer[i] = 0;
                        }
                        // isVirtFile chooses VirtFileWrite or TestFileWrite, and the first
                        // response that is not STS_SELF ends the upload with false; chunks already
                        // sent stay on the device.
                        if (isVirtFile)
                        {
                            if (Response.STS_SELF != _commands.VirtFileWrite((uint)offset, (uint)an_siz, sendBuffer))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (Response.STS_SELF != _commands.TestFileWrite((uint)offset, (uint)an_siz, sendBuffer))
                            {
                                return false;
                            }
                        }

                        // Advances the device offset and shrinks the remaining count by the same
                        // amount, so offset always equals the number of bytes sent so far.
                        offset += an_siz;
                        marFileSize -= an_siz;
                    }
                    while (marFileSize > 0);
                    // Because the loop is do-while, an empty file still sends one write of length
                    // 0 at offset 0 before returning true.
                    return true;
                }
        }

        /// <summary>
        /// テストマーキングを開始する。
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="direction"></param>
        /// <param name="delay"></param>
        /// <param name="counterValues"></param>
        /// <param name="displacement"></param>
        /// <returns></returns>
        internal bool TestStart(FlyingModeOptions mode, FlyingDirectionOptions direction, int delay, int[] counterValues, int displacement)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Convert.ToInt32 yields the underlying numeric value of each enum, which is what
                // TestStartExpand expects.
                int tempMode = Convert.ToInt32(mode);
                int tempDirection = Convert.ToInt32(direction);
                // The fifth argument is fixed at 1; counterValues and displacement are passed to
                // the device unchanged.
                Response rsp = _commands.TestStartExpand(tempMode, tempDirection, delay, counterValues, 1, displacement);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// テストマーキングのキャンセルを行う。
        /// </summary>
        /// <returns></returns>
        internal bool TestCancel()
        {
            bool result = false;
            CommandExecuter.Execute(() => {
                // Only reports whether the device accepted the cancel; nothing here checks whether
                // a test run was active.
                Response rsp = _commands.TestCancel();
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// 照射試験のパラメタ (出力、周波数、秒 *) を設定する。
        /// </summary>
        /// <param name="laserPower"></param>
        /// <param name="laserPulse"></param>
        /// <param name="seconds"></param>
        /// <param name="applySystemOffsetPower"></param>
        /// <param name="laserPulseWidth"></param>
        /// <returns></returns>
        internal bool SpotParamSet(int laserPower, int laserPulse, int seconds, bool applySystemOffsetPower, int laserPulseWidth)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // The device expects the five values in this fixed order: offset flag, power,
                // pulse, seconds, pulse width.
                var data = new uint[5];
                // The bool goes to the device as 1 or 0.
                data[0] = applySystemOffsetPower ? (uint)1 : (uint)0;
                // Casting to uint keeps the bit pattern, so a negative argument arrives as a large
                // value; for example -1 becomes 4294967295.
                data[1] = (uint)laserPower;
                data[2] = (uint)laserPulse;
                data[3] = (uint)seconds;
                data[4] = (uint)laserPulseWidth;

                // The second argument is fixed at true here and in SpotParamGet.
                Response rsp = _commands.SpotParamSet(data, true);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// 照射試験を開始する。
        /// </summary>
        /// <returns></returns>
        internal bool SpotStart()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Usually preceded by SpotParamSet, which sends the parameters the run uses; this
                // method itself sends no parameters.
                Response rsp = _commands.SpotStart();
                result = rsp == Response.STS_SELF;
            });
            return result;
        }

        /// <summary>
        /// 照射試験を終了する。
        /// </summary>
        /// <returns></returns>
        internal bool SpotStop()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Success only means the device accepted the stop.
                Response rsp = _commands.SpotStop();
                result = rsp == Response.STS_SELF;
            });
            return result;
        }

        /// <summary>
        /// 照射試験のパラメタ (出力、周波数、秒 *) をLMから取得する。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal bool SpotParamGet(uint[] data)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // The caller supplies the array and the device fills it; its required length is
                // set by SpotParamGet, and SpotParamSet sends five values.
                Response rsp = _commands.SpotParamGet(data, true);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// 加工停止
        /// </summary>
        /// <returns></returns>
        internal bool StopMarking()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Sends KadoStop; the result is true only for an STS_SELF answer.
                Response rsp = _commands.KadoStop();
                result = rsp == Response.STS_SELF;
            });
            return result;
        }

        /// <summary>
        /// KADO_START
        /// 加工開始
        /// </summary>
        /// <returns></returns>
        internal bool StartMarking()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Sends KadoStart with no file or parameter check; the file to run is whatever the
                // device currently has selected.
                Response rsp = _commands.KadoStart();
                result = rsp == Response.STS_SELF;
            });
            return result;
        }

        /// <summary>
        /// KADO_TRIG
        /// 外部入力RUN信号トリガ
        /// </summary>
        /// <returns></returns>
        internal bool InputRunTrig()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Sends KadoTrig, the software counterpart of the external RUN input named in the
                // summary.
                Response rsp = _commands.KadoTrig();
                result = rsp == Response.STS_SELF;
            });
            return result;
        }
        #endregion

        #region 操作系

        /// <summary>
        /// リモート操作を有効無効にする。
        /// </summary>
        /// <param name="pressed">0:無効 1:有効</param>
        /// <returns></returns>
        internal bool RemoteLm(int pressed)
        {
            bool result = false;
            CommandExecuter.Execute(() => {
                // The value is sent as given, with no check that it is 0 or 1.
                Response rsp = _commands.CtrlRemote(pressed);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// リモート抑制を有効無効にする
        /// </summary>
        /// <param name="pressed">0:無効 1:有効</param>
        /// <returns></returns>
        internal bool RemoteSurpless(uint pressed)
        {
            bool result = false;
            CommandExecuter.Execute(() => {
                // Like RemoteLm, but through MtrxRemoteSup and with a uint value.
                Response rsp = _commands.MtrxRemoteSup(pressed);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// ファイルを指定してガイド光を開始する
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="flyMode"></param>
        /// <param name="flyDirection"></param>
        /// <param name="flyDelay"></param>
        /// <param name="counterValues"></param>
        /// <param name="displacement"></param>
        /// <returns></returns>
        internal bool GuideView(GuideViewCommandParameter parameter, FlyingModeOptions flyMode, FlyingDirectionOptions flyDirection, int flyDelay, int[] counterValues, int displacement)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // GuideViewMode is cast directly to int, while the flying options go through
                // Convert.ToInt32; both yield the enum's numeric value.
                int tempMode = (int)parameter.GuideViewMode;
                int tempFMode = Convert.ToInt32(flyMode);
                int tempFDirection = Convert.ToInt32(flyDirection);

                // Scan speed and Z_henni come from the parameter object, and the flying settings
                // from the separate arguments; the eighth argument is fixed at 1, as in TestStart.
                Response rsp = _commands.GuideStartOverride(tempMode, parameter.GuideScanSpeed, parameter.Z_henni, tempFMode, tempFDirection, flyDelay, counterValues, 1, displacement);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// ポインタマスクでガイド光を開始する
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        internal bool GuideViewForPointIrradiation(GuideViewCommandParameter parameter)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                int tempMode = (int)parameter.GuideViewMode;
                // Uses only the mode, speed and Z_henni of the parameter object; no flying
                // settings are sent on this path.
                Response rsp = _commands.GuideStartPointerMask(tempMode, parameter.GuideScanSpeed, parameter.Z_henni);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// ガイド光を停止する
        /// </summary>
        /// <returns></returns>
        internal bool StopGuideView()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // One stop command ends the guide light whether it was started by GuideView or by
                // GuideViewForPointIrradiation.
                Response rsp = _commands.GuideStop();
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// エンジニア権限でガイド光の繰り返し動作の有効・無効を設定する
        /// </summary>
        /// <param name="enable">1:繰り返し動作をする 0:繰り返し動作をしない</param>
        /// <returns></returns>
        internal bool SetGuideConfigRunForever(int enable)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Sent as a Sudo command; the flag is passed through without range checking.
                Response rsp = _commands.SudoSetGuideRunForever(enable);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// ガイド光情報を取得する
        /// </summary>
        /// <param name="scanSpeed"></param>
        /// <param name="z_henni"></param>
        /// <returns></returns>
        internal bool GetGuideScanSpeed(out int scanSpeed, out int z_henni)
        {
            // Outputs start at 0 so that they are defined even when the command fails.
            scanSpeed = 0;
            z_henni = 0;
            bool result = false;
            // Temporaries exist because out parameters cannot be captured by the lambda; their
            // initial values are overwritten by GuideInfo.
            int tempSpeed = scanSpeed;
            int tempHeight = z_henni;
            CommandExecuter.Execute(() =>
            {
                Response rsp = _commands.GuideInfo(out tempSpeed, out tempHeight);
                result = (rsp == Response.STS_SELF);
            });
            // Outputs are copied only on success, so a failed query leaves them at 0 rather than
            // at whatever GuideInfo wrote.
            if (result)
            {
                scanSpeed = tempSpeed;
                z_henni = tempHeight;
            }
            return result;
        }

        /// <summary>
        /// ポインタ照射開始
        /// </summary>
        /// <returns></returns>
        internal bool GuidePointer()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // GuidePointer takes 1 to start and 0 to stop; StopGuidePointer sends the same
                // command with 0.
                Response rsp = _commands.GuidePointer(1);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// ポインタ照射停止
        /// </summary>
        /// <returns></returns>
        internal bool StopGuidePointer()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Same command as GuidePointer with 0, so pointer on and off share one device
                // command.
                Response rsp = _commands.GuidePointer(0);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// 強制停止開始
        /// </summary>
        /// <returns></returns>
        internal bool EmergencyStop()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // CtrlAbort with 1 starts the forced stop; EmergencyReset sends the same command
                // with 0 to release it.
                Response rsp = _commands.CtrlAbort(1);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// 強制停止リセット
        /// </summary>
        /// <returns></returns>
        internal bool EmergencyReset()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Releases the forced-stop state set by EmergencyStop.
                Response rsp = _commands.CtrlAbort(0);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// アラームリセット
        /// </summary>
        /// <returns></returns>
        internal bool AlarmReset()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Always sends 1; this class has no call that sends another value to
                // CtrlAlarmReset.
                Response rsp = _commands.CtrlAlarmReset(1);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// 励起制御を行う。
        /// </summary>
        /// <param name="isPump">有効無効</param>
        /// <returns>成功したか</returns>
        internal bool LaserPump(bool isPump)
        {
            bool result = false;
            CommandExecuter.Execute(() => {
                // The bool is mapped to 1 or 0 for CtrlReiki.
                int setVal = isPump ? 1 : 0;
                Response rsp = _commands.CtrlReiki(setVal);
                result = rsp == Response.STS_SELF;
            });
            return result;
        }

        /// <summary>
        /// IO出力の個別制御機能を有効にする
        /// </summary>
        /// <returns></returns>
        internal bool BeginOutputSimulate()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Must precede ApplyOutputSimulateValues; EndOutputSimulate ends the mode again.
                Response rsp = _commands.CheckSimulStart();
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// IO出力の個別制御機能を終了する
        /// </summary>
        /// <returns></returns>
        internal bool EndOutputSimulate()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Ends the mode opened by BeginOutputSimulate.
                Response rsp = _commands.CheckSimulStop();
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }


        /// <summary>
        /// INFO_OUTPUT_SIMULATE
        /// 出力端子と、他の機器用の端子の制御値を送信する。
        /// </summary>
        /// <param name="info">出力端子と他の機器用の端子の値</param>
        /// <returns></returns>
        public bool ApplyOutputSimulateValues(OutputSimulateInfo info)
        {
            bool result = false;
            CommandExecuter.Execute(() => {
                // The two fields of info are sent as they are; info must not be null, since its
                // fields are read inside the lambda.
                Response rsp = _commands.CheckSimulOutput(info.term_out, info.io_out);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }
        #endregion


        #region ちょっと読み替えが必要なメソッドたち

        /// <summary>
        /// MTRX_INFO
        /// 最後にモニタできた異常項目の詳細情報を取得する。
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="dcnt"></param>
        /// <param name="data"></param>
        /// <returns>成功したかどうか</returns>
        internal bool GetMtrxInfo(out uint mode, out uint dcnt, out uint[] data)
        {
            // 20-element buffer that MtrxInfo fills; its length is what the device writes for this
            // command.
            uint[] tempData = new uint[20];
            uint tempMode = 0;
            uint tempDcnt = 0;
            CommandExecuter.Execute(() =>
            {
                Response rsp = _commands.MtrxInfo(out tempMode, out tempDcnt, tempData);
                // On failure all three values are cleared and the buffer is dropped, so the return
                // value can be derived from the array alone.
                if (Response.STS_SELF != rsp)
                {
                    tempMode = 0;
                    tempDcnt = 0;
                    tempData = null;
                }
            });
            mode = tempMode;
            dcnt = tempDcnt;
            data = tempData;
            // Success is tied to data being non-null; on failure mode and dcnt are 0 and data is
            // null.
            return (data != null);
        }

        /// <summary>
        /// エラーログの情報を取得する。(LM側の実装は後方互換性のため)
        /// </summary>
        /// <param name="entries"></param>
        /// <returns></returns>
        internal bool GetLegacyErrorLog(out IEnumerable<ErrorLogEntry> entries)
        {
            bool result = false;
            // Records are keyed by the index the device reports, not by arrival order, so Values
            // comes back sorted by that index.
            var indexedEntries = new SortedList<int, ErrorLogEntry>();
            CommandExecuter.Execute(() =>
            {
                // LogErrorSnap reports how many records exist; the loop below asks for at most
                // that many.
                var rsp = _commands.LogErrorSnap(out int total);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                // Each LogErrorPage call returns the next record along with its own index; the
                // loop counter is used only to limit the number of requests.
                for (int i = 0; i < total; i++)
                {
                    rsp = _commands.LogErrorPage(out int index, out ErrorLogEntry pack);
                    if (Response.STS_SELF == rsp)
                    {
                        // SortedList.Add throws ArgumentException if the device reports the same
                        // index twice.
                        indexedEntries.Add(index, pack);
                    }
                    else if (Response.ERR_FAULT == rsp)
                    {
                        // ERR_FAULT ends the loop early but still counts as success, so fewer than
                        // total records may be returned.
                        break;
                    }
                    else
                    {
                        // Any other response leaves result false, and the records collected so far
                        // are discarded.
                        return;
                    }
                }
                result = true;
            });
            // On failure the caller gets an empty list, never null.
            entries = result ? indexedEntries.Values.ToList() : new List<ErrorLogEntry>();
            return result;
        }

        /// <summary>
        /// エラーログの情報を取得する。
        /// </summary>
        /// <param name="blobs"></param>
        /// <returns></returns>
        internal bool GetErrorLog(out IEnumerable<uint[]> blobs)
        {
            bool result = false;
            var indexedBlobs = new SortedList<int, uint[]>();
            CommandExecuter.Execute(() =>
            {
                var rsp = _commands.LogErrorSnap(out int total);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                for (int i = 0; i < total; i++)
                {
                    // A new 20-element buffer for each record, so every list entry owns its own
                    // array instead of sharing one buffer.
                    var blob = new uint[20];
                    // Same snapshot-then-read pattern as GetLegacyErrorLog, but each record comes
                    // back as raw uint values rather than an ErrorLogEntry.
                    rsp = _commands.LogErrorBlob(out int index, blob);
                    if (Response.STS_SELF == rsp)
                    {
                        indexedBlobs.Add(index, blob);
                    }
                    else if (Response.ERR_FAULT == rsp)
                    {
                        break;
                    }
                    else
                    {
                        return;
                    }
                }
                result = true;
            });
            // The arrays are returned in ascending device index; on failure the list is empty.
            blobs = result ? indexedBlobs.Values.ToList() : new List<uint[]>();
            return result;
        }
        /// <summary>
        /// 通信ログを取得する。
        /// </summary>
        /// <param name="pages"></param>
        /// <returns></returns>
        internal bool GetCommunicationLog(out IDictionary<int, uint[]> pages)
        {
            bool result = false;
            var indexedPages = new SortedList<int, uint[]>();
            CommandExecuter.Execute(() =>
            {
                var rsp = _commands.LogTermSnap(out int total);
                // ERR_COMMAND from the snapshot is accepted as well as STS_SELF, so the loop runs
                // with whatever total the command returned.
                if (Response.STS_SELF != rsp && Response.ERR_COMMAND != rsp)
                {
                    return;
                }
                for (int i = 0; i < total; i++)
                {
                    // LogTermPage supplies its own page array, so no buffer is allocated here.
                    rsp = _commands.LogTermPage(out int index, out uint[] page);
                    if (Response.STS_SELF == rsp)
                    {
                        indexedPages.Add(index, page);
                    }
                    else if (Response.ERR_FAULT == rsp)
                    {
                        break;
                    }
                    else
                    {
                        return;
                    }
                }
                result = true;
            });
            // Returns a new Dictionary copy keyed by device index, so callers can look pages up by
            // index; on failure it is empty.
            pages = result ? new Dictionary<int, uint[]>(indexedPages) : new Dictionary<int, uint[]>();
            return result;
        }

        /// <summary>
        /// エラーログをクリアする。
        /// </summary>
        /// <returns></returns>
        internal bool ClearErrorLog()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Clears the log read by GetLegacyErrorLog and GetErrorLog.
                Response rsp = _commands.LogErrorClear();
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// 通信ログをクリアする。
        /// </summary>
        /// <returns></returns>
        internal bool ClearCommunicationLog()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Clears the log read by GetCommunicationLog.
                Response rsp = _commands.LogTermClear();
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// 保守情報履歴をクリアする
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        internal bool ClearMaintenanceLog(MetricTypeEx type)
        {
            // ToMetricTypes expands the flag-style type into the individual metric types, each of
            // which is reset on its own below.
            var types = type.ToMetricTypes();
            // Nothing to reset counts as success and sends no command.
            if(null == types || types.Length == 0)
            {
                return true;
            }
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Resets run in order and stop at the first rejection; resets already accepted are
                // not rolled back, so a false result can follow a partial clear.
                foreach (var item in types)
                {
                    var rsp = _commands.MtrxReset(item);
                    if(Response.STS_SELF != rsp)
                    {
                        return;
                    }
                }
                result = true;
            });
            return result;
        }
        /// <summary>
        /// 保守完了しているフラグを0にする
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        internal bool CompleteMaintenance(MetricTypeEx type)
        {
            // Same expansion and empty-input rule as ClearMaintenanceLog.
            var types = type.ToMetricTypes();
            if (null == types || types.Length == 0)
            {
                return true;
            }
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                foreach (var item in types)
                {
                    // Sends MtrxResetMaintenance once per expanded type, with the same
                    // stop-at-first-failure rule and no rollback.
                    var rsp = _commands.MtrxResetMaintenance(item);
                    if (Response.STS_SELF != rsp)
                    {
                        return;
                    }
                }
                result = true;
            });
            return result;
        }

        /// <summary>
        /// レーザー異常ログを取得する。
        /// </summary>
        /// <remarks>
        /// 例外が発生しなかった場合は、nullが帰ってくることはない
        /// </remarks>
        /// <param name="blobs">ログ</param>
        /// <returns></returns>
        internal bool GetLaserErrorLog(out IEnumerable<uint[]> blobs)
        {
            bool result = false;
            var indexedBlobs = new SortedList<int, uint[]>();
            CommandExecuter.Execute(() =>
            {
                var rsp = _commands.LerLogSnap(out int total);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                for (int i = 0; i < total; i++)
                {
                    // Laser error records are 12 uint values each; a new buffer is used per
                    // record.
                    var blob = new uint[12];
                    rsp = _commands.LerLogBlob(out int index, blob);
                    if (Response.STS_SELF == rsp)
                    {
                        indexedBlobs.Add(index, blob);
                    }
                    else if (Response.ERR_FAULT == rsp)
                    {
                        break;
                    }
                    else
                    {
                        return;
                    }
                }
                result = true;
            });
            // A list is always returned, so callers do not need to check for null, as the remarks
            // state.
            blobs = result ? indexedBlobs.Values.ToList() : new List<uint[]>();
            return result;
        }

        /// <summary>
        /// レーザーパワーログのレコード数を取得する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        internal bool GetLaserPowerCheckLogCount(LaserPowerCheckLogType type, out int totalCount)
        {
            bool result = false;
            var tmpTotal = 0;
            CommandExecuter.Execute(() =>
            {
                // Only the count is queried here; GetLaserPowerCheckLog reads the records.
                var rsp = GetLaserPowerCheckLogCountCore(type, out tmpTotal);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                result = true;
            });
            // The count is reported only on success; otherwise totalCount is 0.
            totalCount = result ? tmpTotal : 0;
            return result;
        }

        /// <summary>
        /// LM本体からレーザーパワーログのレコード数を取得するコア部分
        /// </summary>
        /// <param name="type"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        private Response GetLaserPowerCheckLogCountCore(LaserPowerCheckLogType type, out int totalCount)
        {
            // Chooses the Snap command for the log type; both GetLaserPowerCheckLogCount and the
            // paging code depend on this mapping.
            switch (type)
            {
                case LaserPowerCheckLogType.MeasureLog:
                    return _commands.PmeaLogSnap(out totalCount);
                case LaserPowerCheckLogType.CorrectionLog:
                    return _commands.PcorLogSnap(out totalCount);
                // An unknown type returns ERR_COMMAND without contacting the device, which callers
                // treat as failure.
                default:
                    totalCount = 0;
                    return Response.ERR_COMMAND;
            }
        }

        /// <summary>
        /// レーザーパワーログを取得する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startIndex"></param>
        /// <param name="reqCount"></param>
        /// <param name="pages"></param>
        /// <returns></returns>
        internal bool GetLaserPowerCheckLog(LaserPowerCheckLogType type, int startIndex, int reqCount, out IDictionary<int, byte[]> pages)
        {
            bool result = false;
            var indexedPages = new SortedList<int, byte[]>();
            CommandExecuter.Execute(() =>
            {
                // Each record is 64 bytes, and each request asks for MaxPowerCheckLogPage records,
                // so one buffer is 64 × 50 = 3200 bytes.
                var packetSize = 64;
                var comitSize = MaxPowerCheckLogPage;
                // One request more than whole pages need. Example: reqCount 120 gives 120 / 50 + 1
                // = 3 requests, and reqCount 30 gives 1.
                var commitNumber = reqCount / comitSize + 1;
                for (int commitCount = 0; commitCount < commitNumber; commitCount++)
                {
                    // Each request starts after the records already stored. Example: startIndex
                    // 10, with 50 records stored, asks from index 60.
                    var headIndex = startIndex + indexedPages.Count;
                    var masterBuff = new byte[packetSize * comitSize];
                    // totalRecord is how many records the device actually placed in masterBuff,
                    // which may be fewer than 50.
                    var rsp = GetLaserPowerCheckLogCore(type, headIndex, masterBuff, out int totalRecord);
                    // Both STS_SELF and ERR_FAULT still have their records copied; any other
                    // response ends with false and no pages.
                    if (Response.STS_SELF != rsp && Response.ERR_FAULT != rsp)
                    {
                        return;
                    }
                    //最初の総数とかぶっているかもしれないので、キーの指定方法を工夫した
                    for (int recordCount = 0; recordCount < totalRecord; recordCount++)
                    {
                        // Key trace with startIndex 0: the first request stores keys 0–49. The
                        // second adds commitCount 1, so its first record gets 50 + 1 = 51 and its
                        // last 100. The third starts at 102.
                        var index = startIndex + indexedPages.Count + commitCount;
                        var record = new byte[packetSize];
                        // Copies the record at position recordCount out of the batch buffer into
                        // its own 64-byte array.
                        Buffer.BlockCopy(masterBuff, recordCount * packetSize, record, 0, packetSize);
                        indexedPages.Add(index, record);

                        // Stops as soon as reqCount records are stored; setting rsp to ERR_FAULT
                        // makes the check below leave the outer loop too.
                        if (reqCount <= indexedPages.Count)
                        {
                            rsp = Response.ERR_FAULT;
                            break;
                        }
                    }
                    // A request that returned no records or ended with ERR_FAULT ends the paging,
                    // even if fewer than reqCount records were collected.
                    if(0 >= totalRecord || Response.ERR_FAULT == rsp)
                    {
                        break;
                    }
                }
                result = true;
            });
            // Take walks the SortedList in key order and keeps at most reqCount entries. With
            // reqCount 0 the first record is still stored, but nothing is returned.
            pages = result ? indexedPages.Take(reqCount).ToDictionary(i => i.Key, i => i.Value) : new Dictionary<int, byte[]>();
            return result;
        }
        
        /// <summary>
        /// LM本体からレーザーパワーログを取得するコア部分
        /// </summary>
        /// <param name="type"></param>
        /// <param name="index"></param>
        /// <param name="buffer"></param>
        /// <param name="resultNum"></param>
        /// <returns></returns>
        private Response GetLaserPowerCheckLogCore(LaserPowerCheckLogType type, int index, byte[] buffer, out int resultNum)
        {
            switch (type)
            {
                case LaserPowerCheckLogType.MeasureLog:
                    // Always asks for MaxPowerCheckLogPage records, so the buffer passed in must
                    // hold at least 50 × 64 bytes.
                    return _commands.PmeaLogPageByte(index, MaxPowerCheckLogPage, buffer, out resultNum);
                case LaserPowerCheckLogType.CorrectionLog:
                    return _commands.PcorLogPageByte(index, MaxPowerCheckLogPage, buffer, out resultNum);
                // An unknown type reports zero records and ERR_COMMAND, which
                // GetLaserPowerCheckLog treats as failure.
                default:
                    resultNum = 0;
                    return Response.ERR_COMMAND;
            }
        }

        /// <summary>
        /// 出力チェック情報をクリアする。
        /// </summary>
        /// <returns></returns>
        internal bool ClearLaserPowerCheckLog()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // The && means PcorLogClear is sent only if PmeaLogClear succeeded; a first
                // failure leaves the correction log untouched.
                result = Response.STS_SELF == _commands.PmeaLogClear() && Response.STS_SELF == _commands.PcorLogClear();
            });
            return result;
        }
        /// <summary>
        /// 監視履歴を取得する
        /// </summary>
        /// <param name="sectors"></param>
        /// <returns></returns>
        internal bool GetMonitoringLog(out IEnumerable<(int size, uint[] pack)> sectors)
        {
            bool result = false;
            var indexedSectors = new SortedList<int, (int size, uint[] pack)>();
            CommandExecuter.Execute(() =>
            {
                var rsp = _commands.FlLogSnap(out int total);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                for (int i = 0; i < total; i++)
                {
                    // Monitoring records are read into 1024-element buffers; the device reports in
                    // size how much of each is filled.
                    var blob = new uint[1024];
                    // The size is kept next to the buffer, because the array length is always 1024
                    // whatever the record holds.
                    rsp = _commands.FlLogBlob(out int index, out int size, blob);
                    if (Response.STS_SELF == rsp)
                    {
                        indexedSectors.Add(index, (size, blob));
                    }
                    else if (Response.ERR_FAULT == rsp)
                    {
                        break;
                    }
                    else
                    {
                        return;
                    }
                }
                result = true;
            });
            // Sectors come back in device index order as (size, pack) pairs; on failure the list
            // is empty.
            sectors = result ? indexedSectors.Values.ToList() : new List<(int size, uint[] pack)>();
            return result;
        }
        /// <summary>
        /// 機器構成の履歴を取得する
        /// </summary>
        /// <param name="blobs"></param>
        /// <returns></returns>
        internal bool GetUnitCombinationLog(out IEnumerable<uint[]> blobs)
        {
            bool result = false;
            var indexedBlobs = new SortedList<int, uint[]>();
            CommandExecuter.Execute(() =>
            {
                var rsp = _commands.CmblogSnap(out int total);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                for (int i = 0; i < total; i++)
                {
                    // Combination records are 75 uint values each; the loop follows the same rules
                    // as the other log readers.
                    var blob = new uint[75];
                    rsp = _commands.CmblogBlob(out int index, blob);
                    if (Response.STS_SELF == rsp)
                    {
                        indexedBlobs.Add(index, blob);
                    }
                    else if (Response.ERR_FAULT == rsp)
                    {
                        break;
                    }
                    else
                    {
                        return;
                    }
                }
                result = true;
            });
            blobs = result ? indexedBlobs.Values.ToList() : new List<uint[]>();
            return result;
        }

        /// <summary>
        /// シャッター関連のログを取得する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="blobs"></param>
        /// <returns></returns>
        internal bool GetShutterLog(ShutterLogType type, out IEnumerable<uint[]> blobs)
        {
            bool result = false;
            var indexedBlobs = new SortedList<int, uint[]>();
            CommandExecuter.Execute(() =>
            {
                // ShutterLogSnap chooses the count command for the type; an unknown type gives
                // ERR_COMMAND and an empty result.
                var rsp = ShutterLogSnap(type, out int total);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                for (int i = 0; i < total; i++)
                {
                    // ShutterLogBlob allocates an array of the right size for the type, so the
                    // buffer length is not fixed here.
                    rsp = ShutterLogBlob(type, out int index, out uint[] blob);
                    if (Response.STS_SELF == rsp)
                    {
                        indexedBlobs.Add(index, blob);
                    }
                    else if (Response.ERR_FAULT == rsp)
                    {
                        break;
                    }
                    else
                    {
                        return;
                    }
                }
                result = true;
            });
            blobs = result ? indexedBlobs.Values.ToList() : new List<uint[]>();
            return result;
        }

        /// <summary>
        /// サイズを取得する LM_SHUT1_LOG_SNAP,  LM_SSUM1_LOG_SNAP, LM_SHUT2_LOG_SNAP, LM_SSUM2_LOG_SNAP
        /// </summary>
        /// <param name="type"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        private Response ShutterLogSnap(ShutterLogType type, out int totalCount)
        {
            // Maps each of the four log types to its own Snap command.
            switch (type)
            {
                case ShutterLogType.ShutterLog1:
                    return _commands.Shut1LogSnap(out totalCount);
                case ShutterLogType.SummarizedShutterLog1:
                    return _commands.Ssum1LogSnap(out totalCount);
                case ShutterLogType.ShutterLog2:
                    return _commands.Shut2LogSnap(out totalCount);
                case ShutterLogType.SummarizedShutterLog2:
                    return _commands.Ssum2LogSnap(out totalCount);
                // Any other value reports zero records and ERR_COMMAND without contacting the
                // device.
                default:
                    totalCount = 0;
                    return Response.ERR_COMMAND;
            }
        }

        /// <summary>
        /// シャッター関連のログを取得するコア部分 LM_SHUT1_LOG_BLOB
        /// </summary>
        /// <param name="type"></param>
        /// <param name="index"></param>
        /// <param name="blob"></param>
        /// <returns></returns>
        private Response ShutterLogBlob(ShutterLogType type, out int index, out uint[] blob)
        {
            // Plain shutter logs use 2-element records and summarized ones use 7, and the array is
            // created before the command fills it.
            switch (type)
            {
                case ShutterLogType.ShutterLog1:
                    blob = new uint[2];
                    return _commands.Shut1LogBlob(out index, blob);
                case ShutterLogType.SummarizedShutterLog1:
                    blob = new uint[7];
                    return _commands.Ssum1LogBlob(out index, blob);
                case ShutterLogType.ShutterLog2:
                    blob = new uint[2];
                    return _commands.Shut2LogBlob(out index, blob);
                case ShutterLogType.SummarizedShutterLog2:
                    blob = new uint[7];
                    return _commands.Ssum2LogBlob(out index, blob);
                // Unknown types return a null blob; GetShutterLog never reaches this, because the
                // snapshot for such a type already fails.
                default:
                    index = 0;
                    blob = null;
                    return Response.ERR_COMMAND;
            }
        }

        /// <summary>
        /// ユーザーid操作履歴を取得する
        /// </summary>
        /// <param name="blobs"></param>
        /// <returns></returns>
        internal bool GetNoticeLog(out IEnumerable<uint[]> blobs)
        {
            bool result = false;
            var indexedBlobs = new SortedList<int, uint[]>();
            CommandExecuter.Execute(() =>
            {
                var rsp = _commands.MentlogSnap(out int total);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                for (int i = 0; i < total; i++)
                {
                    // Records are 4 uint values each, read with the same snapshot-then-read rules
                    // as the other logs.
                    var blob = new uint[4];
                    rsp = _commands.MentlogBlob(out int index, blob);
                    if (Response.STS_SELF == rsp)
                    {
                        indexedBlobs.Add(index, blob);
                    }
                    else if (Response.ERR_FAULT == rsp)
                    {
                        break;
                    }
                    else
                    {
                        return;
                    }
                }
                result = true;
            });
            blobs = result ? indexedBlobs.Values.ToList() : new List<uint[]>();
            return result;
        }
        #endregion


        #region  計測系
        /// <summary>
        /// 加工時間を計測する
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="direction"></param>
        /// <param name="delay"></param>
        /// <param name="counterValues"></param>
        /// <returns></returns>
        internal bool MeasureMarkingTime(FlyingModeOptions mode, FlyingDirectionOptions direction, int delay, int[] counterValues)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                int tempMode = Convert.ToInt32(mode);
                int tempDirection = Convert.ToInt32(direction);
                // Enum values are sent as their numbers; unlike TestStart, no displacement or
                // fixed extra argument is passed.
                Response rsp = _commands.TmeaStartOverride(tempMode, tempDirection, delay, counterValues);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// 加工時間の計測をキャンセルする
        /// </summary>
        /// <returns></returns>
        internal bool CancelMeasureMarkingTime()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Cancels the measurement started by MeasureMarkingTime; success only means the
                // device accepted the cancel.
                Response rsp = _commands.TmeaCancel();
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// 加工データの時間計測結果を取得する
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool GetMeasuredMarkingTime(ref LmCore.MarkerUnitInfo.TRawMarkingTimeMeasurementResult result)
        {
            // Locals collect the TmeaResult outputs, because the ref parameter cannot be assigned
            // inside the lambda.
            int scnt = 0;
            int ccnt = 0;
            int amt_cmin = 0;
            int amt_mode = 0;
            uint amt_ccnt = 0;
            uint amt_obj2vec = 0;
            uint amt_sortvec = 0;
            uint amt_procvec = 0;

            bool exeResult = false;

            CommandExecuter.Execute(() => {
                Response rsp = _commands.TmeaResult(out scnt, out ccnt, out amt_cmin, out amt_ccnt, out amt_mode, out amt_obj2vec, out amt_sortvec, out amt_procvec);
                exeResult = rsp == Response.STS_SELF;
            });
            // result is changed only on success, and then only the fields listed below are
            // written; a failed call leaves the caller's values as they were.
            if (exeResult)
            {
                result.scnt = scnt;
                result.ccnt = ccnt;
                result.amt_mode = amt_mode;
                result.amt_obj2vec = amt_obj2vec;
                result.amt_sortvec = amt_sortvec;
                result.amt_procvec = amt_procvec;
            }
            return exeResult;
        }

        /// <summary>
        /// パワー測定 (PMEA) の照射を開始する
        /// </summary>
        /// <param name="power"></param>
        /// <returns></returns>
        internal bool MeasurePower(int power)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // The power must be set first; if the device rejects it, PmeaStart is never sent.
                Response rsp = _commands.PmeaPowerSet((uint)power);
                if (rsp != Response.STS_SELF)
                {
                    return;
                }
                // Start type 0 here, while CalibratePowerMonitor uses 2 or 3 with the same
                // two-step sequence.
                rsp = _commands.PmeaStart(0);
                if (rsp != Response.STS_SELF)
                {
                    return;
                }
                result = true;
            });
            return result;
        }

        /// <summary>
        /// パワー測定 (PMEA) の照射を停止する
        /// </summary>
        /// <returns></returns>
        internal bool CancelMeasurePower()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Same PmeaStop command that CancelCorrectPower sends.
                Response rsp = _commands.PmeaStop();
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// パワー測定 (PMEA) の結果を取得する
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool GetMeasuredPower(out RawPowerMeasureResult result)
        {
            int valid = 0;
            // The buffer length comes from RawPowerCheckResult.DataLength, and PmeaResult fills
            // it.
            int[] data = new int[RawPowerCheckResult.DataLength];
            int level = 0;

            bool exResult = false;

            CommandExecuter.Execute(() => {
                Response rsp = _commands.PmeaResult(out valid, data);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                // The drop-detection threshold is read as well, so the returned result carries the
                // level it should be compared against.
                rsp = _commands.SudoConfigData(ConfigAddr.pmonx_user_config_pmea_power_thresh, out level);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                exResult = true;
            });
            // result is null unless both reads succeeded.
            result = null;
            if (exResult)
            {
                result = new RawPowerMeasureResult(valid, data, level);
            }
            return exResult;
        }

        /// <summary>
        /// パワー補正率を取得する
        /// </summary>
        /// <param name="ratio"></param>
        /// <returns></returns>
        internal bool GetPowerCorrectionRatio(out int ratio)
        {
            bool result = false;
            int temp = 0;

            CommandExecuter.Execute(() =>
            {
                Response rsp = _commands.PmeaCorGet(out temp);
                result = (rsp == Response.STS_SELF);
            });
            // On failure ratio is 0 rather than a partial value.
            ratio = temp;
            return result;
        }

        /// <summary>
        /// パワー補正率を設定する
        /// </summary>
        /// <param name="ratio"></param>
        /// <returns></returns>
        internal bool SetPowerCorrectionRatio(int ratio)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // The ratio is sent without range checking.
                Response rsp = _commands.PmeaCorSet(ratio);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// 出力が変動していると判断する閾値を設定する
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        internal bool SetPowerDropDetectionLevel(int level)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Writes the same config address that GetPowerDropDetectionLevel and
                // GetMeasuredPower read.
                Response rsp = _commands.SudoConfigData(ConfigAddr.pmonx_user_config_pmea_power_thresh, level);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                result = true;
            });
            return result;
        }

        /// <summary>
        /// 出力が変動していると判断する閾値を取得する
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        internal bool GetPowerDropDetectionLevel(out int level)
        {
            bool result = false;
            int val = 0;
            CommandExecuter.Execute(() =>
            {
                // Reads the threshold config value; the level is copied out even when the read
                // fails.
                Response rsp = _commands.SudoConfigData(ConfigAddr.pmonx_user_config_pmea_power_thresh, out val);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                result = true;
            });
            // On failure level is whatever val holds, which is 0 unless the command wrote to it.
            level = val;
            return result;
        }

        /// <summary>
        /// パワーモニタの校正を行う
        /// </summary>
        /// <param name="forUser"></param>
        /// <returns></returns>
        internal bool CalibratePowerMonitor(bool forUser)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Calibration always measures at Constants.Default.DefaultMeasuringPower, whatever
                // power was set earlier.
                Response rsp = _commands.PmeaPowerSet((uint)Constants.Default.DefaultMeasuringPower);
                if (rsp != Response.STS_SELF)
                {
                    return;
                }
                // forUser chooses start type 2, otherwise 3.
                int type = forUser ? 2 : 3;
                rsp = _commands.PmeaStart(type);
                if (rsp != Response.STS_SELF)
                {
                    return;
                }
                result = true;
            });
            return result;
        }

        /// <summary>
        /// 最終校正日を取得する
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        internal bool GetLastCalibrationDate(out DateTime? dt)
        {
            // The time is stored in two consecutive config words, both read by one array request
            // that starts at the first address.
            ConfigAddr[] addrs = new ConfigAddr[2] {
                ConfigAddr.pmonxx_user_config_last_calibration_time0,
                ConfigAddr.pmonxx_user_config_last_calibration_time1
            };
            var length = addrs.Length;
            uint[] result = new uint[length];
            // Called directly rather than through CommandExecuter.Execute.
            var rsp = _commands.SudoConfigArrayGet(addrs[0], length, result);
            if (Response.STS_SELF != rsp)
            {
                dt = default;
                return false;
            }
            // ElementAtOrDefault returns 0 for a missing element, although the array here always
            // has two.
            uint secD = result.ElementAtOrDefault(0);
            uint secG = result.ElementAtOrDefault(1);
            // The two words are passed to DateTimeHelper, which may return null; the method still
            // returns true in that case.
            dt = DateTimeHelper.SecondsToLocalTimeOrNull(secD, secG);

            return true;
        }
        #endregion
        #region パワー照射系
        /// <summary>
        /// 加工点パワーの上限と下限を取得する。
        /// </summary>
        /// <param name="upper"></param>
        /// <param name="lower"></param>
        /// <returns></returns>
        internal bool GetProcessingPointPowerRange(out int upper, out int lower)
        {
            bool result = false;
            var baseWatt = 0;
            var offSet = 0;
            CommandExecuter.Execute(() =>
            {
                // The base wattage is read first; if that fails, the error margin is not
                // requested.
                Response rsp = _commands.SudoConfigData(ConfigAddr.pmonx_config_power_watt, out baseWatt);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                // The second value is the ± margin applied around the base.
                rsp = _commands.SudoConfigData(ConfigAddr.pmonxx_config_power_watt_err, out offSet);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                result = true;
            });
            // Computed even on failure, from whatever was read. Example: base 20 and margin 2 give
            // upper 22 and lower 18.
            upper = baseWatt + offSet;
            lower = baseWatt - offSet;
            return result;
        }

        /// <summary>
        /// ポイント照射を行う
        /// </summary>
        /// <param name="ratio"></param>
        /// <returns></returns>
        internal bool DoPointIrradation(int ratio)
        {
            bool result = false;
            CommandExecuter.Execute(() => {
                // The first argument is fixed at 1; the ratio is passed through unchanged.
                Response rsp = _commands.PowerWattAdjust(1, ratio);
                result = rsp == Response.STS_SELF;
            });
            return result;
        }

        /// <summary>
        /// PMEA パワー補正を手動で開始する
        /// </summary>
        /// <param name="ratio"></param>
        /// <returns></returns>
        internal bool StartPowerCorrection(int ratio)
        {
            bool result = false;
            CommandExecuter.Execute(() => {
                // Manual correction takes the ratio from the caller; StartAutoPowerCorrection
                // sends no value.
                Response rsp = _commands.PmeaStartManualHosei(ratio);
                result = rsp == Response.STS_SELF;
            });
            return result;
        }

        /// <summary>
        /// PMEA パワー補正を自動で開始する
        /// </summary>
        /// <returns></returns>
        internal bool StartAutoPowerCorrection()
        {
            bool result = false;
            CommandExecuter.Execute(() => {
                // No argument is sent; the device chooses the correction itself.
                Response rsp = _commands.PmeaStartAutoHosei();
                result = rsp == Response.STS_SELF;
            });
            return result;
        }

        /// <summary>
        /// パワー補正を中断する
        /// </summary>
        /// <returns></returns>
        internal bool CancelCorrectPower()
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // Stops a correction with PmeaStop, the same command CancelMeasurePower sends.
                Response rsp = _commands.PmeaStop();
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// 補正値を取得する
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool GetCorrectingPower(out RawPowerCorrectionResult result)
        {
            int ratio = 0;
            long sec = 0;

            bool exResult = false;

            CommandExecuter.Execute(() =>
            {
                // Reads the stored correction ratio first; the timestamp is fetched only if this
                // read succeeds.
                Response rsp = _commands.SudoConfigData(ConfigAddr.pmonx_user_config_power_hosei, out ratio);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                // GetCorrectDate sends its command directly, but here it runs inside this Execute
                // lambda.
                if (!GetCorrectDate(out sec))
                {
                    return;
                }
                exResult = true;
            });
            result = null;
            if (exResult)
            {
                // Builds a result with a fixed valid code of 2 and only index 3 filled with the
                // ratio; every other slot stays 0.
                var data = new int[RawPowerCheckResult.DataLength];
                data[3] = ratio;
                result = new RawPowerCorrectionResult(2, data, sec);
            }
            return exResult;
        }

        /// <summary>
        /// パワーチェック結果を取得する
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool GetCorrectedPower(out RawPowerCorrectionResult result)
        {
            int valid = 0;
            int[] data = new int[RawPowerCheckResult.DataLength];
            long sec = 0;
            bool exResult = false;

            CommandExecuter.Execute(() =>
            {
                // Unlike GetCorrectingPower, valid and the data array come from the last
                // PmeaResult rather than being built here.
                Response rsp = _commands.PmeaResult(out valid, data);
                if (Response.STS_SELF != rsp)
                {
                    return;
                }
                if (!GetCorrectDate(out sec))
                {
                    return;
                }
                exResult = true;
            });
            result = null;
            if (exResult)
            {
                // Both values and the correction timestamp go into the result; result stays null
                // on failure.
                result = new RawPowerCorrectionResult(valid, data, sec);
            }
            return exResult;
        }

        /// <summary>
        /// 補正が計算された日付を取得する
        /// </summary>
        /// <param name="sec"></param>
        /// <returns></returns>
        private bool GetCorrectDate(out long sec)
        {
            var length = 2;
            uint[] data = new uint[length];
            // Reads two consecutive config words starting at pmonx_user_config_last_hosei_time0.
            var rsp = _commands.SudoConfigArrayGet(ConfigAddr.pmonx_user_config_last_hosei_time0, length, data);
            if (Response.STS_SELF != rsp)
            {
                sec = 0;
                return false;
            }
            long secLo = data.ElementAtOrDefault(0);
            long secHi = data.ElementAtOrDefault(1);
            // The first word is the low 32 bits and the second the high 32 bits. Example: secLo 5
            // and secHi 1 give 5 | (1 << 32) = 4294967301.
            sec = secLo | (secHi << 32);
            return true;
        }
        #endregion

        #region エネルギー測定系

        /// <summary>
        /// テストマーキングをし終わった後の結果(テスト種別、エラーコード、エネルギー、変位オフセットなど)を取得する
        /// </summary>
        /// <param name="energyResult"></param>
        /// <returns></returns>
        internal bool GetTestMarkingResult(out RawMarkingEnergyResult energyResult)
        {
            bool result = false;
            // Null unless the command succeeds, so callers must check the return value before
            // using it.
            energyResult = null;

            uint valid = 0;
            uint energy_valid = 0;
            uint energy_value = 0;
            int scnt = 0;
            int ccnt = 0;
            uint energy_ad_hi = 0;
            uint energy_ad_lo = 0;
            int heni_offset = 0;
            CommandExecuter.Execute(() => {
                // One TestResult call returns all eight values at once.
                Response rsp = _commands.TestResult(out valid, out energy_valid, out energy_value, out scnt, out ccnt, out energy_ad_hi, out energy_ad_lo, out heni_offset);
                result = (rsp == Response.STS_SELF);
            });
            if (result)
            {
                // Every value returned by TestResult is copied into the result object unchanged.
                energyResult = new RawMarkingEnergyResult()
                {
                    valid = valid,
                    energy_valid = energy_valid,
                    energy_value = energy_value,
                    scnt = scnt,
                    ccnt = ccnt,
                    energy_ad_hi = energy_ad_hi,
                    energy_ad_lo = energy_ad_lo,
                    heni_offset = heni_offset
                };
            }
            return result;

        }
        #endregion

        #region pmgm用

        /// <summary>
        /// 並列数を指定する
        /// </summary>
        internal bool RootParallel(int parallelNum)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // The int is cast to uint, so a negative count arrives as a large value.
                Response rsp = _commands.RootParallel((uint)parallelNum);
                result = (Response.STS_SELF == rsp);
            });
            return result;
        }

        /// <summary>
        /// 出力監視の有効無効
        /// </summary>
        internal bool SetPowerMonitorCheckEnabled(bool enable)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // The bool is written as 1 or 0 to the pmon_config_enable config address.
                Response rsp = _commands.SudoConfigData(VeltaLor.ConfigAddr.pmon_config_enable, enable? 1: 0);
                result = (Response.STS_SELF == rsp);
            });
            return result;
        }

        /// <summary>
        /// ライン速度の監視をリセットする
        /// </summary>
        /// <returns></returns>
        internal bool ResetLineSpeedMonitoring()
        {
            bool result = false;
            CommandExecuter.Execute(() => {
                // Sends MtrxAutoReset with no arguments; only STS_SELF counts as success.
                var rsp = _commands.MtrxAutoReset();
                result = rsp == Response.STS_SELF;
            });
            return result;
        }
        #endregion

        #region low or not directly access
        /// <summary>
        /// 照明を消灯する
        /// </summary>
        internal void TurnOffLight ()
        {
            CommandExecuter.Execute(() => {
                // The response is not checked, and the method returns nothing, so a failure cannot
                // be seen by the caller.
                var rsp = _commands.ExecLight(0);
            });
        }

        /// <summary>
        /// 照明を点灯する
        /// </summary>
        internal void TurnOnLight ()
        {
            CommandExecuter.Execute(() => {
                // Same as TurnOffLight with 1; the response is discarded.
                var rsp = _commands.ExecLight(1);
            });
        }

        /// <summary>
        /// 焦点位置を取得する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="displacement">焦点位置[μm]</param>
        /// <param name="success">成功したかどうか</param>
        /// <returns></returns>
        internal bool GetDisplacement(AutoFocusType type, out int displacement, out bool success)
        {
            // Types not listed below keep mode 0.
            int mode = 0;
            switch (type)
            {
                case AutoFocusType.ToolFocus:
                    // 事前に登録されたワーク距離(距離設定)からの変動量を利用する (mode1)
                    mode = 1;
                    break;
                case AutoFocusType.FocusAdjusting:
                    // 公称値からの変動量を利用する (mode0)
                    mode = 0;
                    break;
            }
            // The raw AD value is discarded on this path; only the displacement and the validity
            // flag are returned.
            return GetDisplacement(mode, out _, out displacement, out success);
        }

        /// <summary>
        /// 校正されていない測定データを取得する
        /// </summary>
        /// <param name="adValue">ADデータ値</param>
        /// <param name="displacement">焦点位置[μm]</param>
        /// <param name="success">AD値が正常な値であるかどうか</param>
        /// <returns></returns>
        internal bool GetNoCalibratedDisplacement(out uint adValue, out int displacement, out bool success)
        {
            // Mode 2 asks for the uncalibrated reading, and the AD value is returned to the
            // caller.
            int mode = 2;
            return GetDisplacement(mode, out adValue, out displacement, out success);
        }

        /// <summary>
        /// オートフォーカス用に校正を行う
        /// </summary>
        /// <param name="workDistance"></param>
        /// <returns></returns>
        internal bool CaribrateAutoFocus(int workDistance)
        {
            bool result = false;
            CommandExecuter.Execute(() =>
            {
                // The work distance is written to the calibration config address; the return value
                // only shows that the write was accepted.
                Response rsp = _commands.SudoConfigData(ConfigAddr.internal_autofocus_calibration, workDistance);
                result = (rsp == Response.STS_SELF);
            });
            return result;
        }

        /// <summary>
        /// 焦点位置(ワーク位置)の変位を測定する。
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="adValue">ADデータ値</param>
        /// <param name="displacement">変位量</param>
        /// <param name="success">エラーの有無</param>
        /// <returns></returns>
        private bool GetDisplacement(int mode, out uint adValue, out int displacement, out bool success)
        {
            bool result = false;
            uint ad = 0;
            int offset_z = 0;
            int invalid = 0;
            CommandExecuter.Execute(() =>
            {
                // One command returns the AD value, the Z offset and an invalid flag for the given
                // mode.
                Response rsp = _commands.ExecHeniSens(mode, out ad, out offset_z, out invalid);
                result = (rsp == Response.STS_SELF);
            });
            // Outputs are assigned even when the command fails, and then hold their initial zeros,
            // so callers should check the return value first.
            displacement = offset_z;
            adValue = ad;
            // success means the device reported no error (invalid equals 0); it is separate from
            // whether the command itself was accepted.
            success = (invalid == 0);
            return result;
        }
        #endregion
    }
}
