/*
 * Implements the file operations by issuing INaviCommands calls, each wrapped in
 * CommandExecuter.Execute and reported as a bool, a null or a result code. A lazily built
 * FileTable mirrors which file numbers are in use: reads check it, and successful writes and
 * deletes update it. Reading, writing and deleting each follow an open, chunk loop, close sequence
 * on the device. A failed write or delete ends with LmfsFix(0) in place of the close call. Reads
 * are serialized by one lock and writes and deletes by another, so a read and a write can run at
 * the same time.
 */
using System;
using System.IO;
using VeltaLor;
using LmCore.Exceptions;
using LmCore.Utility;

namespace LmCore.Session
{
    internal class FileOperatorImpl : FileOperator
    {
        readonly INaviCommands _commands;
        /// <summary>
        /// Serializes RetrieveFile calls on this instance.
        /// </summary>
        private readonly object readFileSection = new object();
        /// <summary>
        /// Shared by SendFile and DeleteFile. SendFile calls DeleteFile while holding it, which
        /// works because lock is re-entrant on the same thread.
        /// </summary>
        private readonly object writeFileSection = new object();

        public FileOperatorImpl(INaviCommands commands)
        {
            _commands = commands;
        }

        /// <summary>
        /// Null until first use, and again after RefreshTable.
        /// </summary>
        private FileTable table_ = null;
        protected override FileTable Table
        {
            get
            {
                // The table is assigned only after a successful Synchronize, so a failure throws
                // E1100 and the next access tries again.
                if (table_ == null)
                {
                    FileTable table = new FileTable(_commands);
                    if (!table.Synchronize())
                    {
                        // Log:ファイル管理テーブルの更新に失敗しました
                        throw new LaserMarkerException("E1100", LaserMarkerException.ErrorType.Error);
                    }
                    table_ = table;
                }
                return table_;
            }
        }

        /// <summary>
        /// Drops the cached table; the next Table access rebuilds it from the device.
        /// </summary>
        internal override void RefreshTable()
        {
            table_ = null;
        }
        
        internal override LmFileInfo GetFileInfo(int fileno)
        {
            // Stays null when the device reports anything other than Success.
            LmFileInfo fileInfo = null;

            CommandExecuter.Execute(() =>
            {
                byte[] infoData = new byte[FILEINFO_DATA_SIZE];
                Response response;
                UInt32 fileSize;
                response = this._commands.LmfsInfo((uint)fileno, out fileSize, infoData);
                if ((int)response == (int)Response.Success)
                {
                    fileInfo = UnpackFileInfo(fileno, fileSize, infoData);
                }
                return;
            });

            return fileInfo;
        }

        internal override LmFileInfo RetrieveFileInfo(int fileNo, Stream stream)
        {
            LmFileInfo fileInfo = null;

            CommandExecuter.Execute(() =>
            {
                byte[] infoData = new byte[FILEINFO_DATA_SIZE];
                Response response;
                UInt32 fileSize;

                response = this._commands.LmfsInfo((uint)fileNo, out fileSize, infoData);
                if ((int)response == (int)Response.Success)
                {
                    // The raw 496-byte record is written to the stream before it is decoded, so
                    // the caller gets the record exactly as the device returned it.
                    stream.Write(infoData, 0, infoData.Length);
                    fileInfo = UnpackFileInfo(fileNo, fileSize, infoData);
                }
                return;
            });

            return fileInfo;
        }

        internal override byte[] GetFileInfoData(int fileno)
        {
            // Returns the raw record rather than an LmFileInfo, or null on failure. The size
            // output is not used.
            byte[] infoData = null;

            CommandExecuter.Execute(() =>
            {
                byte[] infoDataTemp = new byte[FILEINFO_DATA_SIZE];
                uint size = 0;
                Response response = this._commands.LmfsInfo((uint)fileno, out size, infoDataTemp);
                if ((int)response == (int)Response.Success)
                {
                    infoData = infoDataTemp;
                }
                return;
            });

            return infoData;
        }

        internal override bool SetFileInfo(int fileno, LmFileInfo fileInfo)
        {
            bool result = false;

            CommandExecuter.Execute(() =>
            {
                // PackFileInfo throws here for a name over 256 encoded bytes, before any command
                // is sent.
                Response response = this._commands.LmfsAlter((uint)fileno, FileOperator.PackFileInfo(fileInfo));
                result = (response == Response.Success);

                return;
            });

            return result;
        }

