/*
 * Draws half-transparent text over another UI element as an adorner. The constructor builds a Grid
 * holding a TextBlock once. The TextBlock is styled from the application's implicit TextBlock
 * style and the optional BaseFontSize and BaseFontFamily resources. The adorner then exposes that
 * grid as its single visual and logical child and sizes it to match the adorned element. Hit
 * testing and dropping are turned off, so mouse input reaches the element underneath.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ZenlaLix.WPF.UserControls
{
	public class TextBlockAdorner : Adorner
	{
		public TextBlockAdorner(UIElement adornedElement, string text, Thickness padding) : base(adornedElement)
		{
			this.adornment = this.CreateAdornment(text, padding);
			base.IsHitTestVisible = false;
			base.AllowDrop = false;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			if (this.adornment != null)
			{
				// The grid stretches to fill the whole arranged area, so the vertically centred
				// text is centred over the adorned element.
				this.adornment.Arrange(new Rect(finalSize));
			}
			return base.ArrangeOverride(finalSize);
		}

		protected override Size MeasureOverride(Size constraint)
		{
			if (this.adornment == null)
			{
				return base.MeasureOverride(constraint);
			}
			FrameworkElement frameworkElement = base.AdornedElement as FrameworkElement;
			FrameworkElement frameworkElement2 = frameworkElement;
			// Once the adorned element has been laid out, the adorner takes its exact size. Before
			// that, when the actual width or height is zero or the element is not a
			// FrameworkElement, it falls back to the text's own desired size.
			if (frameworkElement != null && ((frameworkElement2.ActualWidth > 0.0 && frameworkElement2.ActualHeight > 0.0)))
			{
				return new Size(frameworkElement2.ActualWidth, frameworkElement2.ActualHeight);
			}
			this.adornment.Measure(constraint);
			return this.adornment.DesiredSize;
		}

		protected override IEnumerator LogicalChildren
		{
			get
			{
				ArrayList arrayList = new ArrayList();
				if (this.adornment != null)
				{
					arrayList.Add(this.adornment);
				}
				return arrayList.GetEnumerator();
			}
		}

		public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
		{
			// Wraps the base transform in a group without adding any transform of its own.
			GeneralTransformGroup generalTransformGroup = new GeneralTransformGroup();
			generalTransformGroup.Children.Add(base.GetDesiredTransform(transform));
			return generalTransformGroup;
		}

		protected override Visual GetVisualChild(int index)
		{
			// The index is ignored. VisualChildrenCount reports 1 only when the adornment exists,
			// so index 0 is the only valid request.
			return this.adornment;
		}

		protected override int VisualChildrenCount
		{
			get
			{
				if (this.adornment != null)
				{
					return 1;
				}
				return 0;
			}
		}

		private FrameworkElement CreateAdornment(string text, Thickness padding)
		{
			Grid grid = new Grid
			{
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Stretch
			};
			// Basing the style on the app's implicit TextBlock style lets the label inherit
			// app-wide text settings. Without such a style, the label starts from an empty one.
			Style style = Application.Current.TryFindResource(typeof(TextBlock)) as Style;
			Style style2;
			Style style3 = style;
			if (style != null)
			{
				style2 = new Style(typeof(TextBlock), style3);
			}
			else
			{
				style2 = new Style(typeof(TextBlock));
			}
			TextBlock textBlock = new TextBlock
			{
				Text = text,
				Style = style2,
				Margin = padding,
				VerticalAlignment = VerticalAlignment.Center,
				Opacity = 0.5
			};
			// The font size is applied only when the resource is a double. A value of another
			// type, such as an int, is ignored.
			object obj = Application.Current.TryFindResource("BaseFontSize");
			if (obj is double)
			{
				double fontSize = (double)obj;
				textBlock.FontSize = fontSize;
			}
			FontFamily fontFamily = Application.Current.TryFindResource("BaseFontFamily") as FontFamily;
			if (fontFamily != null)
			{
				textBlock.FontFamily = fontFamily;
			}
			Grid.SetRow(textBlock, 0);
			Grid.SetColumn(textBlock, 0);
			grid.Children.Add(textBlock);
			return grid;
		}

		/// <summary>
		/// Default padding of 5 units on the left and right, with none on the top or bottom.
		/// </summary>
		public static readonly Thickness DefaultPadding = new Thickness(5.0, 0.0, 5.0, 0.0);
		private readonly FrameworkElement adornment;
	}
}
