/*
 * Represents one font slot as a display row. It wraps optional file info through the base class
 * and fixes the row's slot key from its slot number at construction. Slotname is derived from that
 * key. Filename returns the stored name without its extension, or null for an empty row, and
 * cannot be assigned.
 */
using System;
using System.ComponentModel;
using System.IO;
using LmCore.Session;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// フォントファイル表示情報クラス。
    /// </summary>
    public class FontFileRowInfo : FileRowInfoBase
    {
        /// <summary>スロットキー。</summary>
        private string slotkey;

        /// <summary>
        /// 指定位置に対してのフォントファイル表示情報のインスタンスを作成する（空のデータ）。
        /// </summary>
        /// <param name="slotno">フォントスロット番号。</param>
        internal FontFileRowInfo(int slotno)
            : this(null, slotno)
        {
        }

        /// <summary>
        /// 表示位置を指定してフォントファイル表示情報のインスタンスを作成する。
        /// </summary>
        /// <param name="model">ビューモデルとして使用するモデルデータ。空データならnull。</param>
        /// <param name="slotno">フォントスロット番号。</param>
        internal FontFileRowInfo(LmFileInfo model, int slotno)
            : base(model)
        {
            // The key is computed once here. The view models match resources against it through
            // Slotkey when they attach or refresh resource data.
            this.slotkey = FontSlot.ConvertToSlotKey(slotno);
        }

        public override string FileType
        {
            get
            {
                return base.FileType;
            }
        }

        public override string Fileno
        {
            get
            {
                return base.Fileno;
            }
        }

        /// <summary>
        /// 表示上のスロット名を取得する。
        /// </summary>
        public string Slotname
        {
            get
            {
                return FontSlot.ConvertToDisplayName(this.Slotkey);
            }
        }

        /// <summary>
        /// スロットキー情報を取得する。
        /// </summary>
        [Browsable(false)]
        public string Slotkey
        {
            get
            {
                return this.slotkey;
            }
            private set
            {
                this.slotkey = value;
            }
        }

        /// <summary>
        /// フォントのファイル名（拡張子を除く）を取得する。
        /// </summary>
        /// <value>拡張子を除いたファイル名。空のファイルならnull。</value>
        [ReadOnly(true)]
        public override string Filename
        {
            get
            {
                // An empty row returns null before FileInfo is read.
                if ( this.IsEmpty )
                {
                    return null;
                }
                // Only the extension is stripped; for example, "abc.ttf" becomes "abc".
                return Path.GetFileNameWithoutExtension( this.FileInfo.Filename );
            }
            set
            {
                // Any assignment throws, which matches the ReadOnly attribute on this property.
                throw new InvalidOperationException();
            }
        }
    }
}
