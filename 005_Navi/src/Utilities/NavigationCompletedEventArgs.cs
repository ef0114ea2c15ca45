using System;
namespace Navi.Utilities {
    /// <summary>
    /// ナビゲーション完了時のイベント引数を格納するクラス。
    /// </summary>
    public class NavigationCompletedEventArgs : EventArgs {
        /// <summary>
        /// ナビゲーションしたコンテンツの型を取得する。
        /// </summary>
        public Type ItemType {
            get;
            private set;
        }

        /// <summary>
        /// ラジオボタンの選択解除によるナビゲーションか否かを取得する。
        /// </summary>
        public bool IsSelected {
            get;
            private set;
        }

        /// <summary>
        /// イベント引数を生成する。
        /// </summary>
        /// <param name="itemType">ナビゲーションしたコンテンツの型。</param>
        /// <param name="isSelected">ラジオボタンの選択解除によるナビゲーションなら false。</param>
        public NavigationCompletedEventArgs(Type itemType, bool isSelected) {
            this.ItemType = itemType;
            this.IsSelected = isSelected;
        }
    }
}