        internal override bool RetrieveFile(int fileno, Stream fileData)
        {
            bool result = false;

            CommandExecuter.Execute(() =>
            {
                lock (readFileSection)
                {
                    // A number the table marks free returns false without touching the device.
                    if (this.Table.IsFree(fileno))
                    {
                        result = false;
                        return;
                    }
                    // The try starts before the open, so LmfsReadClose runs even when the open
                    // fails and an exception is thrown.
                    try
                    {
                        Response response = this._commands.LmfsReadOpen((uint)fileno);
                        if (response != Response.Success)
                        {
                            // An empty-scratchpad response maps to E1004 and any other failure to
                            // E1003; the read loop below uses the same mapping.
                            if (Response.LMFS_ScratchpadIsEmpty == response)
                            {
                                // Log:ファイルが存在しません
                                throw new LaserMarkerException("E1004", LaserMarkerException.ErrorType.Error);
                            }
                            else
                            {
                                // Log:ファイルを開くのに失敗しました（コマンド応答:{0}）
                                throw new LaserMarkerException("E1003", LaserMarkerException.ErrorType.Error);
                            }
                        }
                        byte[] buf = new byte[FileOperator.BUFFER_SIZE];
                        while (true)
                        {
                            uint finSize;
                            // Each Success delivers finSize bytes, at most one buffer, which are
                            // appended to fileData. ALL_DATA_READ ends the transfer with true.
                            response = this._commands.LmfsReadData(out finSize, buf);
                            if (response == Response.ALL_DATA_READ)
                            {
                                result = true;
                                break;
                            }
                            if (response == Response.Success)
                            {
                                // fileData receives bytes as they arrive, so after an exception it
                                // holds the part read so far.
                                fileData.Write(buf, 0, (int)finSize);
                                continue;
                            }
                            if (Response.LMFS_ScratchpadIsEmpty == response)
                            {
                                // Log:ファイルが存在しません
                                throw new LaserMarkerException("E1004", LaserMarkerException.ErrorType.Error);
                            }
                            else
                            {
                                // Log:ファイルを開くのに失敗しました（コマンド応答:{0}）
                                throw new LaserMarkerException("E1003", LaserMarkerException.ErrorType.Error);
                            }
                        }
                    }
                    finally
                    {
                        this._commands.LmfsReadClose();
                    }
                }
            });

            return result;
        }

        internal override SendFileResult SendFile(LmFileInfo fileInfo, Stream fileData)
        {
            SendFileResult result = SendFileResult.NG;
            // Packed before the device is touched, so a name that does not fit throws before the
            // old file is deleted.
            byte[] infoData = PackFileInfo(fileInfo);

            CommandExecuter.Execute(() =>
            {
                lock (writeFileSection)
                {
                    // A Success from LmfsTest means the number is already in use on the device.
                    // The old file is deleted first, and a failed delete ends with NG before
                    // anything is opened.
                    Response response = this._commands.LmfsTest((uint)fileInfo.Fileno);
                    if ((int)response == (int)Response.Success)
                    {
                        if (!this.DeleteFile(fileInfo.Fileno))
                        {
                            result = SendFileResult.NG;
                            return;
                        }
                    }

                    response = this._commands.LmfsWriteOpen((uint)fileInfo.Fileno);
                    // A failed open returns NG without entering the try, so neither the close nor
                    // LmfsFix is sent.
                    if ((int)response != (int)Response.Success)
                    {
                        result = SendFileResult.NG;
                        return;
                    }
                    try
                    {
                        byte[] data = new byte[FileOperator.BUFFER_SIZE];
                        // Rewinds so the whole stream is sent whatever its position; the stream
                        // has to support seeking.
                        fileData.Seek(0, SeekOrigin.Begin);
                        while (true)
                        {
                            // Read returning 0 marks the end of the stream, so an empty stream
                            // succeeds at once and produces a file with no data.
                            int sendCount = fileData.Read(data, 0, FileOperator.BUFFER_SIZE);
                            if (sendCount == 0)
                            {
                                // The table is marked used before LmfsWriteClose runs in the
                                // finally block.
                                this.Table.SetUsed(fileInfo.Fileno);
                                result = SendFileResult.OK;
                                break;
                            }
                            // Sends sendCount bytes from the buffer. With BUFFER_SIZE 4080, a
                            // 10000-byte stream goes out as 4080, 4080 and 1840.
                            response = this._commands.LmfsWriteData((uint)sendCount, data);
                            if (response != Response.Success)
                            {
                                result = SendFileResult.NG;
                                // A capacity failure is reported as NOMEM; every other failed
                                // response stays NG.
                                if ((int)response == (int)Response.LMFS_NotEnoughFreeCapacity)
                                {
                                    result = SendFileResult.NOMEM;
                                }
                                break;
                            }
                        }
                    }
                    finally
                    {
                        // On OK the close carries the packed info record. On any other result,
                        // including an exception thrown inside the loop, LmfsFix(0) is sent
                        // instead of a close.
                        if ((int)result == (int)SendFileResult.OK)
                        {
                            // write fileinfo.
                            this._commands.LmfsWriteClose(infoData);
                        }
                        else
                        {
                            this._commands.LmfsFix(0);
                        }
                    }
                }
            });

            return result;
        }

