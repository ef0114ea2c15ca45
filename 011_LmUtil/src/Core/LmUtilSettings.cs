/*
 * Holds the utility's runtime options in one serializable object, and a freshly built instance
 * carries the defaults used when no settings file is read. In a fresh instance logOutput is 1,
 * logPath is ".", and every other field is 0, including the code page. The file format follows the
 * fields, not the properties, because LmUtilSettingsSerializer uses DataContractSerializer, which
 * serializes the fields of a [Serializable] type. Renaming or retyping a field therefore changes
 * what is written and what older files can be read into. CharEncoding is a code page;
 * CharEncodingResolved turns it into an Encoding, falling back to the system default.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Xml.Serialization;

namespace LmUtil.Core
{
    /// <summary>
    /// LmUtilの動作に関する設定の保持
    /// </summary>
    /// <remarks>このクラスのインスタンスは工場出荷時の設定を保持させます。</remarks>
    [Serializable]
    [XmlRoot(ElementName = "LmUtilSettings", IsNullable = true)]
    public class LmUtilSettings
    {
        #region Instance properties
        /// <summary>ログを出力するか否か</summary>
        /// <remarks>0        →ON(ログ出力)<br></br>それ以外 →OFF(ログ出力しない)</remarks>
        public int LogOutput
        {
            get
            {
                return logOutput;
            }
            set
            {
                // Stored as given; nothing here interprets the value, and any int is accepted.
                logOutput = value;
            }
        }

        /// <summary>ログファイルの出力先ディレクトリのパス</summary>
        public string LogPath
        {
            get
            {
                return this.logPath;
            }
            // The default "." is a relative path, resolved against the process's current
            // directory; null is stored as given.
            set
            {
                this.logPath = value;
            }
        }

        /// <summary>ディスプレイ表示を行うか否か</summary>
        /// <remarks>0        →ON(表示する)<br></br>それ以外 →OFF(表示しない)</remarks>
        public int WithGraphics
        {
            get
            {
                return this.withGraphics;
            }
            set
            {
                // Stored without a range check; a fresh instance holds 0.
                this.withGraphics = value;
            }
        }

        /// <summary>ローカル登録ファイル数上限値</summary>
        /// <remarks>
        /// マーキングファイルの登録数が多すぎる場合リモート登録処理に失敗するため、
        /// ローカル登録処理おいて登録数上限値を任意に変更する事ができます。
        /// </remarks>
        public int FunctionLimit
        {
            get
            {
                return this.functionLimit;
            }
            set
            {
                // Stored without a range check; a fresh instance holds 0.
                this.functionLimit = value;
            }
        }

        /// <summary>アプリケーションの内部名で参照された文字エンコーディングを示す値</summary>
        /// <remarks>GetEncoding メソッドに指定できるコードページ値を採ることができます。<br></br>
        /// <see cref="System.Text.Encoding.Default"/> で参照されるシステム既定のコードページを選択する場合には「0」を
        /// セットしてください。各値の詳細については、
        /// Microsoft開発者ネットワークのWebサイト内にあります「Encoding クラスのメンバー」を
        /// 参照してください。
        /// </remarks>
        public int CharEncoding
        {
            get
            {
                return this.charEncoding;
            }
            set
            {
                // Stored as given; resolution and its fallback happen only when
                // CharEncodingResolved is read, so an unknown code page is never rejected here.
                this.charEncoding = value;
            }
        }

        /// <summary>
        /// 文字エンコーディングに対応するEncodingオブジェクトを取得します。
        /// </summary>
        /// <value>
        /// 文字エンコーディングに対応するEncodingオブジェクト。
        /// 未知の文字エンコーディングから取得する場合、既定文字エンコーディングに対応するEncodingオブジェクトを返却する。
        /// </value>
        public Encoding CharEncodingResolved
        {
            get
            {
                try
                {
                    // Code page 0 gives the system default encoding. A code page that is out of
                    // range or not supported throws and is caught, e.g. 65001 resolves to UTF-8
                    // while 99999 falls back to Encoding.Default.
                    return Encoding.GetEncoding(charEncoding);
                }
                catch
                {
                    return Encoding.Default;
                }
            }
        }
        
        /// <summary>
        /// 解決された文字エンコーディングを表す名前を取得します。
        /// </summary>
        /// <value>システム既定文字コードが設定された場合、文字列「default」を返却する。</value>
        public string StrCharEncoding
        {
            get
            {
                // Only exactly 0 gives "default". Any other value reports the WebName of the
                // resolved encoding, e.g. 65001 gives "utf-8". An unresolvable code page reports
                // the fallback encoding's name, not "default".
                if (CharEncoding == Default_CharEncodingValue)
                {
                    return Default_CharEncodingName;
                }
                else
                {
                    return CharEncodingResolved.WebName;
                }
            }
        }

        /// <summary>レシピの上位バージョンを無視するか否か</summary>
        /// <remarks>0        →ON(ローカル登録および送信する)<br></br>それ以外 →OFF(ローカル登録および送信しない)</remarks>
        public int IgnoreRecVer
        {
            get
            {
                return this.ignoreRecVer;
            }
            set
            {
                // Stored as given; a fresh instance holds 0.
                this.ignoreRecVer = value;
            }
        }

        /// <summary>エラー検知時に処理を継続するか否か</summary>
        /// <remarks>0        →ON(エラー検知時も継続して処理を行う)<br></br>それ以外 →OFF(エラー検知で処理を終了)</remarks>
        public int IsContinue
        {
            get
            {
                return this.isContinue;
            }
            set
            {
                // Stored as given; a fresh instance holds 0.
                this.isContinue = value;
            }
        }
        #endregion
        #region Instance construction

        /// <summary>新規の <see cref="LmUtilSettings"/> インスタンスを初期化します。
        /// </summary>
        public LmUtilSettings() { }

        #endregion
        #region Constants

        /// <summary>システム既定の文字エンコーディングに設定された場合の値を表します。</summary>
        internal const int Default_CharEncodingValue = 0;

        /// <summary>システム既定の文字エンコーディングを表現する名前。</summary>
        internal static readonly string Default_CharEncodingName = "default";
        #endregion
        #region Instance fields
        /// <summary>ディスプレイ表示を行うか否か</summary>
        /// <remarks>0        →ON(表示する)<br></br>それ以外 →OFF(表示しない)</remarks>
        private int withGraphics;

        /// <summary>ローカル登録ファイル数制限値</summary>
        private int functionLimit;

        /// <summary>文字エンコーディングを示すコードページ値</summary>
        private int charEncoding;

        /// <summary>レシピの上位バージョンを無視するか否か</summary>
        /// <remarks>0         →ON(ローカル登録および送信する)<br></br>それ以外 →OFF(ローカル登録および送信しない)</remarks>
        private int ignoreRecVer;

        /// <summary>エラー検知時に処理を継続するか否か</summary>
        /// <remarks>0         →ON(エラー検知時も継続して処理を行う)<br></br>それ以外 →OFF(エラー検知で処理を終了)</remarks>
        private int isContinue;
        #endregion
        #region Log fields
        /// <summary>ログを出力するか否か、<br></br>ログファイルの出力先までの経路</summary>
        /// <remarks>設定ファイルの場所とLmUtilのファイル配置の関係は、
        /// デスクトップにLmUtilフォルダを展開し、
        /// そこにLmUtilログファイル出力先設定値ファイルを置いて使用する。<br></br>
        /// 
        /// LogOutputを「1」と設定し、該当フォルダにログを出力しない場合<br></br>
        /// →例外処理が起きるので、必ず出力先の設定は必要。<br></br>
        /// 
        /// LogPath で示す出力先はローカルディスク上のフォルダ。<br></br>
        /// 存在しない場合は例外が発生する。</remarks>
        private int logOutput = 1;
        
        /// <summary>ログファイルの出力先ディレクトリのパス</summary>
        private string logPath = ".";
        #endregion
    }
}
