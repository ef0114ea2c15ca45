/*
 * One node in a tree of reader settings, wrapping an LPABR30TableSettingBase and ordered among its
 * siblings by DisplayOrder. The builder constructs a node and calls BeginInit, which creates the
 * child collection and derives the display type name and index from the source. The builder then
 * adds children with AddChildren and finally calls EndInit. BeginInit and EndInit must be paired
 * and not nested, which a nullable flag tracks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Navi.Utilities;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// 外部連携デバイスの設定情報のツリー表示で使用するノードのViewModel
    /// </summary>
    public class ExternalDeviceSettingTreeNode : MarkingDataTreeNodeBase, ISupportInitialize
    {
        #region メンバフィールド
        ExternalDeviceSettingTreeNodeCollection _children;
        ExternalDeviceSettingTreeNode _parent;
        Type _comprisableType;
        LPABR30TableSettingBase _source;
        int _displayOrder;
        /// <summary>
        /// Null before the first BeginInit, true between BeginInit and EndInit, and false
        /// afterwards; only true counts as initializing.
        /// </summary>
        bool? _isInitializing;
        #endregion

        #region プロパティ
        /// <summary>
        /// 親ノード
        /// </summary>
        internal ExternalDeviceSettingTreeNode Parent
        {
            get { return _parent; }
            private set
            {
                _parent = value;
            }
        }

        /// <summary>
        /// 含有可能な設定値の型
        /// </summary>
        internal Type ComprisableType
        {
            get { return _comprisableType; }
            private set
            {
                _comprisableType = value;
            }
        }
        /// <summary>
        /// 設定値
        /// </summary>
        internal LPABR30TableSettingBase Source
        {
            get { return _source; }
            private set
            {
                _source = value;
            }
        }

        /// <summary>
        /// 表示順
        /// </summary>
        internal int DisplayOrder
        {
            get { return _displayOrder; }
            private set
            {
                _displayOrder = value;
            }
        }

        /// <summary>
        /// 子ノード
        /// </summary>
        public ExternalDeviceSettingTreeNodeCollection Children
        {
            get
            {
                return _children;
            }
            private set
            {
                this.SetPropertyValue(value, ref _children, () =>
                {
                    _children?.Abandon(() =>
                    {
                        _children = null;
                    });
                });
            }
        }

        #endregion

        #region コンストラクタ
        public ExternalDeviceSettingTreeNode(LPABR30TableSettingBase source, int displayOrder)
        {
            // Left null, so when a source is given the display type name comes from the source's
            // runtime type.
            ComprisableType = null;
            Source = source;
            DisplayOrder = displayOrder;
        }
        #endregion

        #region ISupportInitialize メンバ

        /// <summary>
        /// 初期化
        /// </summary>
        public void BeginInit()
        {
            if (_isInitializing == true)
                throw new InvalidOperationException("Calls to BeginInit can't be nested.");
            _isInitializing = true;

            // With neither a comprisable type nor a source, no child collection is created.
            // AddChildren later adds nothing because Children stays null.
            if ((null == ComprisableType) && (null == Source))
                return;

            Children = new ExternalDeviceSettingTreeNodeCollection();
            Type type = ComprisableType;
            // The source's runtime type overrides ComprisableType, so the name reflects the
            // concrete setting class.
            if (null != Source)
                type = Source.GetType();
            if (null != type)
                DisplayTypeName = PropertyNameHelper.ToDisplayName(type);

            if (null != Source)
            {
                // Table children show their table number as the index and region children show
                // their region number. Any other source, such as the top-level table or region
                // setting, leaves DisplayIndex untouched.
                if (Source is LPABR30TableSettingChild table)
                {
                    DisplayIndex = table.TableNumber.ToString();
                }
                else if (Source is LPABR30RegionSettingChild region)
                {
                    DisplayIndex = region.RegionNumber.ToString();
                }
            }
        }

        /// <summary>
        /// 初期化完了
        /// </summary>
        public void EndInit()
        {
            if (_isInitializing != true)
                throw new NotSupportedException("Can't call EndInit without first calling BeginInit.");

            try
            {
                var s = Source;
            }
            finally
            {
                // The flag is reset in finally so that a later BeginInit is allowed again.
                _isInitializing = false;
            }
        }

        /// <summary>
        /// 子ノードを追加する
        /// </summary>
        /// <param name="childNodes"></param>
        internal void AddChildren(IEnumerable<ExternalDeviceSettingTreeNode> childNodes)
        {
            var col = Children;
            // IsNullOrEmpty skips a null or empty sequence. Without a Children collection from
            // BeginInit, the given nodes are dropped.
            if (null != col && !childNodes.IsNullOrEmpty())
            {
                col.Update(target =>
                {
                    foreach (var ne in childNodes)
                    {
                        ne.Parent = this;
                        // Each child gets this node as its parent and a level one deeper, e.g.
                        // level 1 under a level 0 node.
                        ne.Level = Level + 1;
                        target.Add(ne);
                    }
                });
                // Sorting after the batch puts the children in DisplayOrder order, whatever order
                // they were given in.
                col.Sort();
            }
        }
    }
    #endregion ISupportInitialize メンバ
}
