/*
 * Represents one marking file as a node in the marking-data tree. It holds a collection of object
 * groups plus the inherited settings collection, and assigns IDs to groups, objects, counters,
 * limit dates, lots and step adjustments from a separate AutoNumberingInfo pool for each kind.
 * Add, InsertMarkingData and Remove send data to the right collection by type. Register and
 * Release reserve or free IDs and then validate them, and ID changes reported through
 * InternalRaisePropertyChanged move an ID from its old value to its new one. Collection-change
 * events keep ID-indexed caches of counter, lot and limit-date settings current. For external
 * data, the serialization callbacks split some settings and compatible object groups into separate
 * lists, then merge them back in saved order on load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

using LmData.Properties;
using LmCore.Utility;

namespace LmCore.MarkingData
{
	/// <summary>
	/// マーキングファイル
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(SortedPropertyConverter))]
	[LocalizedDisplayName("FileClassName")]
	public class MarkingFile : ItemBase, IAutoNumberingSupported
	{
		#region 列挙型

		/// <summary>
		/// プロパティの表示順
		/// </summary>
		private enum DisplayOrder
		{
			/// <summary> ファイルID </summary>
			ID,

			/// <summary> XYステージ連動 </summary>
			XYStageCoupled,

			/// <summary> バーコードデータチェック有無設定 </summary>
			BarcodeDataCheckSetting,

			/// <summary> バーコードNGチェック時処理 </summary>
			BarcodeBadCheckOperation,

			/// <summary> コメント </summary>
			Comment,

			/// <summary> ガーバーON/OFF設定 </summary>
			GerBerSetting,
		}

		#endregion

		#region メンバ変数

		/// <summary>
		/// XYステージ連動
		/// </summary>
		private XYStageCoupledType stageCoupled = XYStageCoupledType.Disable;

		/// <summary>
		/// 画像の倍率
		/// </summary>
		private double imageScale;

		/// <summary>
		/// 次元
		/// </summary>
		private DimensionType dimension;

		/// <summary>
		/// バーコードデータチェック有無設定
		/// </summary>
		private BarcodeDataBatchCheckSettingType barcodeDataCheck = BarcodeDataBatchCheckSettingType.Disable;

		/// <summary>
		/// ファイル情報
		/// </summary>
		private LocalFileInfo fileInfo;

		/// <summary>
		/// マーキングファイルのコメント
		/// </summary>
		private string comment = string.Empty;

		/// <summary>
		/// オブジェクトグループコレクション
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources")]
		private MarkingFile.ObjectGroupCollection objectGroups;

		/// <summary>
		/// バーコードNGチェック時処理
		/// </summary>
		private BarcodeBadCheckOperationType barcodeBadCheckOperation;

		/// <summary>
		/// オブジェクトグループサイズ
		/// </summary>
		private Size stageCoupledObjectGroupSize;

		/// <summary>
		/// レーザグループ
		/// </summary>
		[OptionalField]
		private uint laserGroup;

		/// <summary>
		/// ユーザ変更されフラグ
		/// </summary>
		[NonSerializedAttribute] private bool isUserChanged;

		/// <summary>
		/// Each ID pool is excluded from serialization and is created lazily by its internal
		/// property, so a deserialized file gets empty pools on first use instead of null.
		/// </summary>
		[NonSerialized] private AutoNumberingInfo objectGroupNumberingInfo;
		[NonSerialized] private AutoNumberingInfo objectNumberingInfo;
		[NonSerialized] private AutoNumberingInfo counterNumberingInfo;
		[NonSerialized] private AutoNumberingInfo limitDateNumberingInfo;
		[NonSerialized] private AutoNumberingInfo lotNumberingInfo;
		[NonSerialized] private readonly AutoNumberingInfo operatorInputNumberingInfo;
		[NonSerialized] private AutoNumberingInfo stepAdjustNumberingInfo;

		/// <summary>
		/// A flag that this class only stores and exposes. Nothing in this class reads it to change
		/// behaviour.
		/// </summary>
		[NonSerialized]
		private bool isUpdating;
		/// <summary>
		/// Raised only while Register or Release walks an object group's children. The single-ID
		/// validation in the MarkingObjectBase and StepAdjustSetting branches is skipped while it
		/// is set, because the caller validates the collected IDs in one batch afterwards.
		/// </summary>
		[NonSerialized]
		private bool suspendValidateIds;
		/// <summary>
		/// Marked OptionalField so that files saved without these scripts still deserialize. Their
		/// values are never read or written by the serialization callbacks here.
		/// </summary>
		[OptionalField]
		private string scriptOnProcessingStart = string.Empty;
		[OptionalField]
		private string scriptOnProcessingEnd = string.Empty;
		// ※このメンバ変数は使用しないこと
		[NonSerialized]
		[Obsolete("使うな", true)]
		private readonly double estimatedMarkingTime = double.NaN;

		/// <summary>
		/// Because the field is NonSerialized, deserialization does not restore it, so
		/// OnDeserialized sets it back to true explicitly.
		/// </summary>
		[NonSerialized]
		private bool isAlreadySavedInMarker = true;

		/// <summary>
		/// The three cache arrays are NonSerialized and come back null after deserialization.
		/// UpdateFunctionCaches reallocates them before refilling.
		/// </summary>
		[NonSerialized]
		private FunctionCounterSetting[] counters = new FunctionCounterSetting[Constants.Default.CounterCountMax];

		[NonSerialized]
		private FunctionLimitDateSetting[] functionLimitDates = new FunctionLimitDateSetting[Constants.Default.LimitDateCountMax];

		[NonSerialized]
		private FunctionLotSetting[] lotSettings = new FunctionLotSetting[Constants.Default.LotCountMax];

		/// <summary>
		/// These lists exist only for serialization. OnSerializing fills them with detached
		/// settings and compatible object groups for external data, and the Merge methods consume
		/// them after load and reset them.
		/// </summary>
		[OptionalField]
		private ArrayList serializedFlyingSettings;
		[OptionalField]
		private ArrayList serializedLookupListSettings;
		[OptionalField]
		private ArrayList serializedCompatibleObjectGroups_1;
		[OptionalField]
		private ArrayList serializedCompatibleObjectGroups_2;
		[OptionalField]
		private ArrayList serializedThreeDimensionalShapes;

		#endregion

		#region 初期化 (constructor/destructor)

		/// <summary>
		/// 初期化
		/// </summary>
		public MarkingFile() : this( string.Empty )
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="name">名称</param>
		public MarkingFile(string name)
		{
			// Name is assigned while fileInfo is still null. That is why the Name setter checks
			// FileInfo for null before writing the file name through to it.
			Name = name;
			fileInfo = new LocalFileInfo( name );
			FileSize = 0;
			DateModified = DateTime.Now;
			// FileInfo must already exist here, so this line has to stay after the LocalFileInfo
			// is created.
			FileInfo.FileType = LmFileType.MarkingFile;
			objectGroups = new ObjectGroupCollection( this );
			DateCreated = DateTime.Now;
			CenterPositionX = 0;
			CenterPositionY = 0;

			// Every new file starts with exactly one LookupListSetting, routed into the settings
			// collection by Add. MergeDeserializedSettings preserves the same one-instance rule on
			// load.
			Add(new LookupListSetting(this));
		}

		#endregion

		#region パブリックプロパティ

		/// <summary>
		/// ID
		/// </summary>
		[LocalizedCategoryName("ControlCat")]
		[Browsable(false)]
		[TypeConverter( typeof( FixedPointConverter ) )]
		[ShiftableRange("MarkingFileIDMin", "MarkingFileIDMax")]
		[PropertyOrder((int)DisplayOrder.ID)]
		[LocalizedDisplayName("FileIDName")]
		[LocalizedDescription("")]
		public int ID
		{
			// The ID is not stored on this object. It lives in FileInfo.Fileno, so clones that
			// share or copy FileInfo also share or copy the ID.
			get { return FileInfo.Fileno; }
			set
			{
				// The old value is captured before the write so that the three-argument
				// RaisePropertyChanged can report both the before and after IDs.
				var before = ID;
				FileInfo.Fileno = value;
				this.RaisePropertyChanged("ID", before, ID);
			}
		}

		/// <summary>
		/// 名称
		/// </summary>
		[Browsable(false)]
		public override string Name
		{
			// Reads through FileInfo rather than the base property, and maps a null file name to
			// an empty string.
			get { return FileInfo.Filename ?? string.Empty; }
			set
			{
				// The value is written to both the base name and the file info so that the two
				// stay equal. The null check covers the constructor call that runs before fileInfo
				// exists.
				base.Name = value;
				if( FileInfo != null )
					FileInfo.Filename = value;
				RaisePropertyChanged( "Name" );
			}
		}

		/// <summary>
		/// バージョン
		/// </summary>
		[Browsable(false)]
		public string Version { get; set; }

		/// <summary>
		/// バーコードデータチェック有無設定
		/// </summary>
		[LocalizedCategoryName("ControlCat")]
		[PropertyOrder((int)DisplayOrder.BarcodeDataCheckSetting)]
		[LocalizedDisplayName("BarcodeDataBatchCheckSettingName")]
		[Browsable(false)]
		[LocalizedDescription("")]
		public BarcodeDataBatchCheckSettingType BarcodeDataCheckSetting
		{
			get { return barcodeDataCheck; }
			set
			{
				barcodeDataCheck = value;
				RaisePropertyChanged( "BarcodeDataCheckSetting" );
			}
		}

		/// <summary>
		/// バーコードNGチェック時処理
		/// </summary>
		[LocalizedCategoryName("ControlCat")]
		[PropertyOrder((int)DisplayOrder.BarcodeBadCheckOperation)]
		[LocalizedDisplayName("BarcodeBadCheckOperationName")]
		[Browsable(false)]
		[LocalizedDescription("")]
		public BarcodeBadCheckOperationType BarcodeBadCheckOperation
		{
			get { return barcodeBadCheckOperation; }
			set
			{
				barcodeBadCheckOperation = value;
				RaisePropertyChanged( "BarcodeBadCheckOperation" );
			}
		}

		/// <summary>
		/// マーキングコメント
		/// </summary>
		[StringLengthEx("FileCommentMax")]
		[PropertyOrder((int)DisplayOrder.Comment)]
		[LocalizedDisplayName("MarkingFileCommentName")]
		[Browsable(false)]
		[LocalizedDescription("")]
		public string Comment
		{
			get { return comment; }
			set
			{
				comment = value;
				RaisePropertyChanged( "Comment" );
			}
		}

		/// <summary>
		/// 最終変更日時
		/// </summary>
		[Browsable( false )]
		public DateTime DateModified { get; set; }

		/// <summary>
		/// 作成日時
		/// </summary>
		[Browsable( false )]
		public DateTime DateCreated { get; set; }

		/// <summary>
		/// レーザング制御(RTC)で使用するファイルサイズ[bytes]
		/// </summary>
		[Browsable( false )]
		public uint FileSize { get; set; }

		/// <summary>
		/// レーザング制御(RTC)で描画倍率を取得する為に使用するファイルの中心X座標[bit]
		/// </summary>
		[Browsable( false )]
		public int CenterPositionX { get; set; }

		/// <summary>
		/// レーザング制御(RTC)で描画倍率を取得する為に使用するファイルの中心Y座標[bit]
		/// </summary>
		[Browsable( false )]
		public int CenterPositionY { get; set; }

		/// <summary>
		/// レーザ制御基本設定
		/// </summary>
		[Browsable( false )]
		public LaserBaseSetting LaserBaseSetting
		{
			// Looks for the setting in two places: first in this file's own settings, and only if
			// none is found, in the nearest RootFile ancestor. It returns null when neither has
			// one, or when there is no RootFile parent.
			get
			{
				// まずはファイル固有設定を探し、無ければルートファイルを探す
				var fileSetting = Settings.OfType<LaserBaseSetting>().FirstOrDefault();
				if( fileSetting == null )
				{
					var root = this.GetParent<RootFile>();
					if( root != null )
						fileSetting = root.Settings.OfType<LaserBaseSetting>().FirstOrDefault();
				}
				return fileSetting;
			}
		}

		/// <summary>
		/// 外部オフセット設定
		/// </summary>
		[Browsable( false )]
		public ExternalOffsetSetting ExternalOffset
		{
			get 
			{
				// Returns the first ExternalOffsetSetting, or null. OnDeserialized adds one when a
				// loaded file lacks it.
				return this.Settings.OfType<ExternalOffsetSetting>().FirstOrDefault();
			}
		}

		/// <summary>
		/// 全般設定
		/// </summary>
		[Browsable( false )]
		public GeneralSetting General
		{
			get
			{
				return this.Settings.OfType<GeneralSetting>().FirstOrDefault();
			}
		}
		
		/// <summary>
		/// ランク設定
		/// </summary>
		[Browsable( false )]
		public FunctionRankSetting Rank
		{
			get
			{
				return this.Settings.OfType<FunctionRankSetting>().FirstOrDefault();
			}
		}

		/// <summary>
		/// 飛びマーキング設定
		/// </summary>
		[Browsable( false )]
		public FlyingSetting FlyingSetting
		{
			get
			{
				// Returns null when the settings collection itself is null, and otherwise returns
				// the first FlyingSetting, or null if there is none.
				var setting = Settings;
				if( setting == null )
					return null;

				var query = setting.OfType<FlyingSetting>();
				return ( query == null ? null : query.FirstOrDefault() );
			}
		}

		/// <summary>
		/// 刻印エリア検出設定
		/// </summary>
		[Browsable( false )]
		public FinderSetting Finder
		{
			get
			{
				var setting = Settings;
				if ( setting == null )
					return null;

				var query = setting.OfType<FinderSetting>();
				return ( query == null ? null : query.FirstOrDefault() );
			}
		}

		/// <summary>
		/// ルックアップリスト設定
		/// </summary>
		[Browsable( false )]
		public LookupListSetting LookupListSetting
		{
			get
			{
				return this.Settings.OfType<LookupListSetting>().FirstOrDefault();
			}
		}

		/// <summary>
		/// オブジェクトグループのコレクション
		/// </summary>
		[Browsable( false )]
		public ObservableCollection<ObjectGroup> ObjectGroups
		{
			get { return objectGroups; }
		}

		/// <summary>
		/// 3次元形状のコレクション
		/// </summary>
		[Browsable(false)]
		public IList<ThreeDimensionalShape> ThreeDimensionalShapes
		{
			// Builds a new list on every access, so changes to the returned list do not affect the
			// settings collection.
			get { return Settings.OfType<ThreeDimensionalShape>().ToList(); }
		}

		/// <summary>
		/// ユーザ変更されフラグ
		/// </summary>
		[Browsable( false )]
		public bool IsUserChanged
		{
			get
			{
				return isUserChanged;
			}
			private set
			{
				isUserChanged = value;
			}
		}

		/// <summary>
		/// 子の基本データコレクション
		/// </summary>
		[Browsable( false )]
		public override ReadOnlyCollection<ItemBase> Items
		{
			get
			{
				// The child list holds only object groups and no settings. It is a fresh read-only
				// snapshot on every call.
				var list = new List<ItemBase>();
				if( objectGroups != null )
					list.AddRange( objectGroups.Cast<ItemBase>() );
				return list.AsReadOnly();
			}
		}

		/// <summary>
		/// マーキング処理開始時に実行するスクリプト
		/// </summary>
		internal string ScriptOnProcessingStart
		{
			get { return scriptOnProcessingStart; }
			set { scriptOnProcessingStart = value; }
		}

		/// <summary>
		/// マーキング処理終了時に実行するスクリプト
		/// </summary>
		internal string ScriptOnProcessingEnd
		{
			get { return scriptOnProcessingEnd; }
			set { scriptOnProcessingEnd = value; }
		}

		/// <summary>
		/// ファイル情報
		/// </summary>
		[Browsable( false )]
		public LocalFileInfo FileInfo
		{
			get { return fileInfo; }
		}
		#endregion

		#region 内部プロパティ

		/// <summary>
		/// 更新中かどうか。
		/// </summary>
		[Browsable( false )]
		public bool IsUpdating
		{
			get { return isUpdating; }
			set { isUpdating = value; }
		}

		/// <summary>
		/// 登録済みカウンタの数。
		/// </summary>
		[Browsable( false )]
		internal int RegistedCounterCount
		{
			// Counts the counter IDs currently registered in the counter pool. This count is what
			// FreeCounter subtracts from.
			get { return CounterNumberingInfo.Count; }
		}

		/// <summary>
		/// 未使用オブジェクトグループIDの数。
		/// </summary>
		[Browsable( false )]
		internal int FreeObjectGroup
		{
			// The free count is the configured maximum minus the number of IDs registered in the
			// pool. For example, a maximum of 100 with 37 registered gives 63.
			get { return Constants.Default.ObjectGroupCountMax - ObjectGroupNumberingInfo.Count; }
		}

		/// <summary>
		/// 未使用オブジェクトIDの数。
		/// </summary>
		[Browsable( false )]
		internal int FreeObject
		{
			get { return Constants.Default.MarkingObjectCountMax - ObjectNumberingInfo.Count; }
		}

		/// <summary>
		/// 未使用カウンタ設定機能IDの数。
		/// </summary>
		[Browsable( false )]
		internal int FreeCounter
		{
			get { return Constants.Default.CounterCountMax - RegistedCounterCount; }
		}

		/// <summary>
		/// 未使用LimitDate設定機能IDの数。
		/// </summary>
		[Browsable( false )]
		internal int FreeLimitDate
		{
			get { return Constants.Default.LimitDateCountMax - LimitDateNumberingInfo.Count; }
		}

		/// <summary>
		/// 未使用ロット設定機能IDの数。
		/// </summary>
		[Browsable( false )]
		internal int FreeLot
		{
			get { return Constants.Default.LotCountMax - LotNumberingInfo.Count; }
		}

		/// <summary>
		/// 未使用Stepadjust設定機能IDの数。
		/// </summary>
		[Browsable( false )]
		internal int FreeStepAdjust
		{
			get { return Constants.Default.StepAdjustCountMax - StepAdjustNumberingInfo.Count; }
		}

		/// <summary>
		/// マーカーにすでに保存されているかどうか。
		/// </summary>
		[Browsable( false )]
		internal bool IsAlreadySavedInMarker
		{
			get { return isAlreadySavedInMarker; }
			set { isAlreadySavedInMarker = value; }
		}

		/// <summary>
		/// オブジェクトグループの自動番号付け情報
		/// </summary>
		[Browsable( false )]
		internal AutoNumberingInfo ObjectGroupNumberingInfo
		{
			// Lazy creation keeps the pool usable after deserialization, where the NonSerialized
			// field comes back null.
			[DebuggerStepThrough] get { return objectGroupNumberingInfo ?? ( objectGroupNumberingInfo = new AutoNumberingInfo() ); }
		}

		/// <summary>
		/// オブジェクトの自動番号付け情報
		/// </summary>
		[Browsable( false )]
		internal AutoNumberingInfo ObjectNumberingInfo
		{
			[DebuggerStepThrough] get { return objectNumberingInfo ?? ( objectNumberingInfo = new AutoNumberingInfo() ); }
		}

		/// <summary>
		/// カウンタの自動番号付け情報
		/// </summary>
		[Browsable( false )]
		internal AutoNumberingInfo CounterNumberingInfo
		{
			[DebuggerStepThrough] get { return counterNumberingInfo ?? ( counterNumberingInfo = new AutoNumberingInfo() ); }
		}

		/// <summary>
		/// 有効期限の自動番号付け情報
		/// </summary>
		[Browsable( false )]
		internal AutoNumberingInfo LimitDateNumberingInfo
		{
			[DebuggerStepThrough] get { return limitDateNumberingInfo ?? ( limitDateNumberingInfo = new AutoNumberingInfo() ); }
		}

		/// <summary>
		/// ロット情報の自動番号付け情報
		/// </summary>
		[Browsable( false )]
		internal AutoNumberingInfo LotNumberingInfo
		{
			[DebuggerStepThrough] get { return lotNumberingInfo ?? ( lotNumberingInfo = new AutoNumberingInfo() ); }
		}

		/// <summary>
		/// ステップ調整の自動番号付け情報
		/// </summary>
		[Browsable( false )]
		internal AutoNumberingInfo StepAdjustNumberingInfo
		{
			[DebuggerStepThrough] get { return stepAdjustNumberingInfo ?? ( stepAdjustNumberingInfo = new AutoNumberingInfo() ); }
		}

		#endregion

		#region MarkingDataBase

		/// <summary>
		/// 最初に見つかったエラーメッセージ
		/// </summary>
		public override string FirstError
		{
			get
			{
				// Errors from the 3D shapes take priority over the base errors. The first
				// non-empty shape error is returned. Otherwise the base error is returned, with
				// null turned into an empty string.
				if( ThreeDimensionalShapes != null )
				{
					foreach( var item in ThreeDimensionalShapes )
					{
						var err = item.FirstError;
						if( !string.IsNullOrEmpty(err) )
							return err;
					}
				}
				return base.FirstError ?? string.Empty;
			}
		}

		/// <summary>
		/// カウンタ設定機能コレクション
		/// </summary>
		/// <remarks>
		/// FunctionCounterSettingが多用されているので、5000回ループするのを回避するためのキャッシュ。
		/// LM本体ではREAD ONLY扱いでコレクションを返すので、NotifyCollectionChangedでの変更は考慮していない
		/// </remarks>
		[Browsable( false )]
		public FunctionCounterSetting[] Counters
		{
			// These arrays are indexed by setting ID so that lookups do not have to scan the
			// settings. InternalRaiseCollectionChanged and UpdateFunctionCaches fill them.
			get { return counters; }
			private set { counters = value; }
		}

		/// <summary>
		/// Limit Date設定機能コレクション
		/// </summary>
		/// <remarks>
		/// FunctionCounterSettingが多用されているので、5000回ループするのを回避するためのキャッシュ。
		/// LM本体ではREAD ONLY扱いでコレクションを返すので、NotifyCollectionChangedでの変更は考慮していない
		/// </remarks>
		[Browsable( false )]
		public FunctionLimitDateSetting[] FunctionLimitDates
		{
			get { return functionLimitDates; }
			private set { functionLimitDates = value; }
		}

		/// <summary>
		/// ロット設定機能コレクション
		/// </summary>
		/// <remarks>
		/// FunctionCounterSettingが多用されているので、5000回ループするのを回避するためのキャッシュ。
		/// LM本体ではREAD ONLY扱いでコレクションを返すので、NotifyCollectionChangedでの変更は考慮していない
		/// </remarks>
		[Browsable( false )]
		public FunctionLotSetting[] LotSettings
		{
			get { return lotSettings; }
			private set { lotSettings = value; }
		}

		/// <summary>
		/// レーザ台数グルーピング番号
		/// </summary>
		/// <remarks>
		/// 古いファイルには存在せず、読み込み時の初期値で0が入る
		/// </remarks>
		[Browsable(false)]
		public uint LaserGroup
		{
			// Deserialization resets this field to 0 in OnDeserializing, so a file saved without
			// it reads back as group 0.
			get { return laserGroup; }
			set { laserGroup = value; }
		}

		/// <summary>
		/// 指定したマーキングファイルのディープコピーを生成する。
		/// </summary>
		/// <param name="target">対象</param>
		/// <returns>対象のマーキングファイルのコピーファイル</returns>
		public static MarkingFile GetDeepCopyFile( MarkingFile target )
		{
			// Each object's TempRoot is keyed by its ID and hash code and then cleared, so the
			// deep copy does not pull in the root it points to. Two objects with the same ID and
			// hash would make the Add call throw.
			var originalObjectDataTable = new Dictionary<Tuple<int, int>, RootFile>();
			foreach( var item in target.FindObjects() )
			{
				var key = new Tuple<int, int>( item.ID, item.GetHashCode() );
				originalObjectDataTable.Add( key, item.TempRoot );
				item.TempRoot = null;
			}

			// The root is read before copying so that it can be handed back to the source objects
			// afterwards.
			var root = target.GetParent<RootFile>(); // RootFileまでコピーされないよう退避
			var copy = DeepCopyHelper.DeepCopy( target );

			// ルートファイルの参照を設定する
			foreach( var obj in target.FindObjects() )
			{
				// The root is reattached and each object refreshes its root data through
				// SetRootFileData. The next loop then overwrites TempRoot with the saved original.
				obj.TempRoot = root;
				obj.SetRootFileData();
			}

			// 退避した参照を元に戻す
			foreach( var obj in target.FindObjects() )
			{
				// Finds the saved entry by matching ID and hash. If an object's ID or hash changed
				// during the copy, no entry matches and an InvalidOperationException is thrown.
				var matched = originalObjectDataTable.Keys.Where( k => ( k.Item1 == obj.ID && k.Item2 == obj.GetHashCode() ) ).FirstOrDefault();
				if( originalObjectDataTable.ContainsKey( matched ) )
				{
					obj.TempRoot = originalObjectDataTable[matched];
					originalObjectDataTable.Remove( matched );
				}
				else
					throw new InvalidOperationException("GetDeepCopyFileに失敗しました。");
			}

			return copy;
		}

		/// <summary>
		/// このオブジェクトのクローンを作成する。
		/// </summary>
		/// <returns>複製したオブジェクト</returns>
		public override object Clone()
		{
			// The clone receives its own file info, empty caches, and new collections. Every child
			// is cloned and added through Add, so it goes through the normal routing.
			var data = (MarkingFile)base.Clone();

			// 他オブジェクトからの書き込みを防ぐため、ファイル情報を複製。
			data.fileInfo = (LocalFileInfo)FileInfo.Clone();

			// キャッシュは複製先で作り直す
			data.Counters = new FunctionCounterSetting[ Constants.Default.CounterCountMax ];
			// The limit-date and lot caches are replaced with empty arrays of the maximum size,
			// just like the counter cache above.
			data.FunctionLimitDates = new FunctionLimitDateSetting[ Constants.Default.LimitDateCountMax ];
			data.LotSettings = new FunctionLotSetting[ Constants.Default.LotCountMax ];

			// 管理から外れた項目が残らないよう、Addで追加を行う
			data.objectGroups = new ObjectGroupCollection( data )
			{
				IsSkipIdRegistration = true,
				IsSkipEventRegistration = true
			};
			// The new collections skip ID and event registration while SilentCopyItemsTo runs.
			// Each item is cloned with CreateClone and placed through data.Add.
			if( objectGroups != null )
				objectGroups.SilentCopyItemsTo( data.objectGroups, i => data.Add( i.CreateClone() ) );

			// 管理から外れた項目が残らないよう、Addで追加を行う
			data.settings = new MarkingDataBase.SettingCollection( data )
			{
				IsSkipIdRegistration = true,
				IsSkipEventRegistration = true
			};
			// Settings are copied in the same way as the object groups, into a collection owned by
			// the clone.
			if( settings != null )
				settings.SilentCopyItemsTo( data.settings, i => data.Add( i.CreateClone() ) );

			return data;
		}

		#endregion

		#region Object

		/// <summary>
		/// ファイル名
		/// </summary>
		/// <returns>文字列</returns>
		public override string ToString()
		{
			return Name;
		}

		#endregion

		#region IAutoNumberingSupported

		/// <summary>
		/// データを管理クラスに追加する。
		/// </summary>
		/// <param name="data">追加するオブジェクト</param>
		internal override void Add( MarkingDataBase data )
		{
			// An object group goes to objectGroups and any SettingBase goes to settings. Data of
			// any other type is ignored without error.
			var obj = data as ObjectGroup;
			if( obj != null )
			{
				objectGroups.Add( obj );
				return;
			}

			var setting = data as SettingBase;
			if( setting != null )
				settings.Add( setting );
		}

		/// <summary>
		/// 管理クラスに挿入する。
		/// </summary>
		/// <param name="index">挿入位置</param>
		/// <param name="data">挿入するオブジェクト</param>
		internal override void InsertMarkingData( int index, MarkingDataBase data )
		{
			// Uses the same type routing as Add, but inserts at the given index of the chosen
			// collection. The index is not checked here.
			var obj = data as ObjectGroup;
			if( obj != null )
			{
				objectGroups.Insert( index, obj );
				return;
			}

			var setting = data as SettingBase;
			if( setting != null )
				settings.Insert( index, setting );
		}

		/// <summary>
		/// 管理クラスから削除する。
		/// </summary>
		/// <param name="data">削除するオブジェクト</param>
		internal override void Remove( MarkingDataBase data )
		{
			// Uses the same type routing as Add. Data of any other type is ignored.
			var obj = data as ObjectGroup;
			if( obj != null )
			{
				objectGroups.Remove( obj );
				return;
			}

			var setting = data as SettingBase;
			if( setting != null )
				settings.Remove( setting );
		}

		/// <summary>
		/// Collects the setting functions and this file's own functions first, and appends both
		/// without checking for duplicates. Functions from each object group are then added only if
		/// they are not already in the list.
		/// </summary>
		internal override IList<MarkingDataBase.CombCheckFunctions> GetAllChildrenValidFunctions()
		{
			IList<MarkingDataBase.CombCheckFunctions> funcs = GetValidSettingFunction();

			IList<MarkingDataBase.CombCheckFunctions> myInput = this.GetMyValidFunction();
			foreach( var func in myInput )
				funcs.Add( func );

			// 同じ機能は登録しない
			foreach( var objGroup in this.FindGroups() )
			{
				var groupFuncs = objGroup.GetAllChildrenValidFunctions();
				foreach( var func in groupFuncs )
				{
					if( !funcs.Contains( func ) )
						funcs.Add( func );
				}
			}

			return funcs;
		}

		/// <summary>
		/// Combines the parent's child-valid functions with this file's and its children's
		/// functions into one list. Both parts are deduplicated with Contains, and the parent's
		/// entries come first.
		/// </summary>
		internal override IList<MarkingDataBase.CombCheckFunctions> GetAllValidFunctions()
		{
			IList<MarkingDataBase.CombCheckFunctions> functions = new List<MarkingDataBase.CombCheckFunctions>();

			// 親の設定機能情報
			if( Parent != null )
			{
				var myFuncs = Parent.GetChildValidFunctions();
				foreach( var func in myFuncs )
				{
					if( !functions.Contains( func ) )
						functions.Add( func );
				}
			}

			// 自分と子の設定機能情報
			var allChildrenValidateFunctions = GetAllChildrenValidFunctions();
			foreach( var func in allChildrenValidateFunctions )
			{
				if( !functions.Contains( func ) )
					functions.Add( func );
			}

			return functions;
		}

		/// <summary>
		/// 指定したIDの機能設定情報を取得する。
		/// </summary>
		/// <typeparam name="T">取得対象の型</typeparam>
		/// <param name="id">ID</param>
		/// <returns>設定機能。</returns>
		internal T GetFunctionTextSetting<T>( int id )
			where T : FunctionSettingBase
		{
			// Returns the first setting of type T whose ID matches, or null (the default for T)
			// when none matches.
			return ( from setting in Settings.OfType<T>()
			         where setting.ID == id
			         select setting ).FirstOrDefault();
		}

		/// <summary>
		/// 描画順の候補情報を求める。
		/// </summary>
		/// <param name="target">順序を入れ替えるオブジェクトグループ</param>
		/// <param name="previous">新しい差し込み位置の直前となる候補のオブジェクトグループ</param>
		/// <param name="oldIndex">対象の古い順序</param>
		/// <param name="newIndex">対象の新しい順序。</param>
		internal void GetWritingOrderCandidates( ObjectGroup target, ObjectGroup previous, out int oldIndex, out int newIndex )
		{
			// Example with groups A, B, C, D. Moving D (index 3) to after previous A (index 0)
			// raises newIndex to 1, because D comes from the right. Moving A (index 0) to after C
			// (index 2) keeps 2, because removing A shifts C left.
			oldIndex = objectGroups.IndexOf( target );

			var match = objectGroups.FirstOrDefault( data => data == previous );
			// When previous is null or not in the collection, the target is placed at index 0.
			newIndex = 0;
			if( match != null )
			{
				newIndex = objectGroups.IndexOf( match );
				if( oldIndex > newIndex )
					++newIndex;
				// The clamp stops the increment from producing an index past the last slot.
				newIndex = Math.Min( newIndex, objectGroups.Count - 1 );
			}
		}

		/// <summary>
		/// 描画順を入れ替える。
		/// </summary>
		/// <param name="oldIndex">入れ替え前の順序</param>
		/// <param name="newIndex">入れ替え後の順序</param>
		internal void MoveWritingOrder( int oldIndex, int newIndex )
		{
			// Skipping equal indexes avoids a Move call, and so avoids raising a move
			// notification, when nothing would change.
			if( oldIndex != newIndex )
				objectGroups.Move( oldIndex, newIndex );
		}

		/// <summary>
		/// データを管理クラスに登録する。
		/// </summary>
		/// <param name="data">登録するオブジェクト</param>
		internal override void Register( MarkingDataBase data )
		{
			// Each branch follows the same pattern. Arrange turns the current ID into one within
			// the kind's range, the kind's maximum is used when Arrange reports INVALID_ID, and
			// the result is written back to the item and registered in the pool.
			if( data == null )
				return;

			var grp = data as ObjectGroup;
			if( grp != null )
			{
				int min = Constants.Default.ObjectGroupIDMin;
				int max = Constants.Default.ObjectGroupIDMax;
				var arranged = ObjectGroupNumberingInfo.Arrange( grp.ID, min, max );
				if( arranged == AutoNumberingInfo.INVALID_ID )
					arranged = max;
				grp.ID = arranged;
				ObjectGroupNumberingInfo.Regist( arranged );

				// While the group's objects and fine adjustments are registered, per-item
				// validation is suspended. Their IDs are collected so that each kind can be
				// validated once after the flag is lowered.
				suspendValidateIds = true;
				var objectIds = new List<int>();
				foreach( var obj in grp.FindObjects() )
				{
					grp.Register( obj );
					objectIds.Add( obj.ID );
				}
				var fineAdjustIds = new List<int>();
				foreach( var fineAdjustment in grp.FindFineAdjustments() )
				{
					grp.Register( fineAdjustment );
					fineAdjustIds.Add( fineAdjustment.ID );
				}
				suspendValidateIds = false;

				// The group ID, the object IDs and the step-adjust IDs are each validated against
				// this file after all reservations are done.
				MarkingDataIdValidationHelper.ValidateIds<ObjectGroup>( this, arranged );
				MarkingDataIdValidationHelper.ValidateIds<MarkingObjectBase>( this, objectIds );
				MarkingDataIdValidationHelper.ValidateIds<StepAdjustSetting>( this, fineAdjustIds );
				return;
			}

			var obj2 = data as MarkingObjectBase;
			if( obj2 != null )
			{
				int min = Constants.Default.MarkingObjectIDMin;
				int max = Constants.Default.MarkingObjectIDMax;
				var arranged = ObjectNumberingInfo.Arrange( obj2.ID, min, max );
				if( arranged == AutoNumberingInfo.INVALID_ID )
					arranged = max;
				obj2.ID = arranged;
				ObjectNumberingInfo.Regist( arranged );

				// Skipped during a group registration, because the group branch validates the
				// whole ID list afterwards.
				if( !suspendValidateIds )
					MarkingDataIdValidationHelper.ValidateIds<MarkingObjectBase>( this, arranged );
				return;
			}

			var functionSetting = data as FunctionSettingBase;
			if( functionSetting != null )
			{
				var counter = data as FunctionCounterSetting;
				if( counter != null )
				{
					int min = Constants.Default.IndvidualCounterIDMin;
					int max = Constants.Default.IndvidualCounterIDMax;
					var arranged = CounterNumberingInfo.Arrange( counter.ID, min, max );
					if( arranged == AutoNumberingInfo.INVALID_ID )
						arranged = max;
					counter.ID = arranged;
					CounterNumberingInfo.Regist( arranged );
					// Counters are always validated one at a time, since they are never part of
					// the group batch.
					MarkingDataIdValidationHelper.ValidateIds<FunctionCounterSetting>( this, arranged );

					return;
				}

				var limitDate = data as FunctionLimitDateSetting;
				if( limitDate != null )
				{
					int min = Constants.Default.IndvidualLimitDateIDMin;
					int max = Constants.Default.IndvidualLimitDateIDMax;
					var arranged = LimitDateNumberingInfo.Arrange( limitDate.ID, min, max );
					if( arranged == AutoNumberingInfo.INVALID_ID )
						arranged = max;
					limitDate.ID = arranged;
					LimitDateNumberingInfo.Regist( arranged );
					MarkingDataIdValidationHelper.ValidateIds<FunctionLimitDateSetting>( this, arranged );

					return;
				}

				var lot = data as FunctionLotSetting;
				if( lot != null )
				{
					int min = Constants.Default.IndvidualLotIDMin;
					int max = Constants.Default.IndvidualLotIDMax;
					var arranged = LotNumberingInfo.Arrange( lot.ID, min, max );
					if( arranged == AutoNumberingInfo.INVALID_ID )
						arranged = max;
					lot.ID = arranged;
					LotNumberingInfo.Regist( arranged );
					MarkingDataIdValidationHelper.ValidateIds<FunctionLotSetting>( this, arranged );

					return;
				}

				if( data is FunctionOperatorSetting )
				{
					// Operator settings have no pool. Registering one throws instead of silently
					// leaving it without an ID.
					throw new NotImplementedException( "FunctionOperatorSettingは未実装" );
				}

				// Any other FunctionSettingBase subtype returns without getting an ID.
				return;
			}

			var fineAdj = data as StepAdjustSetting;
			if( fineAdj != null )
			{
				int min = Constants.Default.StepAdjustIDMin;
				int max = Constants.Default.StepAdjustIDMax;
				var arranged = StepAdjustNumberingInfo.Arrange( fineAdj.ID, min, max );
				if( arranged == AutoNumberingInfo.INVALID_ID )
					arranged = max;
				fineAdj.ID = arranged;
				StepAdjustNumberingInfo.Regist( arranged );
				// Step adjustments registered as part of a group are validated in the group's
				// batch instead.
				if( !suspendValidateIds )
					MarkingDataIdValidationHelper.ValidateIds<StepAdjustSetting>( this, arranged );

				return;
			}
		}

		/// <summary>
		/// データを管理クラスから削除する。
		/// </summary>
		/// <param name="data">削除するオブジェクト</param>
		internal override void Release( MarkingDataBase data )
		{
			if( data == null )
				return;

			var grp = data as ObjectGroup;
			if( grp != null )
			{
				// IDs are recorded before each child is released, so the batch validation below
				// still knows which IDs were freed.
				suspendValidateIds = true;
				var objectIds = new List<int>();
				foreach( var obj in grp.FindObjects() )
				{
					objectIds.Add( obj.ID );
					grp.Release( obj );
				}
				var fineAdjustIds = new List<int>();
				foreach( var fineAdjustment in grp.FindFineAdjustments() )
				{
					fineAdjustIds.Add( fineAdjustment.ID );
					grp.Release( fineAdjustment );
				}
				suspendValidateIds = false;

				// The group's own ID is freed only after its children, and then all three ID sets
				// are validated.
				ObjectGroupNumberingInfo.Release( grp.ID );
				MarkingDataIdValidationHelper.ValidateIds<ObjectGroup>( this, grp.ID );
				MarkingDataIdValidationHelper.ValidateIds<MarkingObjectBase>( this, objectIds );
				MarkingDataIdValidationHelper.ValidateIds<StepAdjustSetting>( this, fineAdjustIds );
				return;
			}

			var obj2 = data as MarkingObjectBase;
			if( obj2 != null )
			{
				ObjectNumberingInfo.Release( obj2.ID );
				// Skipped while a group release is in progress, because the group branch validates
				// the collected IDs.
				if( !suspendValidateIds )
					MarkingDataIdValidationHelper.ValidateIds<MarkingObjectBase>( this, obj2.ID );
				return;
			}

			var functionSetting = data as FunctionSettingBase;
			if( functionSetting != null )
			{
				var counter = data as FunctionCounterSetting;
				if( counter != null )
				{
					CounterNumberingInfo.Release( counter.ID );
					MarkingDataIdValidationHelper.ValidateIds<FunctionCounterSetting>( this, counter.ID );

					return;
				}

				var limitDate = data as FunctionLimitDateSetting;
				if( limitDate != null )
				{
					LimitDateNumberingInfo.Release( limitDate.ID );
					MarkingDataIdValidationHelper.ValidateIds<FunctionLimitDateSetting>( this, limitDate.ID );

					return;
				}

				var lot = data as FunctionLotSetting;
				if( lot != null )
				{
					LotNumberingInfo.Release( lot.ID );
					MarkingDataIdValidationHelper.ValidateIds<FunctionLotSetting>( this, lot.ID );

					return;
				}

				if( data is FunctionOperatorSetting )
				{
					// Matches Register: releasing an operator setting throws.
					throw new NotImplementedException( "FunctionOperatorSettingは未実装" );
				}

				return;
			}

			var fineAdj = data as StepAdjustSetting;
			if( fineAdj != null )
			{
				StepAdjustNumberingInfo.Release( fineAdj.ID );
				if( !suspendValidateIds )
					MarkingDataIdValidationHelper.ValidateIds<StepAdjustSetting>( this, fineAdj.ID );

				return;
			}
		}

		#endregion

		#region OnDeserializing, OnDeserialized

		[OnDeserializing()]
		private void OnDeserializing( StreamingContext context )
		{
			// Runs before the stored fields are read. Optional fields that an older file lacks
			// keep these reset values: laser group 0 and no detached lists.
			laserGroup = 0;
			serializedLookupListSettings = null;
			serializedCompatibleObjectGroups_1 = null;
			serializedCompatibleObjectGroups_2 = null;
			serializedThreeDimensionalShapes = null;
		}

		[OnDeserialized()]
		private void OnDeserialized( StreamingContext context )
		{
			// Files saved without an ExternalOffsetSetting get a default one, so the
			// ExternalOffset property finds one after load.
			if ( ExternalOffset == null )
				Add( new ExternalOffsetSetting( this ) );

			RemoveObsoletedSettings();

			// The split lists are filled only when serializing for external data, so they are
			// merged back only for the matching deserialization usage.
			if( DeserializationUsage.ExternalData == DeserializationContextHelper.ConvertToUsage( context ) )
			{
				MergeDeserializedSettings();
				MergeDeserializedObjectGroups();
			}

			isAlreadySavedInMarker = true; // マーカーから一度ロードしているので、とりあえずtrue

			// Rebuilds the ID-indexed caches from the loaded settings, allocating the arrays first
			// if they came back null.
			UpdateFunctionCaches();
		}

		#endregion

		#region OnSerializing, OnSerialized

		/// <summary>
		/// Runs before serialization. Line settings are removed first, so they are never written.
		/// </summary>
		[OnSerializing()]
		private void OnSerializing( StreamingContext context )
		{
			// 不要な設定を削除
			RemoveObsoletedSettings();

			if( SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage( context ) )
			{
				// For external data, flying, lookup-list and 3D-shape settings are detached from
				// settings into separate lists. They are not serialized inside the settings
				// collection.
				serializedFlyingSettings = SerializationHelper.DetachSerializingDataFrom<FlyingSetting>( this, settings, null );

				serializedLookupListSettings = SerializationHelper.DetachSerializingDataFrom<LookupListSetting>( this, settings, null );

				// ThreeDimensionalShape Start
				var tdShapeList = settings?.OfType<ThreeDimensionalShape>()?.ToList();
				if( tdShapeList != null )
				{
					// Each shape's position is recorded in SaveOrder before detaching, so
					// MergeDeserializedSettings can restore the original order by sorting.
					foreach( var s in tdShapeList )
						s.SaveOrder = tdShapeList.IndexOf( s );
				}
				serializedThreeDimensionalShapes = SerializationHelper.DetachSerializingDataFrom<ThreeDimensionalShape>( this, settings, null );
				// ThreeDimensionalShape End

				foreach( var sg in objectGroups )
					sg.SaveOrder = objectGroups.IndexOf( sg );

				#region CompatibleObjectGroup_1 DetachSerializingDataFrom
				// Object groups also get SaveOrder first. The two compatible group types are then
				// detached into their own lists, and the remaining groups stay in objectGroups.
				Predicate<ObjectGroup> isCompatibleObjectGroup_1 = ( o =>
				{
					return ObjectGroupType.Compatible_1 == o.Type;
				} );
				serializedCompatibleObjectGroups_1 = SerializationHelper.DetachSerializingDataFrom<ObjectGroup>( this, objectGroups, isCompatibleObjectGroup_1 );
				#endregion

				#region CompatibleObjectGroup_2 DetachSerializingDataFrom
				Predicate<ObjectGroup> isCompatibleObjectGroup_2 = ( o =>
				{
					return ObjectGroupType.Compatible_2 == o.Type;
				} );
				serializedCompatibleObjectGroups_2 = SerializationHelper.DetachSerializingDataFrom<ObjectGroup>( this, objectGroups, isCompatibleObjectGroup_2 );
				#endregion
			}
		}

		/// <summary>
		/// 使用してはいけない設定を削除する。
		/// </summary>
		private void RemoveObsoletedSettings()
		{
			// The matches are copied to an array before removal, so the settings collection is not
			// modified while it is being enumerated.
			SettingBase[] lineSettings = settings.Where( s => s.Type == SettingType.LineSetting ).ToArray();
			foreach( var item in lineSettings )
				Remove( item );
		}

		/// <summary>
		/// 重複を防ぐため、復旧した設定をマージする。
		/// </summary>
		private void MergeDeserializedSettings()
		{
			var list = new List<SettingBase>();

			// A serialized setting is used only if the collection has none of that type, which
			// prevents duplicates. When nothing was serialized, a fresh FlyingSetting or
			// LookupListSetting is created instead.
			if( settings.OfType<FlyingSetting>().Count() == 0 ) // 無い場合は生成
			{
				var obj = SerializationHelper.GetFirstDeserializedDataFrom<FlyingSetting>( serializedFlyingSettings );
				if( obj == null )
					obj = new FlyingSetting( this );
				list.Add( obj );
			}

			if( settings.OfType<LookupListSetting>().Count() == 0 ) // LookupListSetting は1つのみ
			{
				var obj = SerializationHelper.GetFirstDeserializedDataFrom<LookupListSetting>( serializedLookupListSettings );
				if( obj == null )
					obj = new LookupListSetting( this );
				list.Add( obj );
			}

			// Shapes are restored only if none are present. They are sorted by the SaveOrder
			// recorded in OnSerializing, so shapes saved at positions 0, 1, 2 come back in that
			// order.
			if( settings.OfType<ThreeDimensionalShape>().Count() == 0 )
			{
				List<ThreeDimensionalShape> tempList = new List<ThreeDimensionalShape>();
				tempList.AddRange( SerializationHelper.GetDeserializedDataFrom<ThreeDimensionalShape>( serializedThreeDimensionalShapes ) );
				tempList.Sort( ( x, y ) => x.SaveOrder - y.SaveOrder );
				list.AddRange( tempList );
			}

			// Merged settings are attached in one call, and then the three detached lists are
			// reset.
			SerializationHelper.AttachDeserializedDataTo<SettingBase>( this, settings, list );

			SerializationHelper.ResetDeserializedData( ref serializedFlyingSettings );
			SerializationHelper.ResetDeserializedData( ref serializedLookupListSettings );
			SerializationHelper.ResetDeserializedData( ref serializedThreeDimensionalShapes );
		}

		/// <summary>
		/// 重複を防ぐため、分離したオブジェクトグループをマージする。
		/// </summary>
		private void MergeDeserializedObjectGroups()
		{
			bool hasSerializedObjectGroup = false;
			// Rebuilding happens only when at least one compatible group list holds data.
			// Otherwise the current groups are left untouched.
			hasSerializedObjectGroup |= SerializationHelper.HasSerializedData( serializedCompatibleObjectGroups_1 );
			hasSerializedObjectGroup |= SerializationHelper.HasSerializedData( serializedCompatibleObjectGroups_2 );

			if( hasSerializedObjectGroup ) // 旧形式データである場合に再編する。
			{
				var groups = objectGroups.ToList();
				groups.AddRange( SerializationHelper.GetDeserializedDataFrom<ObjectGroup>( serializedCompatibleObjectGroups_1 ) );
				groups.AddRange( SerializationHelper.GetDeserializedDataFrom<ObjectGroup>( serializedCompatibleObjectGroups_2 ) );
				// Example: A (order 0), B (order 1, compatible), C (order 2). A and C stayed in
				// the collection and B was detached. Sorting the combined list gives A, B, C.
				groups.Sort( ( x, y ) => x.SaveOrder - y.SaveOrder );

				// The existing groups are removed through Remove before reattaching, so each group
				// appears only once and in sorted order.
				var cloneGroups = objectGroups.ToList();
				foreach( var group in cloneGroups )
					Remove( group );
				SerializationHelper.AttachDeserializedDataTo<ObjectGroup>( this, objectGroups, groups );
			}

			SerializationHelper.ResetDeserializedData( ref serializedCompatibleObjectGroups_1 );
			SerializationHelper.ResetDeserializedData( ref serializedCompatibleObjectGroups_2 );
		}

		/// <summary>
		/// Ensures the three cache arrays exist, then writes every counter, lot and limit-date
		/// setting in settings into its slot. Any slot that no setting maps to keeps its previous
		/// value.
		/// </summary>
		public void UpdateFunctionCaches()
		{
			if( Counters == null )
				Counters = new FunctionCounterSetting[Constants.Default.CounterCountMax];

			if( FunctionLimitDates == null )
				FunctionLimitDates = new FunctionLimitDateSetting[Constants.Default.LimitDateCountMax];

			if( LotSettings == null )
				LotSettings = new FunctionLotSetting[Constants.Default.LotCountMax];


			var counterFunctions = this.Settings.OfType<FunctionCounterSetting>();
			foreach( var counterFunc in counterFunctions )
				UpdateFunctionCache( counterFunc );

			var lotFunctions = this.Settings.OfType<FunctionLotSetting>();
			foreach( var lotFunc in lotFunctions )
				UpdateFunctionCache( lotFunc );

			var limitDateFunctions = this.Settings.OfType<FunctionLimitDateSetting>();
			foreach( var limitDate in limitDateFunctions )
				UpdateFunctionCache( limitDate );
		}

		#endregion

		#region コレクションクラス

		/// <summary>
		/// オブジェクトグループコレクション
		/// </summary>
		[Serializable]
		public class ObjectGroupCollection : MarkingDataCollection<ObjectGroup>
		{
			/// <summary>
			/// Binds the collection to its owning file. Clone and the constructor each create one,
			/// passing the file they belong to.
			/// </summary>
			internal ObjectGroupCollection( MarkingFile file )
				: base( file )
			{
			}
		}

		#endregion

		#region INotifyPropertyChanged 実装

		/// <summary>
		/// 内部からの通知処理
		/// </summary>
		/// <param name="sender">送信元</param>
		/// <param name="e">イベント引数</param>
		protected override void InternalRaisePropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e ) // INotifyPropertyChanged
		{
			// Only property changes carrying typed old and new int values from auto-numbering data
			// update the ID pools. All notifications are still passed on to the base class.
			var numberingSupported = sender as IAutoNumberingSupported;
			if( numberingSupported != null )
			{
				var extended = e as PropertyChangedExtendedEventArgs<int>;
				if( extended != null )
					UpdateNumberingInfo( numberingSupported, extended );
			}

			base.InternalRaisePropertyChanged( sender, e );
		}

		/// <summary>
		/// コレクション変更時に機能設定のキャッシュを更新する
		/// </summary>
		/// <param name="sender">コレクション変更の発生元</param>
		/// <param name="e">変更状況</param>
		protected override void InternalRaiseCollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
		{
			// Only the first item of an Add or Remove event is written to, or cleared from, the
			// function caches. Other actions leave the caches unchanged.
			if( e.Action == NotifyCollectionChangedAction.Add )
			{
				var target = e.NewItems[0];
				UpdateFunctionCache( target );
			}

			if( e.Action == NotifyCollectionChangedAction.Remove )
			{
				var target = e.OldItems[0];
				UpdateFunctionCache( target, true );
			}

			base.InternalRaiseCollectionChanged( sender, e );
		}

		/// <summary>
		/// Acts only on "ID" changes. For the matching kind, the old ID is released, the new ID is
		/// registered, and both are validated. For example, a group changing from 5 to 7 frees 5
		/// and reserves 7.
		/// </summary>
		private void UpdateNumberingInfo( IAutoNumberingSupported data, PropertyChangedExtendedEventArgs<int> e )
		{
			if( data == null || e == null || e.PropertyName != "ID" )
				return;

			if( data is ObjectGroup )
			{
				ObjectGroupNumberingInfo.Release( e.OldValue );
				ObjectGroupNumberingInfo.Regist( e.NewValue );
				MarkingDataIdValidationHelper.ValidateIds<ObjectGroup>( this, new int[] { e.OldValue, e.NewValue } );
				return;
			}

			if( data is MarkingObjectBase )
			{
				ObjectNumberingInfo.Release( e.OldValue );
				ObjectNumberingInfo.Regist( e.NewValue );
				MarkingDataIdValidationHelper.ValidateIds<MarkingObjectBase>( this, new int[] { e.OldValue, e.NewValue } );
				return;
			}

			if( data is FunctionCounterSetting )
			{
				CounterNumberingInfo.Release( e.OldValue );
				CounterNumberingInfo.Regist( e.NewValue );
				MarkingDataIdValidationHelper.ValidateIds<FunctionCounterSetting>( this, new int[] { e.OldValue, e.NewValue } );
				return;
			}

			if( data is FunctionLimitDateSetting )
			{
				LimitDateNumberingInfo.Release( e.OldValue );
				LimitDateNumberingInfo.Regist( e.NewValue );
				MarkingDataIdValidationHelper.ValidateIds<FunctionLimitDateSetting>( this, new int[] { e.OldValue, e.NewValue } );
				return;
			}

			if( data is FunctionLotSetting )
			{
				LotNumberingInfo.Release( e.OldValue );
				LotNumberingInfo.Regist( e.NewValue );
				MarkingDataIdValidationHelper.ValidateIds<FunctionLotSetting>( this, new int[] { e.OldValue, e.NewValue } );
				return;
			}

			if( data is FunctionOperatorSetting )
			{
				// Matches Register and Release: an ID change on an operator setting throws.
				throw new NotImplementedException( "FunctionOperatorSettingは未実装" );
			}

			if( data is StepAdjustSetting )
			{
				StepAdjustNumberingInfo.Release( e.OldValue );
				StepAdjustNumberingInfo.Regist( e.NewValue );
				MarkingDataIdValidationHelper.ValidateIds<StepAdjustSetting>( this, new int[] { e.OldValue, e.NewValue } );
				return;
			}
		}

		/// <summary>
		/// カウンタ設定機能コレクションを更新する
		/// </summary>
		/// <param name="isRemove">trueなら、NULLを代入する。falseならCounterDataを代入する。</param>
		/// <param name="obj">Object</param>
		private void UpdateFunctionCache( object obj, bool isRemove = false )
		{
			// A setting whose ID falls outside its configured range is not cached. Counter and lot
			// IDs are used directly as array indexes.
			if( Counters != null )
			{
				var counter = obj as FunctionCounterSetting;
				if( counter != null && ( counter.ID >= Constants.Default.IndvidualCounterIDMin && counter.ID <= Constants.Default.IndvidualCounterIDMax ) )
					Counters[counter.ID] = ( isRemove ) ? null : counter;
			}

			if( LotSettings != null )
			{
				var lotSttings = obj as FunctionLotSetting;
				if( lotSttings != null && ( lotSttings.ID >= Constants.Default.IndvidualLotIDMin && lotSttings.ID <= Constants.Default.IndvidualLotIDMax ) )
					LotSettings[lotSttings.ID] = ( isRemove ) ? null : lotSttings;
			}

			if( FunctionLimitDates != null )
			{
				var limDateSttings = obj as FunctionLimitDateSetting;
				// Limit-date IDs are shifted by the range minimum, so the lowest allowed ID maps
				// to slot 0.
				if( limDateSttings != null && ( limDateSttings.ID >= Constants.Default.IndvidualLimitDateIDMin && limDateSttings.ID <= Constants.Default.IndvidualLimitDateIDMax ) )
					FunctionLimitDates[limDateSttings.ID - Constants.Default.IndvidualLimitDateIDMin] = ( isRemove ) ? null : limDateSttings;
			}
		}

		/// <summary>
		/// 不要なローカルフィールド情報を掃除する。
		/// </summary>
		public void CleanupCollections()
		{
			// Each group and setting cleans its own collections and is then detached from its
			// parent through the Cleanup callback.
			if( this.objectGroups != null )
			{
				this.objectGroups.Cleanup( i =>
				{
					i.CleanupCollections();
					i.SetParent( null );
				} );
			}
			if( this.settings != null )
			{
				this.settings.Cleanup( i =>
				{
					i.CleanupCollections();
					i.SetParent( null );
				} );
			}
		}
		#endregion

		/// <summary>
		/// 登録済みの機能設定のフラグを作成する
		/// </summary>
		/// <returns> 機能設定の登録フラグ群 </returns>
		public ReferencedFuncSettingFlags GetFuncSettingRegFlags()
		{
			// Builds the flags from this file's registered function settings through
			// ReferencedFuncSettingFlags.CreateRegisteredFlagsFrom.
			return ReferencedFuncSettingFlags.CreateRegisteredFlagsFrom( this );
		}

		protected override void DoValidateInstance( object changedObject, string propertyName )
		{
			// Adds no file-level checks and passes validation straight to the base class.
			base.DoValidateInstance( changedObject, propertyName );
		}
	}
}
