/*
 * Builds DataGrid cell DataTemplates in code from a DataGridColumnSetting and either the type or
 * the instance of the row item, and also works out a collection's element type for callers. Both
 * CreateCellTemplate overloads follow the same path. A CellTemplateType of string forces a plain
 * text template. Otherwise the property named by ValueMemberPath is looked up as a
 * PropertyDescriptor, and ChoiceNonEditableCellTemplate picks a ComboBox template when the
 * property's TypeConverter offers standard values, and a TextBlock template when it does not. The
 * factory keeps no state, so one instance can serve any number of calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using LmCore.Utility;
using Navi.Utilities;

namespace ZenlaLix.WPF.Utilities
{
    ///<summary>DataGridのセルテンプレートを生成するクラスです。</summary>
    ///<remarks>XAMLの記述を可能な限り減らし、ダイナミックに生成します。</remarks>
    internal class DataGridCellTemplateFactory
    {
        ///<summary>DataGridCellTemplateFactoryクラスの新しいインスタンスを初期化します。</summary>
        internal DataGridCellTemplateFactory()
        {
        }

        ///<summary>指定したコレクションの要素の型を取得します。</summary>
        ///<param name="list">コレクション。</param>
        ///<param name="searchCollectionView">コレクションのビューを検索するとき true。</param>
        ///<returns>取得した型。取得できない場合は null。</returns>
        internal Type GetListElementType(IEnumerable list, bool searchCollectionView = true)
        {
            // Example: a List<Person> implements IEnumerable<Person>, so Person is returned. A
            // null list, or one with neither an IEnumerable<T> interface nor a collection view,
            // yields null.
            if (null != list)
            {
                Type list_Type = list.GetType();

                // Only generic IEnumerable<> interfaces count; if the type implements several, the
                // first one GetInterfaces reports wins.
                Type target = (list_Type.GetInterfaces() ?? new Type[0]).Where(i => i.IsGenericType).Where(i => i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).FirstOrDefault();
                if (null != target)
                {
                    Type[] argumentTypes = target.GetGenericArguments() ?? new Type[0];
                    if (null != argumentTypes && 1 == argumentTypes.Length)
                        return argumentTypes.First();
                }

                //IEnumerable<>を実装していない場合で、ビューの場合はソースのコレクションから型を取得する。
                if (searchCollectionView && typeof(ICollectionView).IsInstanceOfType(list))
                {
                    // A collection view such as ListCollectionView implements only the non-generic
                    // IEnumerable, so its SourceCollection is searched instead. The recursive call
                    // passes false, so at most one level of views is unwrapped.
                    ICollectionView view = list as ICollectionView;
                    if (null != view && null != view.SourceCollection)
                        return GetListElementType(view.SourceCollection, false);
                }
            }

            return null;
        }

        ///<summary>DataGridのセルテンプレートを生成します。</summary>
        ///<param name="itemType">コレクションの要素の型。</param>
        ///<param name="setting">DataGridColumnSetting クラスのインスタンス。</param>
        ///<param name="isReadOnly">テンプレートが読み取り専用の場合は true。それ以外は false。</param>
        ///<returns>生成したテンプレート。生成できない場合は null。</returns>
        internal DataTemplate CreateCellTemplate(Type itemType, DataGridColumnSetting setting, out bool isReadOnly)
        {
            // isReadOnly becomes true only on the forced-text path below; every other path leaves
            // it false, including a ComboBox for a read-only property.
            isReadOnly = false;
            if ((null == itemType) || (null == setting))
                return null;

            //#51 任意の列タイプが指定されている場合は、それを優先する。
            if (typeof(string) == setting.CellTemplateType)
            {
                // A CellTemplateType of typeof(string) skips the property lookup, so the text
                // template is returned even when ValueMemberPath names no property of itemType.
                isReadOnly = true;

                return this.CreateTextBlockCellTemplate(setting);
            }

            
            //プロパティ情報を取得する。取得できないならば終了する。
            PropertyDescriptor descriptor = PropertyNameHelper.GetPropertyDescriptor(itemType, setting.ValueMemberPath);
            // A missing property, or one marked not browsable, gives null rather than a fallback
            // template, so callers must handle null.
            if (null == descriptor || !descriptor.IsBrowsable)
                return null;

            //テンプレートを選択する。
            ContextInformation context = new ContextInformation(descriptor, null);
            // The context carries no instance here because only the type is known; the other
            // overload passes the row item.
            return this.ChoiceNonEditableCellTemplate(setting, context);
        }

        ///<summary>DataGridのセルテンプレートを生成します。</summary>
        ///<param name="item">items の項目。</param>
        ///<param name="setting">DataGridColumnSetting クラスのインスタンス。</param>
        ///<returns>生成したテンプレート。生成できない場合は null。</returns>
        internal DataTemplate CreateCellTemplate(object item, DataGridColumnSetting setting)
        {
            // Works like the Type overload, but looks the property up from the row item itself and
            // passes that item into the context; it has no read-only output.
            if ((null == item) || (null == setting))
                return null;

            //#51 任意の列タイプが指定されている場合は、それを優先する。
            if (typeof(string) == setting.CellTemplateType)
            {
                return this.CreateTextBlockCellTemplate(setting);
            }

            //プロパティ情報を取得する。取得できないならば終了する。
            PropertyDescriptor descriptor = PropertyNameHelper.GetPropertyDescriptor(item, setting.ValueMemberPath);
            if (null == descriptor || !descriptor.IsBrowsable)
                return null;

            //テンプレートを選択する。
            ContextInformation context = new ContextInformation(descriptor, item);
            return this.ChoiceNonEditableCellTemplate(setting, context);
        }

        ///<summary>変更不可のテンプレートを選択します。</summary>
        ///<param name="setting">DataGridColumnSetting クラスのインスタンス。</param>
        ///<param name="context">ITypeDescriptorContext インターフェイスの実装クラスのインスタンス。</param>
        ///<returns>選択したテンプレート。</returns>
        private DataTemplate ChoiceNonEditableCellTemplate(DataGridColumnSetting setting, ITypeDescriptorContext context)
        {
            //テンプレートを選択する。
            if (!context.PropertyDescriptor.Converter.GetStandardValuesSupported())
                return this.CreateTextBlockCellTemplate(setting);
            else
                return this.CreateComboBoxCellTemplate(setting, context);
        }

        ///<summary>テキスト表示用のセルテンプレートを生成します。</summary>
        ///<param name="setting">DataGridColumnSetting クラスのインスタンス。</param>
        ///<returns>テキスト表示用のセルテンプレート。</returns>
        private DataTemplate CreateTextBlockCellTemplate(DataGridColumnSetting setting)
        {
            // A null setting is replaced by a default DataGridColumnSetting, so the template then
            // uses the default paths, alignments and trimming.
            DataGridColumnSetting s = setting ?? new DataGridColumnSetting();


            //Grid:
            //  PART_OuterGrid:
            //    Rectangle:
            //      PART_OuterRect:
            //    TextBlock:
            //      PART_TextBlock:
            FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));
            // The fixed PART_ names make the parts of a generated cell findable by name, so
            // renaming them affects anything that looks them up that way.
            grid.SetValue(FrameworkElement.NameProperty, "PART_OuterGrid");
            grid.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            grid.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Stretch);

            // The tooltip binds to ToolTipMemberPath, not ValueMemberPath, but reuses
            // ValueToTextConverter, so that converter receives the values of both members.
            if (s.AllowToolTip)
            {
                Binding tooltip_Binding = new Binding(s.ToolTipMemberPath) { Mode = BindingMode.OneWay, Converter = s.ValueToTextConverter };
                grid.SetBinding(FrameworkElement.ToolTipProperty, tooltip_Binding);
            }

            FrameworkElementFactory rectangle = new FrameworkElementFactory(typeof(Rectangle));
            rectangle.SetValue(FrameworkElement.NameProperty, "PART_OuterRect");
            rectangle.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            rectangle.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Stretch);
            // A Transparent fill, unlike no fill, takes part in hit testing, so the whole cell
            // area receives mouse input, such as hovering for the grid's tooltip, and not only the
            // drawn text.
            rectangle.SetValue(Shape.FillProperty, Brushes.Transparent);

            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetValue(FrameworkElement.NameProperty, "PART_TextBlock");
            // TextTrimming and the alignments are copied into the template when it is built, so
            // later changes to the setting do not reach templates already created.
            text.SetValue(TextBlock.TextTrimmingProperty, s.TextTrimming);

            // The text binding is one-way, so this template only displays the value and never
            // writes back to the item.
            Binding text_Binding = new Binding(s.ValueMemberPath) { Mode = BindingMode.OneWay, Converter = s.ValueToTextConverter };
            text.SetBinding(TextBlock.TextProperty, text_Binding);

            // The setting's Margin becomes the TextBlock's Padding and is applied only when it has
            // a value; otherwise the default padding remains.
            if (s.Margin.HasValue)
                text.SetValue(TextBlock.PaddingProperty, s.Margin);
            // The content alignments position the TextBlock itself inside the stretched grid
            // rather than aligning text within it.
            text.SetValue(FrameworkElement.HorizontalAlignmentProperty, s.HorizontalContentAlignment);
            text.SetValue(FrameworkElement.VerticalAlignmentProperty, s.VerticalContentAlignment);
            
            // The rectangle is appended first so it sits beneath the TextBlock in the grid's
            // drawing order.
            grid.AppendChild(rectangle);
            grid.AppendChild(text);

            return new DataTemplate() { VisualTree = grid };
        }

        ///<summary>コンボボックス表示用のセルテンプレートを生成します。</summary>
        ///<param name="setting">DataGridColumnSetting クラスのインスタンス。</param>
        ///<param name="context">ITypeDescriptorContext インターフェイスの実装クラスのインスタンス。</param>
        ///<returns>コンボボックス表示用のセルテンプレート。</returns>
        private DataTemplate CreateComboBoxCellTemplate(DataGridColumnSetting setting, ITypeDescriptorContext context)
        {
            DataGridColumnSetting s = setting ?? new DataGridColumnSetting();

            FrameworkElementFactory combo = new FrameworkElementFactory(typeof(ComboBox));
            combo.SetValue(FrameworkElement.NameProperty, "PART_ComboBox");
            combo.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            combo.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Stretch);

            // The items come from an ObjectDataProvider built from the descriptor context; a
            // binding whose Source is a data provider uses the provider's Data, which becomes the
            // ComboBox's list.
            ObjectDataProvider source = StandardValuesProvider.CreateObjectDataProvider(context);
            Binding source_Binding = new Binding() { Source = source, Mode = BindingMode.OneWay };
            combo.SetBinding(ItemsControl.ItemsSourceProperty, source_Binding);

            // Writable properties get a two-way binding updated on PropertyChanged, so picking an
            // item writes to the row item immediately.
            BindingMode combo_Mode = BindingMode.TwoWay;
            UpdateSourceTrigger combo_Trigger = UpdateSourceTrigger.PropertyChanged;

            //プロパティが読み取り専用の場合は、コンボボックスにその情報を通達し、バインディングも一方通行に変更する。
            if (context.PropertyDescriptor.IsReadOnly)
            {
                // A read-only property falls back to a one-way binding, so a selection change is
                // never pushed to the source.
                combo_Mode = BindingMode.OneWay;
                combo_Trigger = UpdateSourceTrigger.Default;
                combo.SetValue(ComboBox.IsReadOnlyProperty, true);
            }

            Binding combo_Binding = new Binding(s.ValueMemberPath) { Mode = combo_Mode, UpdateSourceTrigger = combo_Trigger };
            combo.SetBinding(Selector.SelectedValueProperty, combo_Binding);

            // Each item from the provider must expose DisplayText for the shown text and Value for
            // the value compared with the bound property when SelectedValue looks for the matching
            // entry.
            combo.SetValue(ItemsControl.DisplayMemberPathProperty, "DisplayText");
            combo.SetValue(Selector.SelectedValuePathProperty, "Value");
            combo.SetValue(Control.HorizontalContentAlignmentProperty, s.HorizontalContentAlignment);
            combo.SetValue(Control.VerticalContentAlignmentProperty, s.VerticalContentAlignment);

            // As in the text template, Margin is applied as the control's Padding only when it has
            // a value.
            if (s.Margin.HasValue)
                combo.SetValue(Control.PaddingProperty, s.Margin);

            return new DataTemplate() { VisualTree = combo };
        }
    }
}
