/*
 * One row of the privilege grid, built from an editable-setting definition and its current
 * setting. It exposes a display name, a category, watch and edit flags, and a read-only marker.
 * CanWatch and CanEdit raise change notifications, which the owning MarkingDataPrivilegeViewModel
 * listens for so it can persist the row.
 */
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// マーキング情報の各プロパティの設定状態を表すViewModelです。
    /// </summary>
    public class MarkingDataPropertyPrivilegeViewModel : ViewModelBase
    {
        /// <summary>
        /// 設定項目の統合ID
        /// </summary>
        private readonly uint _unifiedId = 0;

        /// <summary>
        /// 編集の可否
        /// </summary>
        private readonly bool _isReadOnly;

        /// <summary>
        /// 名称
        /// </summary>
        private readonly string _name = null;

        /// <summary>
        /// カテゴリ名
        /// </summary>
        private readonly string _categoryName;

        /// <summary>
        /// 参照権限のフラグ値
        /// </summary>
        private bool canWatch;

        /// <summary>
        /// 編集権限のフラグ値
        /// </summary>
        private bool canEdit;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="def">編集定義</param>
        /// <param name="setting">編集定義の設定</param>
        /// <param name="isCombineType">Objectオブジェクトの組み合わせでの定義か</param>
        public MarkingDataPropertyPrivilegeViewModel(AuthEditableSettingDefinition def, EditableSetting setting, bool isCombineType)
        {
            // Kept so the owner can find this row's definition again in the definition table.
            _unifiedId = def.UnifiedId;
            // IsReadOnly is the inverse of HasEditability. This class does not itself block writes
            // to CanEdit.
            _isReadOnly = !(def.HasEditability);
            var propName = def.GetPropertyDisplayName();
            // In combined mode the name becomes the owning class's display name joined with the
            // property name, and the category is empty. Otherwise the plain property name and its
            // category are used.
            if (isCombineType)
            {
                var parentTypeName = PropertyNameHelper.ToDisplayName(def.ClassType);
                _name = LocalizedDisplayNameAttribute.JoinDisplayNames(new[] { parentTypeName, propName });
                _categoryName = string.Empty;
            }
            else
            {
                _name = propName;
                _categoryName = def.GetCategoryDisplayName();
            }
            // A null setting leaves both flags false. The setters are used, so notifications are
            // raised during construction as well.
            CanWatch = setting?.IsBrowsable ?? false;
            CanEdit = setting?.IsEditable ?? false;
        }

        #region プロパティ

        /// <summary>
        /// 名称を取得します。
        /// </summary>
        [LocalizedDisplayName("Name")]
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// カテゴリ名を取得します。
        /// </summary>
        public string CategoryName
        {
            get
            {
                return _categoryName;
            }
        }

        /// <summary>
        /// 権限ありなしを取得または設定します。
        /// </summary>
        public bool CanWatch
        {
            get
            {
                return canWatch;
            }
            set
            {
                SetPropertyValue(value, ref canWatch, "CanWatch");
            }
        }

        /// <summary>
        /// 編集権限ありなしを取得または設定します。
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return canEdit;
            }
            set
            {
                SetPropertyValue(value, ref canEdit, "CanEdit");
            }
        }

        /// <summary>
        /// 編集権限の可否を取得します。
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
        }

        /// <summary>
        /// TAG_UNIFIED_IDを取得します。
        /// </summary>
        internal uint UnifiedId
        {
            // Read by the owner when looking up the definition to update.
            get
            {
                return _unifiedId;
            }
        }
        #endregion プロパティ
    }
}
