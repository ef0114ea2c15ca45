/*
 * Holds one DXF layer's number, name and used flag. The copy constructor copies all three fields.
 * Only the IsUsed setter raises PropertyChanged, so a bound view is told about changes to that
 * flag and to nothing else.
 */
namespace LmCore.MarkingData {
    using System;
    using System.ComponentModel;

    /// <summary>
    /// DXFレイヤ情報をカプセル化するクラスです。
    /// </summary>
    [Serializable()]
    public class DxfLayer : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        [Browsable(false)]
        public const int MaxLayerNum = 128; //!< 最大レイヤ番号

        private int index; //!< 番号(0～127) ※0始まりです
        private string name = string.Empty; //!< レイヤ名
        private bool isUsed; //!< 使用されているか

        // コンストラクタ ===================================

        /// <summary>
        /// DxfLayer クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DxfLayer() {
        }

        /// <summary>
        /// DxfLayer クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="orig">設定を取得する DxfLayer クラス。</param>
        public DxfLayer(DxfLayer orig) {
            // A null source leaves the defaults in place: index 0, an empty name and not used.
            if (orig != null) {
                this.index = orig.index;
                this.name = orig.name;
                this.isUsed = orig.isUsed;
            }
        }

        /// <summary>
        /// 番号を取得または設定します。
        /// </summary>
        public int Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        /// <summary>
        /// レイヤ名を取得または設定します。
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// 使用されているかを取得または設定します。
        /// </summary>
        public bool IsUsed
        {
            get { return this.isUsed; }
            set
            {
                this.isUsed = value;
                // The event fires on every assignment, even when the value does not change. Index
                // and Name changes are never announced.
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsUsed"));
            }
        }
    }
}
