/*
 * Spreads a set of tick labels evenly along one axis of the panel, horizontal by default. The
 * first label sits at the left edge or the bottom edge, and the last label at the opposite edge.
 * Setting Labels only raises a flag and, through AffectsArrange, schedules an arrange.
 * ArrangeOverride then rebuilds the children through UpdateLabels, using either a centred
 * TextBlock or LabelTemplate, and positions each child by its index. Rebuilding during arrange
 * means a zero-sized panel can put the rebuild off until it has an area.
 */
using System.Windows;
using System.Windows.Controls;
using Navi.Utilities;


namespace ZenlaLix.WPF.UserControls
{
    public class TickLabelsPanel : Panel
    {
        #region DependencyProperties

        /// <summary>
        /// 水平
        /// </summary>
        public static readonly DependencyProperty IsHorizontalProperty =
            DependencyProperty.Register(nameof(IsHorizontal), typeof(bool), typeof(TickLabelsPanel), new PropertyMetadata(true));

        /// <summary>
        /// ラベル
        /// </summary>
        public static readonly DependencyProperty LabelsProperty =
            DependencyProperty.Register(nameof(Labels), typeof(TickLabels), typeof(TickLabelsPanel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange, OnLabelsPropertyChanged));

        /// <summary>
        /// ラベル テンプレート
        /// </summary>
        public static readonly DependencyProperty LabelTemplateProperty =
            DependencyProperty.Register(nameof(LabelTemplate), typeof(DataTemplate), typeof(TickLabelsPanel), new PropertyMetadata(null));

        #endregion

        /// <summary>
        /// TickLabelsPanelを初期化する
        /// </summary>
        public TickLabelsPanel()
        {
        }

        #region Fields

        /// <summary>
        /// Set by OnLabelsChanged and cleared by the next ArrangeOverride that finds at least two
        /// labels, which then rebuilds the children.
        /// </summary>
        private bool isLabelsChanged;
        /// <summary>
        /// Size of the last arrange that called UpdateLabels; it only decides whether an empty
        /// panel should be rebuilt at a new size.
        /// </summary>
        private Size previousSize = new Size(0, 0);

        #endregion


        #region プロパティ

        public bool IsHorizontal
        {
            get => (bool)GetValue(IsHorizontalProperty);
            set => SetValue(IsHorizontalProperty, value);
        }

        public TickLabels Labels
        {
            get => (TickLabels)GetValue(LabelsProperty);
            set => SetValue(LabelsProperty, value);
        }
        private static void OnLabelsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TickLabelsPanel @this)
            {
                @this.OnLabelsChanged();
            }
        }

        public DataTemplate LabelTemplate
        {
            get => (DataTemplate)GetValue(LabelTemplateProperty);
            set => SetValue(LabelTemplateProperty, value);
        }

        #endregion


        #region 実装

        /// <summary>
        /// 演算結果のサイズを指定
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Each label is measured against the panel's whole available size, so its DesiredSize
            // is set before ArrangeOverride centres it on its tick.
            foreach (UIElement tickLabel in Children)
            {
                tickLabel.Measure(availableSize);
            }

            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Arrangeのオーバーライド
        /// </summary>
        /// <param name="arrangeBounds"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (Labels != null)
            {
                // n is the number of gaps between ticks; with fewer than two labels nothing is
                // rebuilt or arranged.
                int n = Labels.Count - 1;
                if (0 < n)
                {
                    bool willUpdate = false;

                    // A rebuild follows a Labels change. As a fallback it also runs when the panel
                    // has a positive size that differs from the last rebuild and has no children,
                    // for example after a change that arrived while the panel was zero-sized and
                    // UpdateLabels did nothing.
                    if (isLabelsChanged)
                    {
                        willUpdate = true;
                        isLabelsChanged = false;
                    }
                    else if (0 < arrangeBounds.Height && 0 < arrangeBounds.Width
                        && !arrangeBounds.Equals(previousSize) && Children.Count == 0)
                    {
                        willUpdate = true;
                    }

                    if (willUpdate)
                    {
                        UpdateLabels(arrangeBounds);
                        previousSize = arrangeBounds;
                    }

                    int count = 0;

                    double size = IsHorizontal ? arrangeBounds.Width : arrangeBounds.Height;
                    foreach (FrameworkElement tickLabel in Children)
                    {
                        double x = 0;
                        double y = 0;

                        // Horizontal example: 5 labels across a width of 200 give n = 4 and ticks
                        // at 0, 50, 100, 150 and 200, so a label 20 wide on the second tick gets x
                        // = 40.
                        double tickSize = (count / (double)n) * size;
                        count++;
                        double w = tickLabel.DesiredSize.Width;
                        double h = tickLabel.DesiredSize.Height;
                        if (IsHorizontal)
                        {
                            x = tickSize - w / 2.0;
                            y = arrangeBounds.Height / 2.0 - h / 2.0;
                        }
                        else
                        {
                            x = arrangeBounds.Width / 2.0 - w / 2.0;
                            // Vertical layout counts from the bottom: the first label is centred
                            // at y = size and the last at y = 0.
                            y = size - tickSize - h / 2.0;
                        }

                        // Casting to int truncates toward zero, so -10.5 becomes -10 and every
                        // label lands on a whole pixel.
                        Point point = new Point((int)x, (int)y);
                        // The rectangle keeps each label at its desired width and height.
                        Point point2 = new Point(point.X + w, point.Y + h);
                        tickLabel.Arrange(new Rect(point, point2));
                    }                    
                }
            }

            return base.ArrangeOverride(arrangeBounds);
        }

        /// <summary>
        /// Labels、またはサイズが変更されたときの処理
        /// </summary>
        /// <param name="size"></param>
        private void UpdateLabels(Size size)
        {
            // A zero-sized area leaves the existing children untouched.
            if (0 < size.Height && 0 < size.Width)
            {
                Children.Clear();

                if (Labels != null)
                {
                    // Each label item is read as a string. Without LabelTemplate it becomes a
                    // centred TextBlock; with a template, the template's root receives the string
                    // as its DataContext.
                    foreach (string label in Labels)
                    {
                        FrameworkElement child;
                        if (LabelTemplate == null)
                        {
                            child = new TextBlock()
                            {
                                Text = label,
                                TextAlignment = TextAlignment.Center,
                            };
                        }
                        else
                        {
                            child = LabelTemplate.LoadContent() as FrameworkElement;
                            if (child != null)
                            {
                                child.DataContext = label;
                            }
                        }

                        // A template whose root is not a FrameworkElement yields null and that
                        // label is skipped, so later children take the earlier tick positions.
                        if (child != null)
                        {
                            child.Visibility = Visibility.Visible;
                            Children.Add(child);
                        }
                    }
                }
            }
        }

        private void OnLabelsChanged()
        {
            // Only marks the change; the rebuild waits for the arrange that AffectsArrange
            // schedules.
            isLabelsChanged = true;
        }

        #endregion
    }
}
