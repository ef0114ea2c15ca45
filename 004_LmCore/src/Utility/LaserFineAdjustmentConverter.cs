/*
 * Controls how the rise-adjustment property of a laser fine adjustment appears, based on the
 * current edit mode from the service locator. Other properties keep their existing flags, and
 * values of other types get null.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 立上り補正時間の自動設定のコンバーター
    /// </summary>
    internal class LaserFineAdjustmentConverter : SortedPropertyConverter
    {
        /// <summary>
        /// PropertyDescriptorの書き換えを行います。
        /// </summary>
        /// <param name="value">プロパティの値</param>
        /// <param name="properties">プロパティディスクリプタの集合</param>
        /// <param name="item">プロパティディスクリプタの要素</param>
        /// <returns>プロパティディスクリプタ 値が該当しない場合null</returns>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(Object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            if (value is LaserFineAdjustment)
            {
                // Starting from the descriptor's own flags leaves every property except rise
                // adjustment unchanged.
                var isBrowsable = item.IsBrowsable;
                var isReadOnly = item.IsReadOnly;
                if (item.Name == LaserFineAdjustment.RiseAdjustmentPropName)
                {
                    // 編集モード
                    switch (ServiceLocator.Instance.GetService<IEditModeProvider>()?.Mode)
                    {
                        case null:
                        case EditMode.Online:
                            break;
                        // バックアップ編集は編集不可
                        case EditMode.BackupEdit:
                            isReadOnly = true;
                            break;
                        // それ以外は非表示
                        default:
                            isBrowsable = false;
                            break;
                    }
                }
                return new DynamicDisplayDescriptor(item, isBrowsable, isReadOnly);
            }
            return null;
        }
    }
}
