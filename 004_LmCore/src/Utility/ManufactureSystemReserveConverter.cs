/*
 * Hides reservation-info properties in the property grid when the machine described lacks the
 * hardware they depend on. A property marked with ZModuleExistConditionAttribute is hidden unless
 * the info option carries the zmo flag. One marked with LaserOscillatorKindConditionAttribute is
 * hidden when the laser type is 3. Everything else goes to the SortedPropertyConverter default.
 */
using System.ComponentModel;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 製造入出力予約ファイル情報のコンバーターです。
    /// </summary>
    public sealed class ManufactureSystemReserveConverter : SortedPropertyConverter
    {
        /// <inheritdoc/>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection descriptors, PropertyDescriptor descriptor)
        {
            // GetPropertyOwnerResolved unwraps a NameFilteredObject, so the checks also work when
            // the grid shows the object through that wrapper.
            if (GetPropertyOwnerResolved(value) is ManufactureSystemReserveInfo reserveInfo)
            {
                //zモジュール無い場合
                var zmoAttribute = CustomAttributeHelper.GetAttributeFrom<ZModuleExistConditionAttribute>(descriptor);
                if (zmoAttribute != null)
                {
                    //zモジュールの有無
                    int infooption = reserveInfo.GetInfoOption();
                    // The z-module check runs first and returns at once, so a property carrying
                    // both attributes is hidden by it before the laser type is read.
                    if (!HasZModule(infooption))
                    {
                        return new DynamicDisplayDescriptor(descriptor, false);
                    }
                }

                //発振器ユニットの有無
                var osciAttribute = CustomAttributeHelper.GetAttributeFrom<LaserOscillatorKindConditionAttribute>(descriptor);
                if (osciAttribute != null)
                {
                    //レーザー種類
                    int lasertype = reserveInfo.GetLaserType();
                    if (!HasOscillatorUnit(lasertype))
                    {
                        return new DynamicDisplayDescriptor(descriptor, false);
                    }
                }
            }

            return base.GetDynamicDisplayDescriptor(value, descriptors, descriptor);
        }

        /// <summary>
        /// zオプションフラグがあるか判定します。
        /// </summary>
        /// <param name="infoOption">情報オプション</param>
        /// <returns>true:zオプションあり、false:zオプションなし</returns>
        private bool HasZModule(int infoOption)
        {
            // HasFlag tests the zmo bit alone; other bits set in the info option do not affect the
            // result.
            var infoOptionFlag = (InfoOptionFlags)infoOption;
            return infoOptionFlag.HasFlag(InfoOptionFlags.zmo);
        }

        /// <summary>
        /// 発振器ユニットがあるか判定します
        /// </summary>
        /// <param name="laserType">レーザー種類</param>
        /// <returns>true:発振器あり、false:発振器なし</returns>
        private bool HasOscillatorUnit(int laserType)
        {
            // Only laser type 3 counts as having no oscillator unit; every other value counts as
            // having one.
            return !(3 == laserType);
        }
    }
}
