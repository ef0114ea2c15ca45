/*
 * Holds one DataGrid column's options as dependency properties, so each can be set or bound in
 * XAML, and is read by DataGridCellTemplateFactory when it builds a cell template. The factory
 * reads ValueMemberPath, CellTemplateType, AllowToolTip, ToolTipMemberPath, ValueToTextConverter,
 * TextTrimming, Margin and the two content alignments, and does not read the others. Nullable
 * properties default to null so an unset value differs from any real one, and string paths default
 * to an empty string. As a DependencyObject, an instance must be used on the thread that created
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenlaLix.WPF.Utilities
{
    ///<summary>DataGridColumnのテンプレートを生成する処理、およびスタイルを指定するクラスです。</summary>
    public class DataGridColumnSetting : DependencyObject
    {
        /// <summary>HeaderName プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty HeaderNameProperty
            = DependencyProperty.Register("HeaderName", typeof(string), typeof(DataGridColumnSetting), new PropertyMetadata(string.Empty));

        /// <summary>ValueMemberPath プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty ValueMemberPathProperty 
            = DependencyProperty.Register("ValueMemberPath", typeof(string), typeof(DataGridColumnSetting), new PropertyMetadata(string.Empty));

        /// <summary>AutoGenerateCellTemplate プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty AutoGenerateCellTemplateProperty 
            = DependencyProperty.Register("AutoGenerateCellTemplate", typeof(DataGridAutoGenerateCellTemplateMode), typeof(DataGridColumnSetting), new PropertyMetadata(DataGridAutoGenerateCellTemplateMode.EachColumn));

        /// <summary>CellTemplate プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty CellTemplateProperty 
            = DependencyProperty.Register("CellTemplate", typeof(DataTemplate), typeof(DataGridColumnSetting), new PropertyMetadata(null));

        /// <summary>CellTemplateSelector プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty CellTemplateSelectorProperty = DependencyProperty.Register("CellTemplateSelector", typeof(DataTemplateSelector), typeof(DataGridColumnSetting), new PropertyMetadata(null));
        
        /// <summary>CellEditingTemplate プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty CellEditingTemplateProperty 
            = DependencyProperty.Register("CellEditingTemplate", typeof(DataTemplate), typeof(DataGridColumnSetting), new PropertyMetadata(null));

        /// <summary>Width プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty WidthProperty 
            = DependencyProperty.Register("Width", typeof(DataGridLength?), typeof(DataGridColumnSetting), new PropertyMetadata(null));

        /// <summary>MinWidth プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty MinWidthProperty 
            = DependencyProperty.Register("MinWidth", typeof(double?), typeof(DataGridColumnSetting), new PropertyMetadata(null));

        /// <summary>MaxWidth プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty MaxWidthProperty 
            = DependencyProperty.Register("MaxWidth", typeof(double?), typeof(DataGridColumnSetting), new PropertyMetadata(null));
        
        /// <summary>AllowResize プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty AllowResizeProperty 
            = DependencyProperty.Register("AllowResize", typeof(bool?), typeof(DataGridColumnSetting), new PropertyMetadata(null));

        /// <summary>AllowSort プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty AllowSortProperty 
            = DependencyProperty.Register("AllowSort", typeof(bool?), typeof(DataGridColumnSetting), new PropertyMetadata(null));

        /// <summary>SortMemberPath プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty SortMemberPathProperty 
            = DependencyProperty.Register("SortMemberPath", typeof(string), typeof(DataGridColumnSetting), new PropertyMetadata(string.Empty));

        /// <summary>Margin プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty MarginProperty 
            = DependencyProperty.Register("Margin", typeof(Thickness?), typeof(DataGridColumnSetting), new PropertyMetadata(null));

        /// <summary>HorizontalContentAlignment プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty HorizontalContentAlignmentProperty 
            = DependencyProperty.Register("HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(DataGridColumnSetting), new PropertyMetadata(HorizontalAlignment.Left));

        /// <summary>VerticalContentAlignment プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty VerticalContentAlignmentProperty 
            = DependencyProperty.Register("VerticalContentAlignment", typeof(VerticalAlignment), typeof(DataGridColumnSetting), new PropertyMetadata(VerticalAlignment.Center));

        /// <summary>TextTrimming プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty TextTrimmingProperty 
            = DependencyProperty.Register("TextTrimming", typeof(TextTrimming), typeof(DataGridColumnSetting), new PropertyMetadata(TextTrimming.None));

        /// <summary>AllowToolTip プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty AllowToolTipProperty 
            = DependencyProperty.Register("AllowToolTip", typeof(bool), typeof(DataGridColumnSetting), new PropertyMetadata(false));

        /// <summary>ToolTipMemberPath プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty ToolTipMemberPathProperty 
            = DependencyProperty.Register("ToolTipMemberPath", typeof(string), typeof(DataGridColumnSetting), new PropertyMetadata(string.Empty));

        /// <summary>ValueToTextConverter プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty ValueToTextConverterProperty 
            = DependencyProperty.Register("ValueToTextConverter", typeof(IValueConverter), typeof(DataGridColumnSetting), new PropertyMetadata(null));

        /// <summary>CellTemplateType プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty CellTemplateTypeProperty 
            = DependencyProperty.Register("CellTemplateType", typeof(Type), typeof(DataGridColumnSetting), new PropertyMetadata(null));

        ///<summary>DataGridColumnSettingクラスの新しいインスタンスを初期化します。</summary>
        public DataGridColumnSetting()
        {
        }

        ///<summary>列ヘッダーの文言を取得または設定します。</summary>
        public string HeaderName
        {
            // Defaults to an empty string, though the setter still accepts null.
            get { return (string)GetValue(HeaderNameProperty); }
            set { SetValue(HeaderNameProperty, value); }
        }

        ///<summary>セルに表示する値のパスを取得または設定します。</summary>
        public string ValueMemberPath
        {
            // Serves both as the property name the factory resolves on the row item or its type
            // and as the binding path for the displayed or selected value, so it must work in both
            // roles. A name the descriptor lookup cannot resolve makes the factory return no
            // template.
            get { return (string)GetValue(ValueMemberPathProperty); }
            set { SetValue(ValueMemberPathProperty, value); }
        }

        ///<summary>DataGridColumn の CellTemplateからEditingTemplateを自動作成するかどうかを表す値を取得または設定します。</summary>
        public DataGridAutoGenerateCellTemplateMode AutoGenerateCellTemplate
        {
            // Defaults to DataGridAutoGenerateCellTemplateMode.EachColumn.
            get { return (DataGridAutoGenerateCellTemplateMode)GetValue(AutoGenerateCellTemplateProperty); }
            set { SetValue(AutoGenerateCellTemplateProperty, value); }
        }

        /// <summary>セル／行ヘッダーの表示要素を生成する DataTemplate を取得または設定します。</summary>
        public DataTemplate CellTemplate
        {
            // Defaults to null; the factory builds its templates without consulting this value.
            get { return (DataTemplate)GetValue(CellTemplateProperty); }
            set { SetValue(CellTemplateProperty, value); }
        }
        
        ///<summary>セル／行ヘッダーの表示要素をダイナミックに生成する DataTemplateＳelector を取得または設定します。</summary>
        public DataTemplateSelector CellTemplateSelector
        {
            // Defaults to null.
            get { return (DataTemplateSelector)GetValue(CellTemplateSelectorProperty); }
            set { SetValue(CellTemplateSelectorProperty, value); }
        }

        ///<summary>セル編集用コントロールを生成する DataTemplate を取得または設定します。</summary>
        public DataTemplate CellEditingTemplate
        {
            // Defaults to null.
            get { return (DataTemplate)GetValue(CellEditingTemplateProperty); }
            set { SetValue(CellEditingTemplateProperty, value); }
        }

        ///<summary>列幅を取得または設定します。</summary>
        public DataGridLength? Width
        {
            // Nullable so that null, the default, can be told apart from every DataGridLength,
            // including Auto.
            get { return (DataGridLength?)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        ///<summary>列の最小幅を取得または設定します。</summary>
        public double? MinWidth
        {
            // MinWidth and MaxWidth default to null, which is distinct from zero or infinity.
            get { return (double?)GetValue(MinWidthProperty); }
            set { SetValue(MinWidthProperty, value); }
        }

        ///<summary>列の最大幅を取得または設定します。</summary>
        public double? MaxWidth
        {
            get { return (double?)GetValue(MaxWidthProperty); }
            set { SetValue(MaxWidthProperty, value); }
        }

        ///<summary>列のユーザー サイズ変更を許可するかどうかを取得または設定します。</summary>
        public bool? AllowResize
        {
            // A three-state flag: null, the default, is separate from an explicit true or false;
            // AllowSort below works the same way.
            get { return (bool?)GetValue(AllowResizeProperty); }
            set { SetValue(AllowResizeProperty, value); }
        }

        ///<summary>列のユーザー ソートを許可するかどうかを取得または設定します。</summary>
        public bool? AllowSort
        {
            get { return (bool?)GetValue(AllowSortProperty); }
            set { SetValue(AllowSortProperty, value); }
        }

        ///<summary>ソートの基準にするValueMemberPathを取得または設定します。nullの場合はValueMemberPathが基準となります。</summary>
        public string SortMemberPath
        {
            // Defaults to an empty string rather than null.
            get { return (string)GetValue(SortMemberPathProperty); }
            set { SetValue(SortMemberPathProperty, value); }
        }

        ///<summary>要素の外余白を取得または設定します。</summary>
        public Thickness? Margin
        {
            // When set, the factory applies it as the Padding of the TextBlock or ComboBox rather
            // than as a margin; null, the default, leaves the control's own padding.
            get { return (Thickness?)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        ///<summary>コントロールの水平方向のテキスト配置を表す値を取得または設定します。</summary>
        public HorizontalAlignment HorizontalContentAlignment
        {
            // Defaults to Left. In the text template it aligns the TextBlock within its cell grid;
            // in the ComboBox template it sets the ComboBox's HorizontalContentAlignment.
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        ///<summary>コントロールの垂直方向のテキスト配置を表す値を取得または設定します。</summary>
        public VerticalAlignment VerticalContentAlignment
        {
            // Defaults to Center and is used the same way as the horizontal value.
            get { return (VerticalAlignment)GetValue(VerticalContentAlignmentProperty); }
            set { SetValue(VerticalContentAlignmentProperty, value); }
        }

        ///<summary>表示域に対してテキスト領域がオーバーフローした場合に表示する TextTrimming を取得または設定します。</summary>
        public TextTrimming TextTrimming
        {
            // Defaults to None and is applied only to the text template's TextBlock.
            get { return (TextTrimming)GetValue(TextTrimmingProperty); }
            set { SetValue(TextTrimmingProperty, value); }
        }

        ///<summary>ToolTipの有効／無効を指定します。</summary>
        public bool AllowToolTip
        {
            // Defaults to false; only the text template adds a tooltip, so the ComboBox template
            // ignores this flag.
            get { return (bool)GetValue(AllowToolTipProperty); }
            set { SetValue(AllowToolTipProperty, value); }
        }

        ///<summary>ToolTipのValueMemberPathを取得または設定します。</summary>
        public string ToolTipMemberPath
        {
            // Defaults to an empty string and is read only when AllowToolTip is true.
            get { return (string)GetValue(ToolTipMemberPathProperty); }
            set { SetValue(ToolTipMemberPathProperty, value); }
        }

        ///<summary>表示値をStringに変換するコンバーターを取得または設定します。</summary>
        public IValueConverter ValueToTextConverter
        {
            // Shared by the value binding and the tooltip binding of the text template; the
            // ComboBox template does not use it. Null, the default, leaves those bindings with
            // their default conversion.
            get { return (IValueConverter)GetValue(ValueToTextConverterProperty); }
            set { SetValue(ValueToTextConverterProperty, value); }
        }

        ///<summary>CellTemplateのType型を取得または設定します。</summary>
        public Type CellTemplateType
        {
            // Only typeof(string) changes the factory's behaviour: it forces the text template and
            // skips the property lookup. Any other Type, or null, lets the property's
            // TypeConverter decide between text and ComboBox.
            get { return (Type)GetValue(CellTemplateTypeProperty); }
            set { SetValue(CellTemplateTypeProperty, value); }
        }
    }
}
