/*
 * Rectangle figure whose start point is the object position, with width and height that can be
 * locked together by IsSquare. Disassemble turns it into four straight lines. With the defaults,
 * start (-30000, 20000) and size 60000 by 40000, the rectangle sits centred on the origin.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using LmData.Properties;
using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
	[TypeConverter(typeof(ClosedFigureConverter))]
	[Serializable]
	public class RectangleFigure : ClosedFigure
	{
		public RectangleFigure() : base("矩形")
		{
			FigureObjectType = FigureType.RECTANGLE;
			StartPointX = -30000;
			StartPointY = 20000;
			PathOffset = 0;
			Overlap = 0;
		}

		[TypeConverter(typeof(FixedPointConverter))]
		[ShiftableRange(typeof(int), "XPosStartMin", "XPosStartMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
		[FixedPoint(3)]
		[LocalizedCategoryName("FigureDrawInfoCat")]
		[PropertyOrder(0)]
		[LocalizedDisplayName("XPosStartName")]
		[LocalizedDescription("")]
		public int StartPointX
		{
			// StartPointX is the base PositionX, so setting it raises both the PositionX and the
			// StartPointX notifications.
			get
			{
				return PositionX;
			}
			set
			{
				PositionX = value;
				RaisePropertyChanged("StartPointX");
			}
		}

		[TypeConverter(typeof(FixedPointConverter))]
		[ShiftableRange(typeof(int), "YPosStartMin", "YPosStartMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
		[FixedPoint(3)]
		[LocalizedCategoryName("FigureDrawInfoCat")]
		[PropertyOrder(1)]
		[LocalizedDisplayName("YPosStartName")]
		[LocalizedDescription("")]
		public int StartPointY
		{
			get
			{
				return PositionY;
			}
			set
			{
				PositionY = value;
				RaisePropertyChanged("StartPointY");
			}
		}

		[TypeConverter(typeof(FixedPointConverter))]
		[ShiftableRange(0, 500000)]
		[FixedPoint(3)]
		[LocalizedCategoryName("FigureDrawInfoCat")]
		[PropertyOrder(3)]
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
				// While square mode is on, each width change copies into height and notifies both
				// properties.
				if (isSquare)
				{
					height = value;
					RaisePropertyChanged("Height");
				}
				RaisePropertyChanged("Width");
			}
		}

		[TypeConverter(typeof(FixedPointConverter))]
		[ShiftableRange(0, 500000)]
		[FixedPoint(3)]
		[LocalizedCategoryName("FigureDrawInfoCat")]
		[PropertyOrder(2)]
		public int Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
				if (isSquare)
				{
					width = value;
					RaisePropertyChanged("Width");
				}
				RaisePropertyChanged("Height");
			}
		}

		[LocalizedCategoryName("FigureDrawInfoCat")]
		[PropertyOrder(4)]
		public bool IsSquare
		{
			get
			{
				return isSquare;
			}
			set
			{
				isSquare = value;
				// When square mode is turned on, the larger side wins. With height 50000 and width
				// 30000, width becomes 50000; with equal sides, height is rewritten with the same
				// value.
				if (value)
				{
					if (height > width)
					{
						width = height;
						RaisePropertyChanged("Width");
					}
					else
					{
						height = width;
						RaisePropertyChanged("Height");
					}
				}
				RaisePropertyChanged("IsSquare");
			}
		}

		[Browsable(false)]
		public override bool IsConnectable
		{
			get
			{
				return false;
			}
		}

		internal IList<StraightLineFigure> Disassemble()
		{
			// The corners run from the start point, down by height, right by width, then back up
			// to the start Y. Defaults give (-30000,20000), (-30000,-20000), (30000,-20000),
			// (30000,20000).
			Point[] array = new Point[4];
			array[0] = new Point(StartPointX, StartPointY);
			array[1] = new Point(array[0].X, array[0].Y - height);
			array[2] = new Point(array[1].X + width, array[1].Y);
			array[3] = new Point(array[2].X, array[0].Y);
			Point point = array[0];
			double num = GeometryHelper.MdegToRad(Angle);
			// Every corner is rotated around the start point by Angle in millidegrees, so the
			// start corner itself stays fixed.
			for (int i = 0; i < 4; i++)
			{
				array[i] = GeometryHelper.RotatePoint(array[i], point, num);
			}
			StraightLineFigure[] array2 = new StraightLineFigure[4];
			for (int j = 0; j < 4; j++)
			{
				array2[j] = new StraightLineFigure
				{
					StartPoint = array[j],
					EndPoint = ((j < 3) ? array[j + 1] : array[0])
				};
			}
			return array2;
		}

		private bool isSquare;

		private int width = 60000;

		private int height = 40000;

		/// <summary>
		/// Height comes before Width here, matching their PropertyOrder values 2 and 3.
		/// </summary>
		private enum DisplayOrder
		{
			StartPointX,
			StartPointY,
			Height,
			Width,
			IsSquare
		}
	}
}
