/*
 * Base class for system reservation setting view models. InternalRefreshContents rebuilds the
 * product parameter wrapper from an EnvironmentSetting and then hands it to the derived class's
 * RefreshDerivedContents, always in that order. A null setting or a missing SystemReserveSetting
 * clears the parameters to null, and the derived class then receives null.
 * ResolveDisplayableObject lets derived classes drop wrappers that have no property to show.
 */
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// システム予約設定画面ビューモデルの基底クラス
    /// </summary>
    public abstract class SystemReservationSettingViewModelBase : ViewModelBase
    {
        /// <summary>
        /// 新しいインスタンスを生成する
        /// </summary>
        protected SystemReservationSettingViewModelBase()
        {
        }

        /// <summary>
        /// 現在の製品パラメータ
        /// </summary>
        protected ManufactureSystemReserveInfo CurrentManufactureParameters
        {
            get { return GetChildren<ManufactureSystemReserveInfo>(); }
            // Stored as a child under its own property name.
            private set { SetChildren(value, nameof(CurrentManufactureParameters), false); }
        }

        /// <summary>
        /// プロパティの更新処理を実行する
        /// </summary>
        /// <param name="env">製品設定システム予約</param>
        internal void InternalRefreshContents(EnvironmentSetting env)
        {
            // The order matters, because the derived content reads the parameters that were just
            // replaced.
            RefreshManufactureParameters(env);
            RefreshDerivedContents(CurrentManufactureParameters);
        }

        /// <summary>
        /// 現在の製品パラメータを更新する
        /// </summary>
        /// <param name="env">製品設定システム予約</param>
        protected void RefreshManufactureParameters(EnvironmentSetting env)
        {
            var source = env?.SystemReserveSetting;
            if (source != null)
            {
                var newValue = new ManufactureSystemReserveInfo();
                // If initialization throws, the new wrapper is disposed, the exception propagates
                // and the previous parameters stay in place.
                try
                {
                    newValue.Initialize(source);
                }
                catch
                {
                    newValue.Dispose();
                    throw;
                }
                CurrentManufactureParameters = newValue;
            }
            else
            {
                CurrentManufactureParameters = null;
            }
        }

        /// <summary>
        /// 仕様に必要なバインドプロパティを初期化する
        /// </summary>
        /// <param name="info">現在の製品パラメータ</param>
        protected abstract void RefreshDerivedContents(ManufactureSystemReserveInfo info);

        /// <summary>
        /// <c>NameFilteredObject</c> インスタンスを、アクティブなプロパティが１つも存在しない場合は
        /// 破棄し、<c>NULL</c> を返す。
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>アクティブなプロパティが少なくとも１つ存在する場合はそのまま、それ以外は <c>NULL</c></returns>
        protected NameFilteredObject ResolveDisplayableObject(NameFilteredObject obj)
        {
            // The object is kept only when at least one current property descriptor exists.
            // Otherwise it is disposed here, so a caller that gets null back must not use the
            // object it passed in.
            if (PropertyNameHelper.GetCurrentPropertyDescriptors(obj).Any())
            {
                return obj;
            }
            obj?.Dispose();
            return null;
        }
    }
}
