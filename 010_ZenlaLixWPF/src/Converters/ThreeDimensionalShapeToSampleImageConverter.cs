/*
 * Picks a sample picture of a 3D marking surface from two bound values for a MultiBinding: the
 * shape type and the concave/convex setting. Convert finds the first value of each enum type among
 * the inputs, and ConvertToImageKey combines them into a private SampleImageKey. ConvertToImage
 * then resolves that key through a shared cache and the URI table, and ResourceHelper loads the
 * image. Combinations with no picture map to Unknown, which has no URI. XAML uses share one lazily
 * created instance and its cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using LmCore.Utility;
using LmEnum = LmCore.MarkingData;
using Navi.Utilities;

namespace ZenlaLix.WPF.Converters
{
	/// <summary>
	/// 立体図形の種類とモード図形の凹凸状態の設定から、サンプル画像を取得する
	/// </summary>
	[MarkupExtensionReturnType(typeof(IMultiValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public class ThreeDimensionalShapeToSampleImageConverter : MarkupExtension, IMultiValueConverter
	{
		private static ThreeDimensionalShapeToSampleImageConverter _instance;
		/// <summary>
		/// Per-key images built by ConvertToImage, shared by every binding through the single
		/// instance.
		/// </summary>
		private readonly Dictionary<SampleImageKey, ImageSource> _cachedImages;
		/// <summary>
		/// One member per picture plus Unknown; only Unknown lacks a row in UriList.
		/// </summary>
		private enum SampleImageKey
		{
			Unknown,
			Plane,
			Cylinder_Concave,
			Cylinder_Convex,
			HorizontalCone_Concave,
			HorizontalCone_Convex,
			VerticalCone_Concave,
			VerticalCone_Convex,
			Sphere_Concave,
			Sphere_Convex
		}

		private static readonly IDictionary<SampleImageKey, Uri> UriList = new Dictionary<SampleImageKey, Uri>
		{
			{ SampleImageKey.Plane, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/sample_plane.png", UriKind.Absolute) },
			{ SampleImageKey.Cylinder_Concave, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/sample_cylinder_concave.png", UriKind.Absolute) },
			{ SampleImageKey.Cylinder_Convex, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/sample_cylinder_convex.png", UriKind.Absolute) },
			{ SampleImageKey.HorizontalCone_Concave, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/sample_horizontal_cone_concave.png", UriKind.Absolute) },
			{ SampleImageKey.HorizontalCone_Convex, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/sample_horizontal_cone_convex.png", UriKind.Absolute) },
			{ SampleImageKey.VerticalCone_Concave, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/sample_vertical_cone_concave.png", UriKind.Absolute) },
			{ SampleImageKey.VerticalCone_Convex, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/sample_vertical_cone_convex.png", UriKind.Absolute) },
			{ SampleImageKey.Sphere_Concave, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/sample_sphere_concave.png", UriKind.Absolute) },
			{ SampleImageKey.Sphere_Convex, new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/sample_sphere_convex.png", UriKind.Absolute) },
		};

		public ThreeDimensionalShapeToSampleImageConverter()
		{
			_cachedImages = new Dictionary<SampleImageKey, ImageSource>();
		}



		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return _instance ?? (_instance = new ThreeDimensionalShapeToSampleImageConverter());
		}

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values != null)
			{
				// OfType filters by type rather than position, so the bindings may come in either
				// order. Values such as DependencyProperty.UnsetValue from a binding not yet
				// resolved are skipped.
				var shapes = values.OfType<LmEnum.ThreeDimensionalShapeType>();
				var concaves = values.OfType<LmEnum.ConcaveConvexType>();

				// Both values are needed even for Plane, whose picture ignores the concave
				// setting; until both arrive, Binding.DoNothing keeps the current image.
				if (shapes.Any() && concaves.Any())
				{
					var shape = shapes.First();
					var concave = concaves.First();

					var key = ConvertToImageKey(shape, concave);
					return ConvertToImage(key);
				}
			}

			return Binding.DoNothing;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		private SampleImageKey ConvertToImageKey(LmEnum.ThreeDimensionalShapeType shapeType, LmEnum.ConcaveConvexType ccType)
		{
			switch (shapeType)
			{
				// Plane returns before the concave/convex value is read, so any setting gives
				// sample_plane.png.
				case LmEnum.ThreeDimensionalShapeType.Plane:
					return SampleImageKey.Plane;
				case LmEnum.ThreeDimensionalShapeType.Cylinder:
					// Example: Cylinder with Concave yields Cylinder_Concave, which UriList maps
					// to sample_cylinder_concave.png; a concave value other than Convex or Concave
					// breaks out to Unknown.
					switch (ccType)
					{
						case LmEnum.ConcaveConvexType.Convex:
							return SampleImageKey.Cylinder_Convex;
						case LmEnum.ConcaveConvexType.Concave:
							return SampleImageKey.Cylinder_Concave;
					}
					break;
				case LmEnum.ThreeDimensionalShapeType.HorizontalCone:
					switch (ccType)
					{
						case LmEnum.ConcaveConvexType.Convex:
							return SampleImageKey.HorizontalCone_Convex;
						case LmEnum.ConcaveConvexType.Concave:
							return SampleImageKey.HorizontalCone_Concave;
					}
					break;
				case LmEnum.ThreeDimensionalShapeType.VerticalCone:
					switch (ccType)
					{
						case LmEnum.ConcaveConvexType.Convex:
							return SampleImageKey.VerticalCone_Convex;
						case LmEnum.ConcaveConvexType.Concave:
							return SampleImageKey.VerticalCone_Concave;
					}
					break;
				case LmEnum.ThreeDimensionalShapeType.Sphere:
					switch (ccType)
					{
						case LmEnum.ConcaveConvexType.Convex:
							return SampleImageKey.Sphere_Convex;
						case LmEnum.ConcaveConvexType.Concave:
							return SampleImageKey.Sphere_Concave;
					}
					break;
			}

			// Reached for a shape not listed above or an unmatched concave/convex value.
			return SampleImageKey.Unknown;
		}

		private ImageSource ConvertToImage(SampleImageKey key)
		{
			// The factory yields null for Unknown, since it has no URI, and unlike
			// MarkingDataToIconConverter there is no fallback image.
			var image = _cachedImages.GetOrAdd(key, t =>
			{
				var uri = FindUri(key);

				if (null != uri)
				{
					var imageSource = ResourceHelper.CreateImage(uri);

					return imageSource;
				}

				return null;
			});

			return image;
		}

		private Uri FindUri(SampleImageKey key)
		{
			// The ContainsKey test makes Unknown return null instead of the indexer throwing
			// KeyNotFoundException.
			if (UriList != null && UriList.ContainsKey(key))
			{
				return UriList[key];
			}

			return null;
		}
	}
}
