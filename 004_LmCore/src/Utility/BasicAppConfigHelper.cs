/*
 * Keeps one process-wide copy of the basic application settings. Initialize loads it from the
 * settings file path, and SetCurrent replaces it while writing it back to that file. Initialize,
 * SetCurrent and Abandon first dispose the previously held object through DisposeCurrent, so an
 * object returned by GetCurrent should not be used after any of them runs.
 */
using System;
using LmCore.Utility;

namespace LmCore.Utility
{
    /// <summary>
    /// BasicAppConfigを読み込むクラスです。
    /// </summary>
    public class BasicAppConfigHelper
    {
        /// <summary>
        /// シングルトン
        /// </summary>
        private static BasicAppConfigHelper _instance;

        /// <summary>
        /// 現在の設定
        /// </summary>
        private BasicAppConfig _current;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private BasicAppConfigHelper()
        {
        }

        /// <summary>
        /// インスタンスを返します。
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static BasicAppConfigHelper GetInstance()
        {
            // The instance is created on the first call and then reused for the rest of the
            // process.
            return _instance ?? (_instance = new BasicAppConfigHelper());
        }

        /// <summary>
        /// 初期化処理です。
        /// </summary>
        public void Initialize()
        {
            DisposeCurrent();

            // When Read yields null a default-constructed config is used, so after Initialize
            // GetCurrent returns a non-null object.
            BasicAppConfig instance = this.Read();
            if (null == instance)
            {
                instance = new BasicAppConfig();
            }

            _current = instance;
        }

        /// <summary>
        /// 現在の一時情報を破棄します。
        /// </summary>
        public void Abandon()
        {
            try
            {
                DisposeCurrent();
            }
            catch
            {
                // なにもしない。
            }
        }

        /// <summary>
        /// 現在の一時情報を取得します。
        /// </summary>
        public BasicAppConfig GetCurrent()
        {
            return _current;
        }

        /// <summary>
        /// 渡された情報を一時情報に設定し、情報ファイルを書き込みます。
        /// </summary>
        public void SetCurrent(BasicAppConfig source)
        {
            // The old object is disposed before any check, so a null source, a null clone or a
            // failed write leaves GetCurrent returning null rather than the previous settings.
            DisposeCurrent();

            if (null == source)
            {
                return;
            }
            // The held object is the result of CreateClone on source, not source itself; a null
            // result stops here with nothing held.
            BasicAppConfig temporary = source.CreateClone();
            if (null == temporary)
            {
                return;
            }

            try
            {
                this.Write(temporary);

                _current = temporary;
            }
            catch
            {
                // On a failed write the clone is disposed and the exception rethrown, leaving
                // nothing held.
                temporary.Dispose();
                throw;
            }
        }

        /// <summary>
        /// リソースを破棄します。
        /// </summary>
        private void DisposeCurrent()
        {
            BasicAppConfig temporary = _current;
            // The field is cleared before Dispose runs, so even if Dispose throws the helper no
            // longer holds the object.
            _current = null;
            if (null != temporary)
            {
                temporary.Dispose();
            }
        }

        /// <summary>
        ///　情報ファイルから読み込み
        /// </summary>
        private BasicAppConfig Read()
        {
            string path = SystemFile.GetBasicAppConfigFilePath();
            return XmlSerializationUtil.Deserialize<BasicAppConfig>(path);
        }

        /// <summary>
        /// 渡された情報ファイルに書き出します。
        /// </summary>
        private void Write(BasicAppConfig setting)
        {
            ThrowIf.Null(setting, nameof(setting));

            var path = SystemFile.GetBasicAppConfigFilePath();
            // With no path configured Write returns without writing, and SetCurrent still keeps
            // the clone in memory.
            if (String.IsNullOrEmpty(path))
            {
                return;
            }

            if (WinFileSystemHelper.FileExists(path) == true)
            {
                // Any existing file is deleted first, so the serializer writes a fresh file rather
                // than into the old one.
                WinFileSystemHelper.DeleteFile(path);
            }
            XmlSerializationUtil.Serialize(path, setting);
        }
    }
}