        internal override bool DeleteFile(int fileno)
        {
            bool result = false;

            CommandExecuter.Execute(() =>
            {
                lock (writeFileSection)
                {
                    // A failed open returns false with no close and no LmfsFix.
                    Response response = this._commands.LmfsDeleteOpen((uint)fileno);
                    if (response != Response.Success)
                    {
                        result = false;
                        return;
                    }
                    try
                    {
                        while (true)
                        {
                            // Repeats until the device reports ALL_DATA_READ; only then is the
                            // number set free in the table.
                            response = this._commands.LmfsDeleteData();
                            if (response == Response.ALL_DATA_READ)
                            {
                                this.Table.SetFree(fileno);
                                result = true;
                                break;
                            }
                            if (response != Response.Success)
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                    finally
                    {
                        // Success closes the delete; any failure, or an exception from the loop,
                        // sends LmfsFix(0) instead.
                        if (result)
                        {
                            this._commands.LmfsDeleteClose();
                        }
                        else
                        {
                            this._commands.LmfsFix(0);
                        }
                    }
                }
            });

            return result;
        }

        internal override bool RootUpdate()
        {
            bool result = false;

            CommandExecuter.Execute(() =>
            {
                Response response = this._commands.RootUpdate();
                result = (response == Response.Success);

                return;
            });

            return result;
        }

        internal override bool CountClear(int fileno)
        {
            bool result = false;

            CommandExecuter.Execute(() =>
            {
                Response response = this._commands.CountClear(fileno);
                result = (response == Response.Success);

                return;
            });

            return result;
        }

        internal override bool CountSave(int fileno)
        {
            bool result = false;

            CommandExecuter.Execute(() =>
            {
                Response response = this._commands.CountSave(fileno);
                result = (response == Response.Success);

                return;
            });

            return result;
        }

        /// <summary>
        /// CountList and CountEnaList pass data to the device's set commands, while GetCountList
        /// and GetCountEnaList fill data through the matching get commands. Each returns true only
        /// on Success.
        /// </summary>
        internal override bool CountList(int fileno, uint[] data)
        {
            bool result = false;

            CommandExecuter.Execute(() =>
            {
                Response response = this._commands.CountListSet(fileno, data);
                result = (response == Response.Success);

                return;
            });

            return result;
        }
        internal override bool GetCountList(int fileno, uint[] data)
        {
            bool result = false;

            CommandExecuter.Execute(() =>
            {
                Response response = this._commands.CountListGet(fileno, data);
                result = (response == Response.Success);

                return;
            });

            return result;
        }

        internal override bool CountEnaList(int fileno, uint[] data)
        {
            bool result = false;

            CommandExecuter.Execute(() =>
            {
                Response response = this._commands.CountEnlistSet(fileno, data);
                result = (response == Response.Success);

                return;
            });

            return result;
        }
        internal override bool GetCountUsed(out uint used, out uint max)
        {
            bool result = false;
            // Locals are needed because a lambda cannot capture out parameters. Their values are
            // copied out even when result is false.
            uint usedCount = 0;
            uint maxCount = 0;

            CommandExecuter.Execute(() =>
            {
                Response response = this._commands.CountUsed(out usedCount, out maxCount);
                result = (response == Response.Success);

                return;
            });

            used = usedCount;
            max = maxCount;

            return result;
        }

        internal override bool GetCountEnaList(int fileno, uint[] data)
        {
            bool result = false;

            CommandExecuter.Execute(() =>
            {
                Response response = this._commands.CountEnlistGet(fileno, data);
                result = (response == Response.Success);

                return;
            });

            return result;
        }

        internal override bool GetDriveSize(out uint freeSize, out uint totalSize)
        {
            bool result = false;
            // Only two of LmfsDrive's sizes are returned. The other outputs and the six-element
            // buffer are filled and then discarded.
            uint fsid = 0;
            uint fcsz = 0;
            uint tcsz = 0;
            uint ffsz = 0;
            uint tfsz = 0;
            uint fdcnt = 0;
            uint[] fdsts = new uint[6];

            CommandExecuter.Execute(() =>
            {
                var response = this._commands.LmfsDrive(out fsid, out fcsz, out tcsz, out ffsz, out tfsz, out fdcnt, fdsts);
                result = (response == Response.Success);
                return;
            });

            freeSize = fcsz;
            totalSize = tcsz;

            return result;
        }
    }
}
