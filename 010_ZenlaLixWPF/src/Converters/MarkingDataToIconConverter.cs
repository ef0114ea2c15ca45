/*
 * Maps a marking element's runtime Type to its icon image for a binding. Convert accepts only a
 * Type object, ConvertToImage looks in a per-type cache, and on a miss FindUri picks a pack URI
 * from the static table, first by exact type and then by the first listed base type, before
 * ResourceHelper loads it. Types with no entry, or whose image cannot be created, get the fallback
 * icon. XAML uses share one lazily created instance, so the cache is shared across all uses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using LmCore.Utility;
using Navi.Utilities;

namespace ZenlaLix.WPF.Converters
{
	using LmData = LmCore.MarkingData;

	/// <summary>
	/// マーキング構成要素に対応するアイコンへ変換するコンバータ
	/// </summary>
	[ValueConversion(typeof(Type), typeof(ImageSource))]
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	[Localizability(LocalizationCategory.NeverLocalize)]
	public sealed class MarkingDataToIconConverter : MarkupExtension, IValueConverter
	{
		private static MarkingDataToIconConverter _instance;
		/// <summary>
		/// Per-type images already resolved by ConvertToImage; every binding sees the same entries
		/// because the instance is shared.
		/// </summary>
		private readonly Dictionary<Type, ImageSource> _cachedImages;
		/// <summary>
		/// Fallback icon, created in the constructor and used for types that map to no image.
		/// </summary>
		private readonly ImageSource _undefinedImage;

		/// <summary>
		/// Type と画像データへの Uri のTableを定義
		/// </summary>
		/// <remarks>
		/// 目的の Type がこのリストにない場合は、undefinedImage の画像データが返される
		/// Key に指定する Type は FindUri() の処理に注意すること
		/// （リストからの検索処理が、登録した順番になっているため）
		/// </remarks>
		private static readonly IDictionary<Type, Uri> UriList = new Dictionary<Type, Uri>
		{
			{typeof(LmData.ObjectGroup), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/objectgroup_19x19.png", UriKind.Absolute)},
			{typeof(LmData.StraightLineFigure), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/38.png", UriKind.Absolute)},
			{typeof(LmData.PointIrradFigure), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/39.png", UriKind.Absolute)},
			{typeof(LmData.Figure), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/188.png", UriKind.Absolute)},
			{typeof(LmData.PointRadiationObject), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/point_radiation_22x22.png", UriKind.Absolute)},
			{typeof(LmData.PointRadiationElement), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/point_radiation_22x22.png", UriKind.Absolute)},
			{typeof(LmData.TextObject), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/text_19x19.png", UriKind.Absolute)},
			{typeof(LmData.LookupTextObject), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/text_19x19.png", UriKind.Absolute)},
			{typeof(LmData.OneDimBarcodeObject), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/barcode_19x19.png", UriKind.Absolute)},
			{typeof(LmData.GS1DataBarObject), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/barcode_19x19.png", UriKind.Absolute)},
			{typeof(LmData.BarcodeObject), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/qrcode_19x19.png", UriKind.Absolute)},
			{typeof(LmData.LogoObject), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/graphics_19x19.png", UriKind.Absolute)},
			{typeof(LmData.TrueTypeObject), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/truetype_22x22.png", UriKind.Absolute)},
			{typeof(LmData.CustomShapeObject), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/graphics_19x19.png", UriKind.Absolute)},  // QRコードを使う場合は注意
			{typeof(LmData.CustomShapeElement), new Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/graphics_19x19.png", UriKind.Absolute)},
		};

		public MarkingDataToIconConverter()
		{
			_cachedImages = new Dictionary<Type, ImageSource>();

			_undefinedImage = ResourceHelper.CreateImage(
						new System.Uri("pack://application:,,,/LaserMarkerNAVIsmart;component/Assets/Images/0a.png", System.UriKind.Absolute)
					);

		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// The instance XAML creates only returns the static one, so its own cache and fallback
			// image go unused after this call.
			return _instance ?? (_instance = new MarkingDataToIconConverter());
		}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (null != value)
			{
				// The binding must supply a Type object, not a marking instance; an instance fails
				// this cast and falls through to UnsetValue, so the binding uses its fallback or
				// default value.
				var type = value as Type;

				if (null != type)
				{
					return ConvertToImage(type);
				}
			}

			return DependencyProperty.UnsetValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Typeを Uri へ変換し、Uriから dll 内のリソースデータへ変換する
		/// </summary>
		/// <param name="type">変換対象の Type</param>
		/// <returns>変換された URI の画像データ</returns>
		private ImageSource ConvertToImage(Type type)
		{
			// The factory substitutes _undefinedImage when FindUri finds no entry or CreateImage
			// gives null.
			var item = _cachedImages.GetOrAdd(type, t => {

				var uri = FindUri(type);
				ImageSource img = null;

				if (null != uri)
				{
					img = ResourceHelper.CreateImage(uri);
				}

				return img ?? _undefinedImage;
			});

			return item;
		}

		/// <summary>
		/// 引数 type に対応する値を UriList から探す
		/// </summary>
		/// <param name="type">検査対象の Type</param>
		/// <returns>探した結果</returns>
		private Uri FindUri(Type type)
		{
			if (UriList != null)
			{
				// 完全一致
				if (UriList.ContainsKey(type))
				{
					return UriList[type];
				}

				// 親の型から探す検索処理
				foreach (var item in UriList)
				{
					// The scan stops at the first key assignable from the type, in the
					// dictionary's enumeration order. A subclass of TextObject with no row of its
					// own gets text_19x19.png, unless an earlier key such as ObjectGroup or Figure
					// is also one of its bases.
					if (item.Key.IsAssignableFrom(type))    // parentTypeインスタンスにtypeのインスタンスを代入できるか
					{
						return item.Value;
					}
				}
			}

			// Null here sends ConvertToImage to the fallback icon.
			return null;
		}
	}
}
