using System.Collections.Generic;
using System.Xml.Serialization;

namespace LmCore.Conversion
{
    /// <summary>
    /// ファイル変換ログのコンテナを表す。
    /// </summary>
    [XmlRoot("Logs")]
    public class FileConversionLogContainer
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public FileConversionLogContainer() : this(-1, string.Empty)
        {
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="no">管理No。</param>
        /// <param name="name">正式名称。</param>
        public FileConversionLogContainer(int no, string name)
        {
            // The parameterless constructor, which XmlSerializer needs, passes -1. The formatter
            // prints a container with a negative FileNo without a file header.
            this.FileNo = no;
            this.FileName = name;
            // Starts non-null, so callers can add logs without a null check.
            this.Logs = new List<FileConversionLog>();
        }

        /// <summary>
        /// 管理Noを取得または設定する。
        /// </summary>
        [XmlAttribute("fileNo")]
        public int FileNo { get; set; }

        /// <summary>
        /// 正式名称を取得または設定する。
        /// </summary>
        [XmlAttribute("fileName")]
        public string FileName { get; set; }

        /// <summary>
        /// ログのコレクションを取得または設定する。
        /// </summary>
        [XmlElement("Log")]
        public List<FileConversionLog> Logs { get; set; }
    }
}
