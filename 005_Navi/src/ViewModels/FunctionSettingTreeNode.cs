/*
 * Represents one node of the function settings tree, either a group node made from a setting type
 * or a node wrapping a single setting. Callers construct a node, then call BeginInit and EndInit
 * as a pair: BeginInit creates the Children collection and fills the display name, index and
 * excerpt, and EndInit copies the expanded state from the source. Children can be added, removed
 * and found only after BeginInit has created the collection. Each added child gets its Parent set
 * to this node and a Level one deeper, and the children are sorted by DisplayOrder after each
 * addition.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Navi.ViewModels
{
    /// <summary>
    /// 加工条件一覧の加工条件の表示モデルを表します。
    /// </summary>
    public class FunctionSettingTreeNode
        :
        MarkingDataTreeNodeBase
            ,
            ISupportInitialize
    {
        /// <summary>
        /// 内包する子の加工条件を管理するコレクションを表します。
        /// </summary>
        private FunctionSettingTreeNodeCollection _children;

        /// <summary>
        /// 親の加工条件を参照するための参照を表します。
        /// </summary>
        private FunctionSettingTreeNode parent;

        /// <summary>
        /// この加工条件の種類を参照するための参照を表します。
        /// </summary>
        private Type comprisableType;

        /// <summary>
        /// この表示モデルの生成元となった設定を参照するための参照を表します。
        /// </summary>
        private SettingBase source;

        /// <summary>
        /// この加工条件の表示順を表します。
        /// </summary>
        private int displayOrder;

        /// <summary>
        /// この表示モデルが初期化されているかどうかを参照するための参照を表します。
        /// </summary>
        private bool? isInitializing;

        /// <summary>
        /// 抜粋されるテキストのヘッダーの値を参照するための参照を表します。
        /// </summary>
        private string excerptedTextHeader = string.Empty;

        /// <summary>
        /// <see cref="FunctionSettingTreeNode"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        /// 
        /// <param name="comprisableType">
        /// この加工条件の種類を表す <see cref="Type"/> オブジェクト
        /// </param>
        /// <param name="displayOrder">
        /// この加工条件の表示順
        /// </param>
        public FunctionSettingTreeNode(Type comprisableType, int displayOrder)
        {
            // Group node: only the type is known, so BeginInit derives the display name from it
            // and leaves DisplayIndex and the excerpt untouched.
            ComprisableType = comprisableType;
            Source = null;
            DisplayOrder = displayOrder;
        }

        /// <summary>
        /// <see cref="FunctionSettingTreeNode"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        /// 
        /// <param name="source">
        /// この表示モデルの生成元となった設定の内容を表す <see cref="SettingBase"/> オブジェクト
        /// </param>
        /// <param name="displayOrder">
        /// この加工条件の表示順
        /// </param>
        public FunctionSettingTreeNode(SettingBase source, int displayOrder)
        {
            // Setting node: ComprisableType stays null, and BeginInit takes the type from the
            // source's runtime type instead.
            ComprisableType = null;
            Source = source;
            DisplayOrder = displayOrder;
        }

        /// <summary>
        /// 抜粋されるテキストのヘッダーの値を取得または設定します。
        /// </summary>
        /// 
        /// <returns>
        /// [取得] 抜粋されるテキストのヘッダーの値を返します。
        /// </returns>
        public string ExcerptedTextHeader
        {
            get { return excerptedTextHeader; }
            private set { SetPropertyValue(value, ref excerptedTextHeader); }
        }
        #region 内包要素の操作・取得に関連した実装

        /// <summary>
        /// 内包する子の加工条件を管理するコレクションを取得します。
        /// </summary>
        /// 
        /// <returns>
        /// 内包する子の加工条件を管理するコレクションを返します。
        /// </returns>
        public FunctionSettingTreeNodeCollection Children
        {
            get { return _children; }
            private set
            {
                // The callback passed to SetPropertyValue calls Abandon on the collection held in
                // _children, and Abandon's own callback sets the field to null.
                SetPropertyValue(value, ref _children, () =>
                {
                    _children.Abandon(() =>
                    {
                        _children = null;
                    });
                });
            }
        }
        #endregion
        #region ツリー構築のために関連した実装

        /// <summary>
        /// 親の加工条件を参照するための参照を取得または設定します。
        /// </summary>
        /// 
        /// <returns>
        /// [取得の場合] 親の加工条件を参照するための参照を返します。
        /// </returns>
        internal FunctionSettingTreeNode Parent
        {
            get { return parent; }
            private set { parent = value; }
        }
        #endregion
        #region モデル操作のための実装

        /// <summary>
        /// この加工条件の種類を参照するための参照を取得または設定します。
        /// </summary>
        /// 
        /// <returns>
        /// [取得の場合] この加工条件の種類を参照するための参照を返します。
        /// </returns>
        internal Type ComprisableType
        {
            get { return comprisableType; }
            private set { comprisableType = value; }
        }

        /// <summary>
        /// この表示モデルの生成元となった設定の内容を取得または設定します。
        /// </summary>
        /// 
        /// <returns>
        /// [取得の場合] この表示モデルの生成元となった設定の内容を表す <see cref="SettingBase"/> オブジェクトを返します。
        /// </returns>
        internal SettingBase Source
        {
            get { return source; }
            private set { source = value; }
        }

        /// <summary>
        /// この加工条件の表示順を取得または設定します。
        /// </summary>
        /// 
        /// <returns>
        /// [取得の場合] この加工条件の表示順を返します。
        /// </returns>
        internal int DisplayOrder
        {
            get { return displayOrder; }
            private set { displayOrder = value; }
        }
        #endregion

        /// <summary>
        /// 初期化を開始します。
        /// </summary>
        public void BeginInit()
        {
            // isInitializing is null before the first BeginInit, true between BeginInit and
            // EndInit, and false afterwards. A node can therefore be initialized again once
            // EndInit has run; only a second BeginInit without an EndInit throws.
            if (isInitializing == true)
            {
                throw new InvalidOperationException("Calls to BeginInit can't be nested.");
            }
            isInitializing = true;
            // A node with neither type nor source gets no Children collection, so AddChildren and
            // RemoveChildren do nothing on it and FindChildren returns an empty sequence.
            if (ComprisableType == null && Source == null)
            {
                return;
            }
            Children = new FunctionSettingTreeNodeCollection();

            // When Source is set, its runtime type replaces ComprisableType, which the setting
            // constructor leaves null anyway.
            Type type = ComprisableType;
            if (Source != null)
            {
                type = Source.GetType();
            }
            if (type != null)
            {
                // 関数ロット設定の場合
                if (Source is FunctionLotSetting)
                {
                    DisplayTypeName = LmData.Properties.Resources.RES_FuncLotTreeNodeName;
                }
                else
                {
                    DisplayTypeName = PropertyNameHelper.ToDisplayName(type);
                }
            }
            // 正規情報と結び付く表示モデルの場合は加工条件の表示番号を更新。
            if (Source is FunctionSettingBase setting
                &&
                !(setting is FunctionRankSetting))
            {
                DisplayIndex = $"{setting.ID}";
            }
            // The excerpt is filled during BeginInit so a new node has it before EndInit;
            // UpdateExcerptedText is public and can be called again later.
            UpdateExcerptedText();
        }

        /// <summary>
        /// 初期化を終了します。
        /// </summary>
        public void EndInit()
        {
            // Because the test is != true, an EndInit before any BeginInit (flag null) or a second
            // EndInit (flag false) throws.
            if (isInitializing != true)
            {
                throw new NotSupportedException("Can't call EndInit without first calling BeginInit.");
            }
            // The finally clears the flag even on the early return for a group node, so such a
            // node never takes an expanded state from a source.
            try
            {
                // ソースの評価
                if (Source == null) { return; }

                // 展開状態の初期化
                IsExpanded = Source.IsExpanded;
            }
            finally
            {
                isInitializing = false;
            }
        }

        /// <summary>
        /// 抜粋文字列の内容を更新します。
        /// </summary>
        public void UpdateExcerptedText()
        {
            // ソースが変動カウンタの場合は値。
            if (Source is FunctionCounterSetting counter)
            {
                // A counter node shows a header resource and its current value as text, e.g.
                // CurrentValue 42 gives ExcerptedText "42".
                ExcerptedTextHeader = LmData.Properties.Resources.CurrentValueName;
                int value = counter.CurrentValue;
                ExcerptedText = value.ToString();
            }
            // ソースがランクナンバーの場合はIO範囲。
            else if (Source is RankNumberSetting number)
            {
                // A rank number node reads the parallel input kind from its parent
                // FunctionRankSetting and combines it with its own ID to get the IO range text.
                // ExcerptedTextHeader is not changed here, and sources of other types leave both
                // values as they were.
                ParallelInputType kind = number.GetParent<FunctionRankSetting>().ParallelInput;
                ExcerptedText = RankNumberSetting.GetIoRange(number.ID, kind);
            }
        }

        /// <summary>
        /// 子のノードをクリアします。
        /// </summary>
        internal void ClearChildren()
        {
            // Does nothing when BeginInit never created the collection.
            Children?.ClearWithDispose();
        }

        /// <summary>
        /// 子に指定のノードを追加します。
        /// </summary>
        /// 
        /// <param name="childNodes">
        /// 追加する加工条件の表示モデル
        /// </param>
        internal void AddChildren(IEnumerable<FunctionSettingTreeNode> childNodes)
        {
            // Nothing happens for a node without a Children collection or for a null or empty
            // input.
            if (Children != null
                &&
                !childNodes.IsNullOrEmpty())
            {
                // Each child is linked back to this node and placed one level deeper before being
                // added inside a single Update call, e.g. under a level 1 parent it gets level 2.
                Children.Update(target =>
                {
                    foreach (FunctionSettingTreeNode childNode in childNodes)
                    {
                        // 間の参照を張る
                        childNode.Parent = this;

                        // 子である分、自分のレベル+1
                        childNode.Level = Level + 1;
                        target.Add(childNode);
                    }
                });
                // Sorting after the batch moves the new children into DisplayOrder position among
                // the existing ones.
                Children.Sort();
            }
        }

        /// <summary>
        /// 子から指定の条件に一致するすべてのノードを削除します。
        /// </summary>
        /// 
        /// <param name="predicate">
        /// ノードを絞り込む条件を表すメソッドのデリゲート
        /// </param>
        internal void RemoveChildren(Func<FunctionSettingTreeNode, bool> predicate)
        {
            if (Children != null
                &&
                predicate != null)
            {
                // Matches are copied into an array first, so the removal loop does not iterate
                // Children while it is being changed.
                FunctionSettingTreeNode[] childNodes =
                    Children.Where(n => predicate(n)).ToArray();

                if (!childNodes.IsNullOrEmpty())
                {
                    Children.Update(target =>
                    {
                        foreach (FunctionSettingTreeNode childNode in childNodes)
                        {
                            target.RemoveWithDispose(childNode);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 子から指定の条件に一致するすべてのノードを取得します。
        /// </summary>
        /// 
        /// <param name="predicate">
        /// ノードを絞り込む条件を表すメソッドのデリゲート
        /// </param>
        /// 
        /// <returns>
        /// 指定の条件に一致するすべてのノードが格納された <see cref="IEnumerable{T}"/> オブジェクト
        /// </returns>
        internal IEnumerable<FunctionSettingTreeNode> FindChildren(Func<FunctionSettingTreeNode, bool> predicate)
        {
            // A null collection or a null predicate yields an empty sequence. The filter is lazy,
            // so the predicate runs only when the result is enumerated.
            return Children?.Where(n => predicate?.Invoke(n) ?? false) ?? Enumerable.Empty<FunctionSettingTreeNode>();
        }
    }
}
