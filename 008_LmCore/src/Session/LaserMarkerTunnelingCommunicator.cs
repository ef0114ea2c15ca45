/*
 * Adapts an INaviCommands object to ICommunicator for a single client ID by forwarding open,
 * close, read and write calls and turning any non-success result code into an IOException. Read
 * keeps polling until some bytes arrive or ReadTimeout runs out. Each Write decodes the outgoing
 * command as ASCII and records whether it begins with LPABR30CommandControl.COMMAND_Q_ALL. That
 * flag decides whether the next ReadTimeout assignment is raised to the 1000 ms minimum. IsOpen
 * holds the result of the last Open and is cleared by Close.
 */
using System;
using System.IO;
using LmCore.Utility;
using ResultCode = VeltaLor.Response;

namespace LmCore.Session
{
    /// <summary>
    /// 激光标记隧道通讯器
    /// </summary>
    internal class LaserMarkerTunnelingCommunicator
        : ICommunicator
    {
        #region 构造函数/析构函数
        /// <summary>
        /// 构造函数，传入 NAVI 命令集和客户端 ID
        /// </summary>
        /// <param name="commands">NAVI 命令集</param>
        /// <param name="client">客户端 ID</param>
        internal LaserMarkerTunnelingCommunicator(INaviCommands commands, int client)
        {
            _commands = commands;
            _client = client;
            _isOpen = false;
            _limitMinTimeout = true;
        }
        #endregion

        #region 属性：读取超时 ms
        /// <summary>
        /// 读取超时 ms
        /// </summary>
        public int ReadTimeout
        {
            get { return _readTimeout; }
            // The minimum applies only while the clamp is on. With the clamp on, setting 500
            // stores 1000. After a COMMAND_Q_ALL write, setting 500 stores 500. Setting 2000
            // stores 2000 either way.
            set { _readTimeout = _limitMinTimeout && value < MinReadTimeout ? MinReadTimeout : value; }
        }
        private int _readTimeout = 3000;
        private const int MinReadTimeout = 1000;
        #endregion

        #region 属性：写入超时 ms
        /// <summary>
        /// 写入超时 ms
        /// </summary>
        public int WriteTimeout { get; set; }
        #endregion

        #region 公共：关闭通讯
        /// <summary>
        /// 关闭通讯
        /// </summary>
        public void Close()
        {
            try
            {
                // A NotImplementedException from the command set is ignored so that Close and
                // Dispose still finish. The finally block clears IsOpen even when some other
                // exception propagates.
                _commands.ExecClientClose((uint)_client);
            }
            catch (NotImplementedException)
            {
                //Nothing to do.
            }
            finally
            {
                _isOpen = false;
            }
        }
        #endregion

        #region 公共：释放资源
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Only the first call closes the client; later calls do nothing.
            if (!_disposed)
            {
                Close();
                _disposed = true;
            }
        }
        #endregion

        #region 属性：是否已打开
        /// <summary>
        /// 是否已打开
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return _isOpen;
            }
        }
        #endregion

        #region 公共：打开通讯
        /// <summary>
        /// 打开通讯
        /// </summary>
        /// <returns>如果已打开返回 True，否则返回 False</returns>
        public bool Open()
        {
            // Any result other than Success leaves IsOpen false, and no exception is thrown.
            _isOpen = ResultCode.Success == _commands.ExecClientOpen((uint)_client);

            return _isOpen;
        }
        #endregion

        #region 公共：读取数据
        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="buffer">数据缓存区</param>
        /// <param name="offset">偏移量</param>
        /// <param name="size">读取大小</param>
        public int Read(byte[] buffer, int offset, int size)
        {
            var stopwatch = DateTime.Now;
            int readSize;

            if (ResultCode.Success != _commands.ExecClientRead((uint)_client, buffer, offset, size, out readSize))
            {
                throw new IOException("The connection has been lost.");
            }

            // A zero-byte read counts as "no data yet", and the read is retried at once with no
            // pause. Elapsed time is measured from before the first read. With the default 3000
            // ms, reads that keep returning zero for 3000 ms end in a timeout IOException.
            while (0 == readSize)
            {
                if ((DateTime.Now - stopwatch).TotalMilliseconds >= ReadTimeout)
                {
                    throw new IOException("The read operation has been timed out.");
                }
                if (ResultCode.Success != _commands.ExecClientRead((uint)_client, buffer, offset, size, out readSize))
                {
                    throw new IOException("The connection has been lost.");
                }
            }

            return readSize;
        }
        #endregion

        #region 公共：写入数据
        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="buffer">数据缓冲区</param>
        /// <param name="offset">偏移量</param>
        /// <param name="size">写入大小</param>
        public void Write(byte[] buffer, int offset, int size)
        {
            string commnd = EncodingBox.ASCII.GetString(buffer, offset, size);
            // The flag is recomputed on every write, so any other command switches the clamp back
            // on. It changes only later ReadTimeout assignments; the value already stored is not
            // adjusted.
            _limitMinTimeout = !commnd.StartsWith(LPABR30CommandControl.COMMAND_Q_ALL);
            if (ResultCode.Success != _commands.ExecClientWrite((uint)_client, buffer, offset, size))
            {
                throw new IOException("The connection has been lost.");
            }
        }
        #endregion

        #region 字段 变量
        private bool _disposed;
        private readonly INaviCommands _commands;
        private readonly int _client;
        private bool _isOpen;
        /// <summary>
        /// Starts true, so the 1000 ms minimum applies until a write begins with COMMAND_Q_ALL.
        /// </summary>
        private bool _limitMinTimeout;
        #endregion
    }
}
