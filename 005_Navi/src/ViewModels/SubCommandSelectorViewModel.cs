/*
 * Offers the valid SubCommand numbers of a Timing property as selectable characters.
 * CreateTargetCodes reads the property's RangeAttribute, turns every integer from its minimum to
 * its maximum into a char through the property's TypeConverter, and adds one SubCommandViewModel
 * per converted value to TargetCodes. SetDefaultSelectedCode then selects the item whose integer
 * Value equals the property's current value on the source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// LP Command Connection情報に含まれるTimingにおける、
    /// SubCommand番号を取得するサブ画面のビューモデルを表します。
    /// </summary>
    public class SubCommandSelectorViewModel : CharCodeSelectorViewModelBase<LPCommandConnection, SubCommandViewModel>
    {
        #region コンストラクタ
        /// <summary>
        /// SubCommandSelectorViewModelクラスの新しいインスタンスを生成します。
        /// </summary>
        public SubCommandSelectorViewModel()
        {
        }
        #endregion

        #region 機能

        /// <summary>
        /// プロパティの範囲属性を参照して、
        /// SubCommand情報の項目を計算して作成します。
        /// </summary>
        /// <param name="source">LP Command Connection情報</param>
        /// <param name="descriptor">作成元となるTiming情報のプロパティ</param>
        protected override void CreateTargetCodes(LPCommandConnection source, PropertyDescriptor descriptor)
        {
            var codes = TargetCodes;
            // Without a target collection there is nowhere to put items, so nothing is built.
            if (codes == null)
            {
                return;
            }

            var range = CustomAttributeHelper.GetAttributeFrom<RangeAttribute>(descriptor);
            // A property without a RangeAttribute produces no items.
            if (range != null)
            {
                var start = Convert.ToInt32(range.Minimum);
                // The count covers both ends; for a minimum of 1 and a maximum of 5, start is 1
                // and count is 5, giving 1 through 5, while a maximum below minimum minus one
                // makes Enumerable.Range throw.
                var count = Convert.ToInt32(range.Maximum) - Convert.ToInt32(range.Minimum) + 1;
                var values = Enumerable.Range(start, count);
                // The context carries the property and the source object so the converter can
                // convert each value in terms of that connection.
                var context = new ContextInformation(descriptor, source);
                var culture = CultureInfo.CurrentUICulture;
                var targetType = typeof(char);
                var subCommands = new List<SubCommandViewModel>();
                foreach (int i in values)
                {
                    // Values for which the converter reports no conversion to char are skipped.
                    if (descriptor.Converter.CanConvertTo(context, targetType))
                    {
                        var display = descriptor.Converter.ConvertTo(context, culture, i, targetType);
                        // The unboxing cast throws InvalidCastException if the converter returns
                        // anything other than a char.
                        var displayId = (char)display;
                        var subCommand = new SubCommandViewModel(displayId, i);
                        try
                        {
                            subCommand.Initialize();
                        }
                        catch
                        {
                            // An item whose Initialize fails is disposed before the exception is
                            // rethrown.
                            subCommand.Dispose();
                            throw;
                        }
                        subCommands.Add(subCommand);
                    }
                }
                // All items are added in one Update call, only after every conversion has
                // succeeded.
                codes.Update(target =>
                {
                    target.AddRange(subCommands);
                });
            }
        }

        /// <summary>
        /// LP Command Connection情報の、既定の選択済の設定を設定します。
        /// </summary>
        /// <param name="source">LP Command Connection情報</param>
        /// <param name="descriptor">作成元となるTiming情報のプロパティ</param>
        protected override void SetDefaultSelectedCode(LPCommandConnection source, PropertyDescriptor descriptor)
        {
            // The cast assumes the property holds an int; if no item has that value, SelectedCode
            // becomes null.
            var defaultValue = (int)descriptor.GetValue(source);
            SelectedCode = TargetCodes?.OfType<SubCommandViewModel>().FirstOrDefault(
                vm =>
                {
                    return (vm.Value == defaultValue);
                });
        }
        #endregion
    }
}
