/*
 * Base for table rows that carry a numeric Index and report validation errors through
 * IDataErrorInfo. Initialize sets Index from GetIndex and then fills the row's display through
 * RefreshContents. The whole-object Error comes from the selected setting, and per-column errors
 * are left to the subclass's GetPropertyError.
 */
using System.ComponentModel;
using LmCore.MarkingData;

namespace Navi.ViewModels
{
    /// <summary>
    /// <see cref="BindingSettingInfo"/>から生成され添え字を持つ機能設定のための情報
    /// </summary>
    public abstract class IndexedFunctionSettingBase : FunctionSettingInfoBase, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// 添え字
        /// </summary>
        private int _index;

        #endregion

        #region Methods

        /// <summary>
        /// 添え字を取得
        /// </summary>
        /// <param name="setting">編集中加工情報</param>
        /// <returns>添え字</returns>
        protected abstract int GetIndex(SettingBase setting);

        /// <summary>
        /// プロパティのエラー情報を取得
        /// </summary>
        /// <param name="columnName">プロパティ名</param>
        /// <returns>エラー情報</returns>
        protected abstract string GetPropertyError(string columnName);

        /// <summary>
        /// 最新情報で再描画
        /// </summary>
        /// <param name="setting">編集中加工情報</param>
        internal abstract void RefreshContents(SettingBase setting);

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected IndexedFunctionSettingBase()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// 添え字
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
            protected set
            {
                SetPropertyValue(value, ref _index);
            }
        }

        #endregion

        #region IDataErrorInfo メンバ

        /// <inheritdoc/>
        public string Error
        {
            get
            {
                // With no selected setting there is no error text, so an empty string is returned.
                if (SelectedObject == null)
                {
                    return string.Empty;
                }

                return SelectedObject.Error;
            }
        }

        /// <inheritdoc/>
        public string this[string columnName]
        {
            get
            {
                // Every column lookup is delegated, so the subclass decides which columns can show
                // errors.
                return GetPropertyError(columnName);
            }
        }

        #endregion

        /// <inheritdoc/>
        internal override void Initialize(SettingBase setting, bool isCommon)
        {
            base.Initialize(setting, isCommon);

            // Index is set before RefreshContents, so the row is complete in one pass. A null
            // setting skips both, which leaves Index at 0 and the contents unchanged.
            if (setting != null)
            {
                Index = GetIndex(setting);
                RefreshContents(setting);
            }
        }
    }
}
