/*
 * Models a DataMatrix barcode object whose symbol size, data mode and four per-region marking
 * pattern settings (quiet zone, dark module, light module, border) are edited through a property
 * grid. The constructor creates the four TwoDimCodePatternSetting instances and registers them
 * with the base through Add. The public wrapper properties forward each value to one of those
 * settings and raise a change notification under their own name. Symbol size is an index into two
 * parallel row/column tables, from which Column, Row and the display string list are derived.
 * IsValidText picks a character predicate from Kind and Mode, and Clone replaces the copied
 * pattern settings with fresh clones of this instance's ones.
 */
namespace LmCore.MarkingData
{
	using LmCore.Utility;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;

	/// <summary>
	/// DataMatrix オブジェクトを表します。
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(DataMatrixConverter))]
	[LocalizedDisplayName("ObjTypeBarDMName")]
	[TargetFunctionLimits(FunctionLimitKeys.FLK_BARCODE)]
	[CompatibilitySupport]
	public class DataMatrixObject : TwoDimBarcodeObject
	{
		/// <summary>
		/// Parallel tables indexed by SymbolSize: entry i gives the row and column count of one
		/// symbol size. Index 0 (0 × 0) stands for automatic sizing. Indices 1–19 are square sizes
		/// from 10 × 10 to 88 × 88, and indices 20–25 are the rectangular sizes 8 × 18, 8 × 32, 12
		/// × 26, 12 × 36, 16 × 36 and 16 × 48. Both arrays must keep the same length and order,
		/// because the static constructor, the SymbolSize setter and GetSymbolSize all read them by
		/// the same index.
		/// </summary>
		private static readonly int[] SYMBOL_ROW = { 0, 10, 12, 14, 16, 18, 20, 22, 24, 26, 32, 36, 40, 44, 48, 52, 64, 72, 80, 88, 8, 8, 12, 12, 16, 16 };
		private static readonly int[] SYMBOL_COL = { 0, 10, 12, 14, 16, 18, 20, 22, 24, 26, 32, 36, 40, 44, 48, 52, 64, 72, 80, 88, 18, 32, 26, 36, 36, 48 };
		/// <summary>
		/// Display strings aligned with the size tables and filled once by the static constructor;
		/// entry i describes SYMBOL_ROW[i] × SYMBOL_COL[i].
		/// </summary>
		private static readonly string[] symbolSizeList;
		/// <summary>
		/// Current index into the size tables. symbolColumn and symbolRow are written only together
		/// with it in the SymbolSize setter, so the three stay consistent. All three start at 0,
		/// which matches the automatic-size entry.
		/// </summary>
		private int symbolSizeIndex;
		private int symbolColumn;
		private int symbolRow;
		private DataMatrixMode encodeMode;
		/// <summary>
		/// One pattern setting per symbol region. Each is also registered in the base's settings
		/// collection, and Clone reassigns all four so a copy's fields point at the objects in its
		/// own collection.
		/// </summary>
		private TwoDimCodePatternSetting markModule;
		private TwoDimCodePatternSetting quietZone;
		private TwoDimCodePatternSetting spaceModule;
		private TwoDimCodePatternSetting border;

		static DataMatrixObject()
		{
			// Entry 0 is the localized automatic-size text instead of "0 × 0", so list index 0
			// lines up with SymbolSize index 0.
			var list = new List<string> { LmData.Properties.Resources.AutoSymbolSize };

			// Starts at 1 because index 0 was added above. For example, i = 20 adds "8 × 18", and
			// the finished list holds 26 strings.
			for (int i = 1; i < SYMBOL_COL.Length; i++)
				list.Add(string.Format("{0} × {1}", SYMBOL_ROW[i], SYMBOL_COL[i]));

			symbolSizeList = list.ToArray();
		}

		/// <summary>
		/// DataMatrixObject クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DataMatrixObject(BarcodeKind kind, IFunctionLimitChecker funcLimChecker = null)
			: base(kind, funcLimChecker)
		{
			// Each region gets its own setting tied to this object. Only the dark module passes
			// true as the second argument, and the dark and light modules share the same numeric
			// argument.
			this.quietZone = new TwoDimCodePatternSetting(this, false, 8752);
			this.markModule = new TwoDimCodePatternSetting(this, true, 33071);
			this.spaceModule = new TwoDimCodePatternSetting(this, false, 33071);
			this.border = new TwoDimCodePatternSetting(this, false, 33094);
			// Registration order is quiet zone, dark module, light module, border; Clone re-adds
			// its copies in the same order.
			this.Add(this.quietZone);
			this.Add(this.markModule);
			this.Add(this.spaceModule);
			this.Add(this.border);
		}

		/// <summary>
		/// 表示用コードのパターンの並び順を表す列挙体です。
		/// </summary>
		private enum DisplayOrder
		{
			// バーコード設定カテゴリ
			Mode = 100,
			/// <summary>
			/// The pattern members below have no explicit values and count up from 200: quiet zone
			/// 200–205, dark module 206–211, light module 212–217, border 218–223. Within each
			/// group the repeat count comes last, so the grid shows it after the three offsets even
			/// though its property is declared before them.
			/// </summary>
			SymbolSize = 101,

			// パターン分類カテゴリ
			// 余白
			QuietZoneEnabled = 200,
			QuietZonePatternCode,
			QuietZoneLaserPowerOffset,
			QuietZoneScanSpeedOffset,
			QuietZonePulseCycleOffset,
			QuietZoneRepeatPrintCount,

			// ダークモジュール
			MarkModuleEnabled,
			MarkModulePatternCode,
			MarkModuleLaserPowerOffset,
			MarkModuleScanSpeedOffset,
			MarkModulePulseCycleOffset,
			MarkModuleRepeatPrintCount,

			// ライトモジュール
			SpaceModuleEnabled,
			SpaceModulePatternCode,
			SpaceModuleLaserPowerOffset,
			SpaceModuleScanSpeedOffset,
			SpaceModulePulseCycleOffset,
			SpaceModuleRepeatPrintCount,

			// 境界線
			BorderEnabled,
			BorderPatternCode,
			BorderLaserPowerOffset,
			BorderScanSpeedOffset,
			BorderPulseCycleOffset,
			BorderRepeatPrintCount
		}

		/// <summary>
		/// シンボルサイズを表すインデックスを取得または設定します。
		/// </summary>
		[TypeConverter(typeof(DataMatrixSymbolSizeConverter))]
		[LocalizedCategoryName("BarcodeSettingCat")]
		[PropertyOrder((int)DisplayOrder.SymbolSize)]
		[LocalizedDisplayName("BarcodeSymbolSizeName")]
		public int SymbolSize
		{
			get { return this.symbolSizeIndex; }
			set
			{
				// The index must lie in 0–25; the table lookups below throw
				// IndexOutOfRangeException for other values. Setting 0 selects automatic size and
				// makes Column and Row 0, while setting 21 gives Row 8 and Column 32.
				this.symbolSizeIndex = value;
				this.symbolColumn = SYMBOL_COL[value];
				this.symbolRow = SYMBOL_ROW[value];
				RaisePropertyChanged("SymbolSize");
			}
		}

		/// <summary>
		/// DataMatrix のデータモードを取得または設定します。
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategoryName("BarcodeSettingCat")]
		[PropertyOrder((int)DisplayOrder.Mode)]
		[LocalizedDisplayName("BarcodeModeName")]
		public DataMatrixMode Mode
		{
			get { return this.encodeMode; }
			set
			{
				this.encodeMode = value;
				// The mode changes which characters IsValidText accepts. DoValidateInstance reacts
				// to the name "Mode" by also raising a Data notification.
				RaisePropertyChanged("Mode");
			}
		}

		/// <summary>
		/// Exposes the quiet-zone setting object itself, for code in this assembly that needs more
		/// than the forwarded values.
		/// </summary>
		internal TwoDimCodePatternSetting QuietZone
		{
			get { return this.quietZone; }
		}

		/// <summary>
		/// 余白の「有り／無し」を表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(BoolToOnOffConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.QuietZoneEnabled)]
		[LocalizedDisplayName("BarcodePatternEnabledName", new[] { "BarcodeQuietZoneName" })]
		[LocalizedDescription("")]
		public bool QuietZoneEnabled
		{
			// Every pattern property from here on has the same shape. The getter reads one member
			// of one of the four settings, and the setter writes it and raises a notification with
			// the property's own name, so that string must stay in step with the property name.
			// RefreshProperties.All on the Enabled properties asks the grid to re-read every
			// property after a change.
			get { return this.quietZone.Enabled; }
			set
			{
				this.quietZone.Enabled = value;
				RaisePropertyChanged("QuietZoneEnabled");
			}
		}

		/// <summary>
		/// 余白のパターンコードを取得または設定します。
		/// </summary>
		[MergableProperty(false)]
		[TypeConverter(typeof(PatternCodeConverter))]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.QuietZonePatternCode)]
		[LocalizedDisplayName("BarcodePatternCodeName", new[] { "BarcodeQuietZoneName" })]
		[LocalizedDescription("")]
		public int QuietZonePatternCode
		{
			get { return this.quietZone.PatternCode; }
			set
			{
				this.quietZone.PatternCode = value;
				RaisePropertyChanged("QuietZonePatternCode");
			}
		}

		/// <summary>
		/// 余白の繰り返しマーキング回数を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(0)]
		[ShiftableRange("TwoDimModuleRepeatCountMin", "TwoDimModuleRepeatCountMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.QuietZoneRepeatPrintCount)]
		[LocalizedDisplayName("OverwritingCountName", new[] { "BarcodeQuietZoneName" })]
		[LocalizedDescription("")]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
		public int QuietZoneRepeatPrintCount
		{
			// The setter stores the value as given. The FixedPoint and ShiftableRange attributes
			// are metadata for the converter and grid, and no check happens in this code.
			get { return this.quietZone.RepeatPrintCount; }
			set
			{
				this.quietZone.RepeatPrintCount = value;
				RaisePropertyChanged("QuietZoneRepeatPrintCount");
			}
		}

		/// <summary>
		/// 余白のレーザ出力オフセットを表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.QuietZoneLaserPowerOffset)]
		[LocalizedDisplayName("LaserPowerOffsetName", new[] { "BarcodeQuietZoneName" })]
		[LocalizedDescription("")]
		public int QuietZoneLaserPowerOffset
		{
			// The offset is kept as a plain int and passed through unchanged. Its fixed-point
			// presentation comes from FixedPointConverter and the FixedPoint attribute, not from
			// this accessor.
			get { return this.quietZone.LaserPowerOffset; }
			set
			{
				this.quietZone.LaserPowerOffset = value;
				RaisePropertyChanged("QuietZoneLaserPowerOffset");
			}
		}

		/// <summary>
		/// 余白の走査スピードオフセットを表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.QuietZoneScanSpeedOffset)]
		[LocalizedDisplayName("ScanSpeedOffsetName", new[] { "BarcodeQuietZoneName" })]
		[LocalizedDescription("")]
		public int QuietZoneScanSpeedOffset
		{
			get { return this.quietZone.ScanSpeedOffset; }
			set
			{
				this.quietZone.ScanSpeedOffset = value;
				RaisePropertyChanged("QuietZoneScanSpeedOffset");
			}
		}

		/// <summary>
		/// 余白のパルスサイクルオフセットを表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.QuietZonePulseCycleOffset)]
		[LocalizedDisplayName("PulseCycleOffsetName", new[] { "BarcodeQuietZoneName" })]
		[LocalizedDescription("")]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
		public int QuietZonePulseCycleOffset
		{
			// Like the repeat count, this property carries an extra TargetFunctionLimits key,
			// which the laser power and scan speed offsets do not.
			get { return this.quietZone.PulseCycleOffset; }
			set
			{
				this.quietZone.PulseCycleOffset = value;
				RaisePropertyChanged("QuietZonePulseCycleOffset");
			}
		}

		/// <summary>
		/// Exposes the dark-module setting object itself, which the constructor created with true
		/// as its second argument.
		/// </summary>
		internal TwoDimCodePatternSetting MarkModule
		{
			get { return this.markModule; }
		}

		/// <summary>
		/// ダークモジュールの「有り／無し」を表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(BoolToOnOffConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.MarkModuleEnabled)]
		[LocalizedDisplayName("BarcodePatternEnabledName", new[] { "BarcodeDarkModuleName" })]
		[LocalizedDescription("")]
		public bool MarkModuleEnabled
		{
			// Same forwarding pattern as the quiet-zone group, targeting the dark-module setting.
			get { return this.markModule.Enabled; }
			set
			{
				this.markModule.Enabled = value;
				RaisePropertyChanged("MarkModuleEnabled");
			}
		}

		/// <summary>
		/// ダークモジュールのパターンコードを取得または設定します。
		/// </summary>
		[MergableProperty(false)]
		[TypeConverter(typeof(PatternCodeConverter))]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.MarkModulePatternCode)]
		[LocalizedDisplayName("BarcodePatternCodeName", new[] { "BarcodeDarkModuleName" })]
		[LocalizedDescription("")]
		public int MarkModulePatternCode
		{
			get { return this.markModule.PatternCode; }
			set
			{
				this.markModule.PatternCode = value;
				RaisePropertyChanged("MarkModulePatternCode");
			}
		}

		/// <summary>
		/// ダークモジュールの繰り返しマーキング回数を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(0)]
		[ShiftableRange("TwoDimModuleRepeatCountMin", "TwoDimModuleRepeatCountMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.MarkModuleRepeatPrintCount)]
		[LocalizedDisplayName("OverwritingCountName", new[] { "BarcodeDarkModuleName" })]
		[LocalizedDescription("")]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
		public int MarkModuleRepeatPrintCount
		{
			get { return this.markModule.RepeatPrintCount; }
			set
			{
				this.markModule.RepeatPrintCount = value;
				RaisePropertyChanged("MarkModuleRepeatPrintCount");
			}
		}

		/// <summary>
		/// ダークモジュールのレーザ出力オフセットを表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.MarkModuleLaserPowerOffset)]
		[LocalizedDisplayName("LaserPowerOffsetName", new[] { "BarcodeDarkModuleName" })]
		[LocalizedDescription("")]
		public int MarkModuleLaserPowerOffset
		{
			get { return this.markModule.LaserPowerOffset; }
			set
			{
				this.markModule.LaserPowerOffset = value;
				RaisePropertyChanged("MarkModuleLaserPowerOffset");
			}
		}

		/// <summary>
		/// ダークモジュールの走査スピードオフセットを表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.MarkModuleScanSpeedOffset)]
		[LocalizedDisplayName("ScanSpeedOffsetName", new[] { "BarcodeDarkModuleName" })]
		[LocalizedDescription("")]
		public int MarkModuleScanSpeedOffset
		{
			get { return this.markModule.ScanSpeedOffset; }
			set
			{
				this.markModule.ScanSpeedOffset = value;
				RaisePropertyChanged("MarkModuleScanSpeedOffset");
			}
		}

		/// <summary>
		/// ダークモジュールのパルスサイクルオフセットを表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.MarkModulePulseCycleOffset)]
		[LocalizedDisplayName("PulseCycleOffsetName", new[] { "BarcodeDarkModuleName" })]
		[LocalizedDescription("")]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
		public int MarkModulePulseCycleOffset
		{
			get { return this.markModule.PulseCycleOffset; }
			set
			{
				this.markModule.PulseCycleOffset = value;
				RaisePropertyChanged("MarkModulePulseCycleOffset");
			}
		}

		/// <summary>
		/// Exposes the light-module setting object itself.
		/// </summary>
		internal TwoDimCodePatternSetting SpaceModule
		{
			get { return this.spaceModule; }
		}

		/// <summary>
		/// ライトモジュールの「有り／無し」を表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(BoolToOnOffConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.SpaceModuleEnabled)]
		[LocalizedDisplayName("BarcodePatternEnabledName", new[] { "BarcodeLightModuleName" })]
		[LocalizedDescription("")]
		public bool SpaceModuleEnabled
		{
			// Same forwarding pattern as the quiet-zone group, targeting the light-module setting.
			get { return this.spaceModule.Enabled; }
			set
			{
				this.spaceModule.Enabled = value;
				RaisePropertyChanged("SpaceModuleEnabled");
			}
		}

		/// <summary>
		/// ライトモジュールのパターンコードを取得または設定します。
		/// </summary>
		[MergableProperty(false)]
		[TypeConverter(typeof(PatternCodeConverter))]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.SpaceModulePatternCode)]
		[LocalizedDisplayName("BarcodePatternCodeName", new[] { "BarcodeLightModuleName" })]
		[LocalizedDescription("")]
		public int SpaceModulePatternCode
		{
			get { return this.spaceModule.PatternCode; }
			set
			{
				this.spaceModule.PatternCode = value;
				RaisePropertyChanged("SpaceModulePatternCode");
			}
		}

		/// <summary>
		/// ライトモジュールの繰り返しマーキング回数を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(0)]
		[ShiftableRange("TwoDimModuleRepeatCountMin", "TwoDimModuleRepeatCountMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.SpaceModuleRepeatPrintCount)]
		[LocalizedDisplayName("OverwritingCountName", new[] { "BarcodeLightModuleName" })]
		[LocalizedDescription("")]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
		public int SpaceModuleRepeatPrintCount
		{
			get { return this.spaceModule.RepeatPrintCount; }
			set
			{
				this.spaceModule.RepeatPrintCount = value;
				RaisePropertyChanged("SpaceModuleRepeatPrintCount");
			}
		}

		/// <summary>
		/// ライトモジュールのレーザ出力オフセットを表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.SpaceModuleLaserPowerOffset)]
		[LocalizedDisplayName("LaserPowerOffsetName", new[] { "BarcodeLightModuleName" })]
		[LocalizedDescription("")]
		public int SpaceModuleLaserPowerOffset
		{
			get { return this.spaceModule.LaserPowerOffset; }
			set
			{
				this.spaceModule.LaserPowerOffset = value;
				RaisePropertyChanged("SpaceModuleLaserPowerOffset");
			}
		}

		/// <summary>
		/// ライトモジュールの走査スピードオフセットを表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.SpaceModuleScanSpeedOffset)]
		[LocalizedDisplayName("ScanSpeedOffsetName", new[] { "BarcodeLightModuleName" })]
		[LocalizedDescription("")]
		public int SpaceModuleScanSpeedOffset
		{
			get { return this.spaceModule.ScanSpeedOffset; }
			set
			{
				this.spaceModule.ScanSpeedOffset = value;
				RaisePropertyChanged("SpaceModuleScanSpeedOffset");
			}
		}

		/// <summary>
		/// ライトモジュールのパルスサイクルオフセットを表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.SpaceModulePulseCycleOffset)]
		[LocalizedDisplayName("PulseCycleOffsetName", new[] { "BarcodeLightModuleName" })]
		[LocalizedDescription("")]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
		public int SpaceModulePulseCycleOffset
		{
			get { return this.spaceModule.PulseCycleOffset; }
			set
			{
				this.spaceModule.PulseCycleOffset = value;
				RaisePropertyChanged("SpaceModulePulseCycleOffset");
			}
		}

		/// <summary>
		/// Exposes the border setting object itself.
		/// </summary>
		internal TwoDimCodePatternSetting Border
		{
			get { return this.border; }
		}

		/// <summary>
		/// 境界線の「有り／無し」を表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(BoolToOnOffConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.BorderEnabled)]
		[LocalizedDisplayName("TwoDimSpecifiedPattern", new[] { "BarcodeBorderName" })]
		[LocalizedDescription("")]
		public bool BorderEnabled
		{
			// The border's enabled flag uses a different display-name resource
			// (TwoDimSpecifiedPattern) from the other three groups, but forwards in the same way.
			get { return this.border.Enabled; }
			set
			{
				this.border.Enabled = value;
				RaisePropertyChanged("BorderEnabled");
			}
		}

		/// <summary>
		/// 境界線のパターンコードを取得または設定します。
		/// </summary>
		[MergableProperty(false)]
		[TypeConverter(typeof(PatternCodeConverter))]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.BorderPatternCode)]
		[LocalizedDisplayName("BarcodePatternCodeName", new[] { "BarcodeBorderName" })]
		[LocalizedDescription("")]
		public int BorderPatternCode
		{
			get { return this.border.PatternCode; }
			set
			{
				this.border.PatternCode = value;
				RaisePropertyChanged("BorderPatternCode");
			}
		}

		/// <summary>
		/// 境界線の繰り返し印字回数を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(0)]
		[ShiftableRange("TwoDimModuleRepeatCountMin", "TwoDimModuleRepeatCountMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.BorderRepeatPrintCount)]
		[LocalizedDisplayName("OverwritingCountName", new[] { "BarcodeBorderName" })]
		[LocalizedDescription("")]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
		public int BorderRepeatPrintCount
		{
			get { return this.border.RepeatPrintCount; }
			set
			{
				this.border.RepeatPrintCount = value;
				RaisePropertyChanged("BorderRepeatPrintCount");
			}
		}

		/// <summary>
		/// 境界線のレーザ出力オフセットを表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.BorderLaserPowerOffset)]
		[LocalizedDisplayName("LaserPowerOffsetName", new[] { "BarcodeBorderName" })]
		[LocalizedDescription("")]
		public int BorderLaserPowerOffset
		{
			get { return this.border.LaserPowerOffset; }
			set
			{
				this.border.LaserPowerOffset = value;
				RaisePropertyChanged("BorderLaserPowerOffset");
			}
		}

		/// <summary>
		/// 境界線の走査スピードオフセットを表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.BorderScanSpeedOffset)]
		[LocalizedDisplayName("ScanSpeedOffsetName", new[] { "BarcodeBorderName" })]
		[LocalizedDescription("")]
		public int BorderScanSpeedOffset
		{
			get { return this.border.ScanSpeedOffset; }
			set
			{
				this.border.ScanSpeedOffset = value;
				RaisePropertyChanged("BorderScanSpeedOffset");
			}
		}

		/// <summary>
		/// 境界線のパルスサイクルオフセットを表す値を取得または設定します。
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
		[LocalizedCategoryName("BarcodePatternCat")]
		[PropertyOrder((int)DisplayOrder.BorderPulseCycleOffset)]
		[LocalizedDisplayName("PulseCycleOffsetName", new[] { "BarcodeBorderName" })]
		[LocalizedDescription("")]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
		public int BorderPulseCycleOffset
		{
			get { return this.border.PulseCycleOffset; }
			set
			{
				this.border.PulseCycleOffset = value;
				RaisePropertyChanged("BorderPulseCycleOffset");
			}
		}

		/// <summary>
		/// DataMatrix オブジェクトの列数を取得します。
		/// </summary>
		[Browsable(false)]
		public int Column
		{
			// Derived from SymbolSize through SYMBOL_COL, so it is 0 while the automatic size
			// (index 0) is selected. It is hidden from the property grid.
			get { return this.symbolColumn; }
		}

		/// <summary>
		/// DataMatrix オブジェクトの行数を取得します。
		/// </summary>
		[Browsable(false)]
		public int Row
		{
			// Derived from SymbolSize through SYMBOL_ROW. It is 0 for the automatic size and, for
			// example, 12 for index 22 (12 × 26).
			get { return this.symbolRow; }
		}

		/// <summary>
		/// DataMatrix の余白として保持すべき最小セル数を取得します。
		/// </summary>
		public override int MinQuietCells
		{
			// A fixed minimum of one cell for this symbology, independent of symbol size and of
			// QuietZoneEnabled.
			get { return 1; }
		}

		/// <summary>
		/// シンボルサイズを表す文字列一覧を取得します。
		/// </summary>
		[Browsable(false)]
		internal static string[] SymbolSizeList
		{
			// Returns the shared static array itself, so callers see the same 26 entries in
			// SymbolSize index order.
			get { return DataMatrixObject.symbolSizeList; }
		}

		public override bool IsNeedDrawQuietZone
		{
			// True exactly when the quiet-zone pattern setting is disabled, and false while it is
			// enabled.
			get { return !this.quietZone.Enabled; }
		}

		/// <summary>
		/// オブジェクトを複製したインスタンスを取得します。
		/// </summary>
		public override object Clone()
		{
			// The base copy is patched only when it is a DataMatrixObject; any other result is
			// returned as it is.
			var cloned = base.Clone();
			var domatrix = cloned as DataMatrixObject;
			if (domatrix != null)
			{
				try
				{
					// Collection-changed events are suppressed while the settings are swapped out
					// and back in. The flag is reset on both the normal path and the exception
					// path.
					domatrix.settings.SuppressRaiseCollectionChanged = true;

					// settings プロパティから追加されているパターン設定をすべて削除する。
					var settings = domatrix.settings.OfType<TwoDimCodePatternSetting>().ToArray();
					// ToArray takes a snapshot first, so removing items does not alter the
					// sequence being enumerated. Every TwoDimCodePatternSetting in the collection
					// is removed, not only the four held in fields.
					foreach (var setting in settings)
						domatrix.Remove(setting);

					// パターン設定を一つずつ複製したインスタンスを登録する。
					(domatrix).Add((domatrix).quietZone = this.quietZone.CreateClone());
					(domatrix).Add((domatrix).markModule = this.markModule.CreateClone());
					(domatrix).Add((domatrix).spaceModule = this.spaceModule.CreateClone());
					(domatrix).Add((domatrix).border = this.border.CreateClone());
					// Restored only after all four copies have been added and assigned to the
					// clone's fields.
					domatrix.settings.SuppressRaiseCollectionChanged = false;
				}
				catch
				{
					// On failure the flag is restored before rethrowing, so the clone is not left
					// with notifications suppressed; its collection may then hold only some of the
					// new settings.
					domatrix.settings.SuppressRaiseCollectionChanged = false;
					throw;
				}
			}

			// Returns the base copy, which now holds its own pattern settings created by
			// CreateClone from this instance's four.
			return cloned;
		}

		/// <summary>
		/// Reverse lookup of the size tables: returns the first index whose row and column both
		/// match, and the argument order matters. For example, (8, 18) gives 20 and (0, 0) gives 0
		/// (automatic), while (18, 8) matches nothing and throws ArgumentException.
		/// </summary>
		internal static int GetSymbolSize(int row, int column)
		{
			for (int i = 0; i < SYMBOL_COL.Length; i++)
			{
				if (SYMBOL_COL[i] == column && SYMBOL_ROW[i] == row)
					return i;
			}

			throw new ArgumentException();
		}

		internal override bool IsValidText(string s, out string error, bool isCmp = false)
		{
			const string codeInvCf = "E2040";	// コードに使用出来ない文字[{0} : {1}]です。{2}が不正です。
			IsAcceptableCharDelegate fn;
			// Both names are filled by one of the branches below and are used only to build the
			// error message.
			string objTypeName = string.Empty;
			string barcodeModeName = string.Empty;

			// Plain DataMatrix chooses its conversion and predicate by Mode. GS1 DataMatrix
			// ignores Mode and uses one fixed predicate.
			if (this.Kind != BarcodeKind.GS1DataMatrix)
			{
				switch (this.Mode)
				{
					case DataMatrixMode.ASCII:
						// The predicate runs on the converted text, so full-width input is mapped
						// to half-width before it is checked. Only the local copy of s changes;
						// the caller's string is untouched.
						s = StringHelper.FullwidthToHalfwidth(s);
						// Accepts printable ASCII 0x20–0x7E, the private-use code points
						// U+E010–U+E02F and U+E031, and CR and LF.
						fn = (char c) =>
						{
							// ASCIIモードで使用可能な文字: スペース〜チルダ
							return (('\x20' <= c && c <= '\x7e')
											|| ('\xE010' <= c && c <= '\xE02F')
											|| (c == '\xE031')
											|| (c == '\r') || (c == '\n'));
						};
						break;

					case DataMatrixMode.ShiftJIS:
						// Shift JIS mode converts the other way, to full-width, before each
						// character is tested by IsAcceptableInKanjiMode.
						s = StringHelper.HalfwidthToFullwidth(s);
						fn = this.IsAcceptableInKanjiMode;
						break;

					default:
						// Any other mode accepts every character, so the check below always passes
						// for it.
						fn = (char c) =>
						{
							return true;
						};
						break;
				}

				objTypeName = EnumHelper.GetDisplayName(this.Kind);
				// The mode name in the message is the mode's display name followed by the Mode
				// property's display name.
				barcodeModeName = EnumHelper.GetDisplayName(this.Mode) + PropertyNameHelper.GetDisplayName(() => this.Mode);
			}
			else
			{
				// GS1 text is converted to half-width as in ASCII mode, but it is tested against a
				// narrower set.
				s = StringHelper.FullwidthToHalfwidth(s);
				// For example, '#' (0x23) lies inside ASCII mode's 0x20–0x7E range but is neither
				// alphanumeric nor in the GS1 symbol list, so it passes in ASCII mode and fails
				// here. Besides CR and LF, the private-use code points U+E032 and U+E02D are also
				// accepted.
				fn = (char c) =>
				{
					// GS1 DataMatrix に使用可能な文字は半角数英と次の記号です。
					// "!\"%&'()*+,-./:;<=>?_"
					return (('0' <= c && c <= '9')
									 || ('A' <= c && c <= 'Z')
									 || ('a' <= c && c <= 'z')
									 || (c == '\xE032')
									 || "!\"%&'()*+,-./:;<=>?_".Contains(c)
									 || (c == '\n') || (c == '\r')
									 || (c == '\xE02D'));
				};
				// For GS1 the message names the object type and uses the Kind as the mode name,
				// because Mode takes no part in this branch.
				objTypeName = EnumHelper.GetDisplayName(this.ObjectType);
				barcodeModeName = EnumHelper.GetDisplayName(this.Kind);
			}

			char invalidChar;
			// IsAcceptableChars supplies the rejected character through invalidChar. The message
			// is then built from code E2040 with the object type, that character and the mode
			// name.
			if ((fn != null) && (!IsAcceptableChars(fn, s, out invalidChar)))
			{
				error = StringHelper.GetErrorMessage(codeInvCf, objTypeName, invalidChar.ToString(), barcodeModeName);
				return false;
			}

			// On success the error text is the empty string rather than null.
			error = string.Empty;
			return true;
		}

		protected override void DoValidateInstance(object changedObject, string propertyName)
		{
			base.DoValidateInstance(changedObject, propertyName);

			// The accepted characters depend on Mode, so a Mode change is followed by a Data
			// notification and anything watching Data can check it again.
			if (propertyName == "Mode")
				RaisePropertyChanged("Data");
		}
	}
}
