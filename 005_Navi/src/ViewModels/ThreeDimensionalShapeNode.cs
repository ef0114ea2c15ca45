/*
 * Tree node view model for the 3D shape tree. A node stands for a ThreeDimensionalShape or an
 * ObjectGroup. When built with the parameterless constructor, it is instead the unassigned node
 * that collects groups without a valid shape. BeginInit creates an empty child collection and
 * derives icon, order, index text, names and markability from the source. Children are then added,
 * and EndInit computes HasError, which depends on them. RefreshDisplayContents recomputes every
 * derived value after the source changes, and added children are kept sorted by DisplayOrder.
 */
using System;
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 3D形状/スキャン情報機器設定ノードに対応する、表示名称などを管理するクラスです。
    /// </summary>
    public class ThreeDimensionalShapeNode : MarkingDataTreeNodeBase, ISupportInitialize
    {
        /// <summary>
        /// デフォルト時の列挙順序に指定する値を取得します。
        /// </summary>
        private const int DefaultOrder = -1;

        /// <summary>
        /// Created anew by each BeginInit; until then it stays null, which makes AddChildren do
        /// nothing.
        /// </summary>
        private ThreeDimensionalShapeNodeCollection _children;
        /// <summary>
        /// Null before the first BeginInit, true during initialization and false after EndInit;
        /// EndInit rejects any state other than true.
        /// </summary>
        private bool? _isInitializing;
        /// <summary>
        /// ノードに対応するオブジェクトを取得します。
        /// </summary>
        private object _source;

        /// <summary>
        /// 本ノードが「未登録ノード」を表しているかどうかの情報を取得します。
        /// </summary>
        /// <remarks>
        /// 本情報は、初期化完了時にのみ設定するものとし、初期化完了後には書き換えないクラス仕様とします。
        /// </remarks>
        private readonly bool _isUnassignedNode;

        private object _iconKey;
        private bool _isMarkable;

        /// <summary>
        /// 列挙順序を表すキーを取得または設定します。
        /// </summary>
        private int _displayOrder = DefaultOrder;

        /// <summary>
        /// Initializes a new instance of the ThreeDimensionalShapeNode class.
        /// </summary>
        public ThreeDimensionalShapeNode()
        {
            // Only this constructor marks the node as unassigned. The other constructors leave the
            // readonly flag false, and it cannot change afterwards.
            this.Source = null;
            _isUnassignedNode = true;
        }

        /// <summary>
        /// 指定したトップレベルデータグループから初期化するクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="group">表示対象データを持つ<see cref="LmCore.MarkingData.ObjectGroup"/>オブジェクト。</param>
        public ThreeDimensionalShapeNode(ObjectGroup group)
        {
            this.Source = group;
        }

        /// <summary>
        /// 指定した3D形状情報から初期化するクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="shape">表示対象データを持つ<see cref="LmCore.MarkingData.ThreeDimensionalShape"/>オブジェクト。</param>
        public ThreeDimensionalShapeNode(ThreeDimensionalShape shape)
        {
            this.Source = shape;
        }

        /// <summary>
        /// 加工するかどうかを表すフラグを取得設定します。
        /// </summary>
        public bool IsMarkable
        {
            get
            { return _isMarkable; }
            private set
            { SetPropertyValue(value, ref _isMarkable); }
        }

        /// <summary>
        /// 表示用のイメージキーを取得します。
        /// </summary>
        /// <remarks>
        /// <para>未登録ノードの場合、戻り値はnullになります。</para>
        /// <para>3D形状情報の場合、戻り値は<see cref="LmCore.MarkingData.ThreeDimensionalShapeType"/>になります。</para>
        /// <para>データグループの場合、戻り値は<see cref="LmCore.MarkingData.ObjectGroup"/>になります。</para>
        /// </remarks>
        public object IconKey
        {
            get
            { return _iconKey; }
            private set
            { SetPropertyValue(value, ref _iconKey); }
        }

        /// <summary>
        /// 子ノードを取得設定します。
        /// </summary>
        public ThreeDimensionalShapeNodeCollection Children
        {
            get
            { return _children; }
            private set
            {
                // The callback passes the collection currently held to Abandon, whose continuation
                // clears the field.
                this.SetPropertyValue(value, ref _children, () =>
                {
                    _children.Abandon(() =>
                    { _children = null; });
                });
            }
        }

        /// <summary>
        /// ノードに対応する値を取得します。
        /// </summary>
        internal object Source
        {
            get
            { return _source; }
            private set
            { _source = value; }
        }

        /// <summary>
        /// 列挙順序を表すキーを取得します。
        /// </summary>
        internal int DisplayOrder
        {
            get
            { return _displayOrder; }
            private set
            { _displayOrder = value; }
        }

        /// <summary>
        /// 本ノードが「未登録ノード」を表しているかどうかの情報を取得します。
        /// </summary>
        internal bool IsUnassignedNode
        {
            get
            { return _isUnassignedNode; }
        }

        /// <summary>
        /// 初期化を開始します。
        /// </summary>
        public void BeginInit()
        {
            // A second BeginInit before EndInit throws. Calling it again after EndInit is allowed
            // and starts over with a new, empty child collection.
            if (true == _isInitializing)
            { throw new InvalidOperationException("Calls to BeginInit can't be nested."); }
            _isInitializing = true;
            this.Children = new ThreeDimensionalShapeNodeCollection();

            // The source is read as MarkingDataBase. Any other type, and the unassigned node's
            // null source, leaves source null for every helper below.
            MarkingDataBase source = this.Source as MarkingDataBase;
            bool isUnassignedNode = this.IsUnassignedNode;

            // A source without an auto-numbered ID, including the unassigned node, gets order -1
            // and an empty index text, so it sorts before numbered nodes.
            int? index = DetermineIndex(source);
            this.IconKey = DetermineIconKey(source, isUnassignedNode);
            this.DisplayOrder = index ?? DefaultOrder;
            this.DisplayIndex = BuildDisplayIndexText(index);
            this.DisplayTypeName = BuildDisplayTypeName(source, isUnassignedNode);
            this.DisplayItemName = BuildDisplayItemName(source, isUnassignedNode);
            // Only groups carry their own markable flag; shapes and the unassigned node fall back
            // to true.
            this.IsMarkable = DetermineIsMarkable(source, isUnassignedNode) ?? true;
        }

        /// <summary>
        /// 初期化を完了または中断します。
        /// </summary>
        public void EndInit()
        {
            if (true != _isInitializing)
            { throw new NotSupportedException("Can't call EndInit without first calling BeginInit."); }
            try
            {
                MarkingDataBase source = this.Source as MarkingDataBase;
                bool isUnassignedNode = this.IsUnassignedNode;

                // HasError is computed here rather than in BeginInit because it depends on the
                // children added between the two calls. _isInitializing is reset even if this
                // throws.
                this.HasError = DetermineHasError(source, isUnassignedNode, this.Children);
            }
            finally
            {
                _isInitializing = false;
            }
        }

        /// <summary>
        /// Recomputes everything BeginInit and EndInit derive, keeping the existing children and
        /// the unassigned state.
        /// </summary>
        internal void RefreshDisplayContents()
        {
            MarkingDataBase source = this.Source as MarkingDataBase;
            bool isUnassignedNode = this.IsUnassignedNode;

            int? index = DetermineIndex(source);
            this.IconKey = DetermineIconKey(source, isUnassignedNode);
            this.DisplayOrder = index ?? DefaultOrder;
            this.DisplayIndex = BuildDisplayIndexText(index);
            this.DisplayTypeName = BuildDisplayTypeName(source, isUnassignedNode);
            this.DisplayItemName = BuildDisplayItemName(source, isUnassignedNode);
            this.IsMarkable = DetermineIsMarkable(source, isUnassignedNode) ?? true;
            this.HasError = DetermineHasError(source, isUnassignedNode, this.Children);
        }

        /// <summary>
        /// 本ノードが表すイメージキーを決定します。
        /// </summary>
        /// <param name="source">ノードに対応する値を取得します。</param>
        /// <param name="isUnassignedNode">本ノードが「未登録ノード」を表しているかどうかの情報を取得します。</param>
        /// <returns>本ノードが表すイメージキー。</returns>
        private static object DetermineIconKey(MarkingDataBase source, bool isUnassignedNode)
        {
            // 未登録ノードであるなら無条件でnullを返します。
            if (isUnassignedNode)
            { return null; }

            // A shape's key is its ShapeType value and a group's key is the ObjectGroup type
            // itself; any other source gives null.
            ThreeDimensionalShape shape;
            if (null != (shape = source as ThreeDimensionalShape))
            { return shape.ShapeType; }
            else if (source is ObjectGroup)
            { return typeof(ObjectGroup); }

            return null;
        }

        /// <summary>
        /// 3D形状情報の添え字を決定します。
        /// </summary>
        /// <param name="source">ノードに対応する値。</param>
        /// <returns>3D形状情報の添え字。</returns>
        private static int? DetermineIndex(MarkingDataBase source)
        {
            if (source != null)
            {
                // Any source that implements IAutoNumberingSupported uses its ID. Example: a shape
                // with ID 4 gets DisplayOrder 4 and index text "4".
                IAutoNumberingSupported ans;
                if (null != (ans = source as IAutoNumberingSupported))
                { return ans.ID; }
            }

            return default(int?);
        }

        /// <summary>
        /// 添え字を画面表示用文字列にして取得します。
        /// </summary>
        /// <param name="index">添え字。</param>
        /// <returns>ViewModel上の添え字。</returns>
        private static string BuildDisplayIndexText(int? index)
        {
            string displayIndexText = string.Empty;
            if (index.HasValue)
            { displayIndexText = index.Value.ToString(); }

            return displayIndexText;
        }

        /// <summary>
        /// ノードに対応する3D形状情報の種類を表す文字列を視覚用文字列に変換します。
        /// </summary>
        /// <param name="source">ノードに対応する値。</param>
        /// <param name="isUnassignedNode">本ノードが「未登録ノード」を表しているかどうかの情報。</param>
        /// <returns>視覚用文字列。</returns>
        private static string BuildDisplayTypeName(MarkingDataBase source, bool isUnassignedNode)
        {
            string displayTypeName;
            if (!isUnassignedNode)
            {
                // A null name from the helper becomes an empty string; the unassigned node shows
                // the localized unassigned-setting name instead.
                if (null == (displayTypeName = MarkingDataNameHelper.ToTypeName(source)))
                { return string.Empty; }
            }
            else
            { displayTypeName = Resources.RES_UnassignedSettingName; }

            return displayTypeName;
        }

        /// <summary>
        /// ノードに対応する3D形状情報の名称を視覚用文字列に変換します。
        /// </summary>
        /// <param name="source">ノードに対応する値。</param>
        /// <param name="isUnassignedNode">本ノードが「未登録ノード」を表しているかどうかの情報。</param>
        /// <returns>視覚用文字列。</returns>
        private static string BuildDisplayItemName(MarkingDataBase source, bool isUnassignedNode)
        {
            string displayItemName;
            if (!isUnassignedNode)
            {
                // The unassigned node has no item name; for other nodes a null name becomes empty.
                if (null == (displayItemName = MarkingDataNameHelper.ToItemName(source)))
                { return string.Empty; }
            }
            else
            { displayItemName = string.Empty; }

            return displayItemName;
        }

        /// <summary>
        /// 3D形状情報またはスキャン情報機器設定の加工設定有無を示す値を取得します。
        /// </summary>
        /// <param name="source">ノードに対応する値。</param>
        /// <param name="isUnassignedNode">本ノードが「未登録ノード」を表しているかどうかの情報。</param>
        /// <returns>加工設定の有無を表す値。</returns>
        /// <remarks>
        /// <para><paramref name="isUnassignedNode"/>が<see langword="true"/>の場合、戻り値はnullを返します。</para>
        /// <para><paramref name="source"/>が3D形状情報の場合、戻り値はnullを返します。(データグループのみ加工有無情報を利用するため)</para>
        /// </remarks>
        private static bool? DetermineIsMarkable(MarkingDataBase source, bool isUnassignedNode)
        {
            if (isUnassignedNode)
            { return default(bool?); }

            ObjectGroup objGroup;
            if (null != (objGroup = source as ObjectGroup))
            { return objGroup.IsMarkable; }

            return default(bool?);
        }

        /// <summary>
        /// ノードに対応するデータにエラーが含まれているかどうかを示す値を取得します。
        /// </summary>
        /// <param name="source">ノードに対応する値。</param>
        /// <param name="isUnassignedNode">本ノードが「未登録ノード」を表しているかどうかの情報。</param>
        /// <param name="children">本ノードの子ノードのコレクション。</param>
        /// <returns>エラーを含む場合は<see langword="true"/>、含まない場合は<see langword="false"/>、子要素にエラーを含む場合はnull。</returns>
        private static bool? DetermineHasError(MarkingDataBase source, bool isUnassignedNode, ThreeDimensionalShapeNodeCollection children)
        {
            // Shape nodes and the unassigned node share one rule. Start from the shape's own
            // HasError, which is false for the unassigned node. The result becomes null if any
            // child reports true or has no decided value, since null counts as an error. Example:
            // a shape without errors whose group child has HasError true yields null.
            bool isShapeNode = false;
            ThreeDimensionalShape shape = source as ThreeDimensionalShape;
            if (isUnassignedNode || (null != shape))
            { isShapeNode = true; }

            bool? hasError = default(bool?);
            if (isShapeNode)
            {
                hasError = false;
                if (null != shape)
                { hasError = shape.HasError; }

                if (null != children)
                {
                    foreach (ThreeDimensionalShapeNode child in children)
                    {
                        bool childHasError = child.HasError ?? true;
                        if (childHasError)
                        { hasError = default(bool?); break; }
                    }
                }
            }
            else
            {
                // For a group node, the group's own error gives true. Otherwise the result is null
                // if any object found by FindObjects has an error, and false if none does. A
                // source that is neither a shape nor a group yields false.
                ObjectGroup objGroup;
                if (null == (objGroup = source as ObjectGroup))
                { return false; }

                if (objGroup.HasError)
                { hasError = true; }
                else
                {
                    hasError = false;
                    // The loop only tests whether the search returns anything and stops at the
                    // first match.
                    foreach (MarkingObjectBase childObj in objGroup.FindObjects((o) => o.HasError))
                    { hasError = default(bool?); break; }
                }
            }

            return hasError;
        }

        /// <summary>
        /// 指定したノードを子要素として追加し、並べ替えます。
        /// </summary>
        /// <param name="childNodes">追加する子ノードの一覧。</param>
        internal void AddChildren(System.Collections.Generic.IEnumerable<ThreeDimensionalShapeNode> childNodes)
        {
            // Before BeginInit there is no child collection, so the call does nothing.
            // BuildShapeNode can pass null here when the shape has no groups.
            if (null == this.Children)
            { return; }

            if (childNodes.IsNullOrEmpty())
            { return; }

            // Children are added in one Update batch and then re-sorted, so the collection ends up
            // ordered by DisplayOrder whatever the input order.
            this.Children.Update(target => target.AddRange(childNodes));

            this.Children.Sort();
        }
    }
}
