/*
 * Hosts one ContentPresenter as the visual child of an adorner drawn over another element, so any
 * content can be shown above it. Setting Child swaps the registered visual child. Measure and
 * arrange pass the available size to that presenter and report back its size. The adorner ignores
 * hit testing and refuses drops, so the content never catches the mouse.
 */
namespace ZenlaLix.WPF.UserControls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Media;

	/// <summary>
	/// マウスのカーソル位置へ任意のコンテンツを表示する装飾レイヤーエレメント(Adorner)を表すクラス
	/// 参考：
	/// WPFのAdornerでマウスカーソル位置に任意のコンテンツを表示する
	/// https://atmarkit.itmedia.co.jp/fdotnet/dotnetgui/wpfadornermousecontent/wpfadornermousecontent.html
	/// </summary>
	public class ContentAdorner : Adorner
	{
		public ContentAdorner(UIElement adornedElement)
			: base(adornedElement)
		{
			// マウス操作を透過する
			this.IsHitTestVisible = false;

			// ドラッグアンドドロップを許可しない
			this.AllowDrop = false;
		}


		public ContentPresenter Child
		{
			get
			{
				return this._child;
			}

			set
			{
				// Detaching the old presenter first keeps the adorner holding at most one visual
				// child, matching VisualChildrenCount.
				if (this._child is not null)
				{
					this.RemoveVisualChild(this._child);
				}

				this._child = value;

				if (this._child is not null)
				{
					this.AddVisualChild(this._child);
				}
			}
		}


		protected override int VisualChildrenCount
		{
			get
			{
				return 1;
			}
		}


		protected override Visual GetVisualChild(int index)
		{
			if (index != 0)
			{
				throw (new ArgumentOutOfRangeException("index", "index isn't 0."));
			}

			return this._child;
		}


		protected override Size MeasureOverride(Size constraint)
		{
			if (this._child is null)
			{
				throw (new InvalidOperationException("_child is NULL."));
			}

			this._child.Measure(constraint);

			return this._child.DesiredSize;
		}


		protected override Size ArrangeOverride(Size finalSize)
		{
			if (this._child is null)
			{
				throw (new InvalidOperationException("_child is NULL."));
			}

			// The child is arranged at the adorner's top-left over the whole final size, and the
			// size returned is what the child actually took.
			var rect = new Rect(new Point(0.0, 0.0), finalSize);
			this._child.Arrange(rect);

			return new Size(this._child.ActualWidth, this._child.ActualHeight);
		}


		private ContentPresenter _child;
	}
}
