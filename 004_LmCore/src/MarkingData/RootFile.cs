namespace LmCore.MarkingData
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;

    using LmData.Properties;

    using LmCore.Exceptions;
    using LmCore.Utility;

    /// <summary>
    /// Represents RootFile : 
    /// </summary>
    /// <seealso cref="LmCore.MarkingData.ItemBase"/>
    /// <seealso cref="LmCore.MarkingData.IDelayInitializeItem"/>
    [Serializable]
    [TypeConverter(typeof(SortedPropertyConverter))]
    [LocalizedDisplayName("WorkgroupName")]
    public class RootFile :
        ItemBase,
        IDelayInitializeItem
    {
        #region メンバフィールド
        /// <summary>
        /// リソースファイル一覧。
        /// </summary>
        private Dictionary<string, ResourceFile> resourceFiles = new Dictionary<string, ResourceFile>(StringComparer.CurrentCultureIgnoreCase);
        #endregion

        #region ビジネスデータ
        /// <summary>
        /// Gets or sets the target model name.
        /// </summary>
        /// <value>
        /// The name of the target model.
        /// </value>
        [Browsable(false)]
        public string TargetModelName { get; set; }

        /// <summary>
        /// Gets or sets the DateFontChanged.
        /// </summary>
        /// <value>
        /// The DateFontChanged.
        /// </value>
        [Browsable(false)]
        public DateTime DateFontChanged { get; set; }

        /// <summary>
        /// Gets or sets the NeedFontReload.
        /// </summary>
        /// <value>
        /// The NeedFontReload.
        /// </value>
        [Browsable(false)]
        public bool NeedFontReload { get; set; }
        #endregion

        #region サブコレクション

        /// <summary>
        /// Represents MarkingFileCollection : 
        /// </summary>
        /// <seealso cref="LmCore.MarkingData.MarkingDataBase.MarkingDataCollection{LmCore.MarkingData.MarkingFile}"/>
        [Serializable]
        private class MarkingFileCollection : MarkingDataCollection<MarkingFile>
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="RootFile.MarkingFileCollection"/> class.
            /// </summary>
            /// <param name="root">The root.</param>
            internal MarkingFileCollection(RootFile root)
                : base(root)
            {
            }
        }

        #endregion

        #region シリアライゼーション対応データ
        /// <summary>
        /// Gets the collection of Files.
        /// </summary>
        /// <value>
        /// The collection of Files.
        /// </value>
        /// <remarks>
        /// Deserialized to <see cref="AttachSerializedFile(LmCore.MarkingData.MarkingFile)"/>
        /// </remarks>
        private MarkingFileCollection files;

        /// <summary>
        /// Serialized file meta.
        /// </summary>
        /// <value>Saved info of RootFile.</value>
        /// <remarks><para>Value is loaded with serialization.</para></remarks>
        private LocalFileInfo fileInfo;
        #endregion

        #region 復元・作成時にセットしなおす項目
        /// <summary>
        /// Current version info.
        /// </summary>
        /// <value>Current version name.</value>
        /// <remarks><para>Value is assigned at run-time.</para></remarks>
        [NonSerialized]
        private string serializedVersion = null;

        /// <summary>
        /// Week setting info.
        /// </summary>
        /// <value>Serialized week info.</value>
        /// <remarks><para>Value is assigned at run-time.</para></remarks>
        [NonSerialized]
        private WeekSetting week = null;

        /// <summary>
        /// Serialized setting of Compatibility.
        /// </summary>
        /// <value>The Serialized Compatibility setting.</value>
        /// <remarks><para>Value is loaded with serialization.</para></remarks>
        [NonSerialized]
        [Obsolete("IEnvironmentSettingProviderを使ってください。", true)]
        private readonly CompatibilitySetting compatibility;

        /// <summary>
        /// Marker action settings.
        /// </summary>
        /// <value>
        /// The <see cref="MarkerActionSetting"/> object.
        /// </value>
        [NonSerialized]
        private MarkerActionSetting markerActionSetting;
        #endregion

        #region デシリアライズ用
        /// <summary>
        /// Stores serialized flying settings.
        /// </summary>
        /// <value>Serialized flying settings.</value>
        /// <remarks><para>Value is loaded with serialization.</para></remarks>
        [OptionalField]
        private ArrayList serializedFlyingSettings = null;

        /// <summary>
        /// Serialized setting of lookup lists.
        /// </summary>
        /// <value>Serialized setting of lookup lists.</value>
        /// <remarks><para>Value is loaded with serialization.</para></remarks>
        [OptionalField]
        private ArrayList serializedLookupListSettings = null;
        #endregion

        #region キャッシュ
        /// <summary>
        /// マーキング対象のファイル (未使用)
        /// </summary>
        [NonSerialized]
        [Obsolete("MarkingDataManager::GetCurrentFileを使え", true)]
        private readonly MarkingFile fileToMark;

        /// <summary>
        /// 使用可能なカウンタコントロール数。
        /// </summary>
        /// <remarks>
        /// <para>読み込み専用</para>
        /// <para>管理者設定値から取得。</para>
        /// </remarks>
        [NonSerialized]
        [Obsolete("MarkingDataManager::CalcNumOfRegistrableCounterForAddingCountValidationを使え", true)]
        private readonly int enableCountNum = LmData.Properties.Constants.Default.CounterTotalCountMax;
        #endregion

        #region 永続化対象外データ
        /// <summary>
        /// カウンタファンクション一覧。
        /// </summary>
        [NonSerialized]
        private FunctionCounterSetting[] counters = new FunctionCounterSetting[LmData.Properties.Constants.Default.CounterCountMax];

        /// <summary>
        /// 期限ファンクション一覧。
        /// </summary>
        [NonSerialized]
        private FunctionLimitDateSetting[] functionLimitDates = new FunctionLimitDateSetting[LmData.Properties.Constants.Default.LimitDateCountMax];

        /// <summary>
        /// ロットファンクション一覧。
        /// </summary>
        [NonSerialized]
        private FunctionLotSetting[] lotSettings = new FunctionLotSetting[LmData.Properties.Constants.Default.LotCountMax];
        #endregion

        #region データ自動採番用
        /// <summary>
        /// ファイル毎の採番情報 (未使用)
        /// </summary>
        [NonSerialized]
        [Obsolete("ファイルは常に1件になったため、使用する必要がなくなった", true)]
        private readonly AutoNumberingInfo fileNumberingInfo;

        /// <summary>
        /// ルートファイルに属するカウンタの採番管理情報。
        /// </summary>
        [NonSerialized]
        private AutoNumberingInfo counterNumberingInfo;

        /// <summary>
        /// ルートファイルに属する期限の採番管理情報。
        /// </summary>
        [NonSerialized]
        private AutoNumberingInfo limitDateNumberingInfo;

        /// <summary>
        /// ルートファイルに属するロットの採番管理情報。
        /// </summary>
        [NonSerialized]
        private AutoNumberingInfo lotNumberingInfo;
        #endregion

        #region 初期化/逆初期化
        /// <summary>
        /// Initializes a new instance of the <see cref="RootFile"/> class.
        /// </summary>
        public RootFile()
            : this(System.DateTime.Now, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RootFile"/> class.
        /// </summary>
        /// <param name="dateModified">更新日時</param>
        /// <param name="machineModelName">Target Model Name</param>
        public RootFile(DateTime dateModified, string machineModelName)
        {
            // A null or empty model name is replaced by the current machine model from the shared
            // editing context.
            this.TargetModelName = string.IsNullOrEmpty(machineModelName) ? ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineModelName() : machineModelName;
            this.FileInfo = new LocalFileInfo("RootFile" + LmFileType.RootFile.GetFileExtension(false), 131071);
            Updating = false;

            this.FileInfo.DateModified = dateModified;
            this.FileInfo.FileType = LmFileType.RootFile;
            this.files = new MarkingFileCollection(this);

            // Only a lookup-list setting is created here. A flying setting is added only by
            // MergeDeserializedSettings when external data is loaded.
            Add(new LookupListSetting(this));
        }
        #endregion

        #region データ設定 (初期化・逆初期化はすべてこれで実施すること)
        /// <summary>
        /// デシリアライズしたファイルを <see cref="RootFile"/> に関連付けます。
        /// </summary>
        /// <param name="file">関連付けるデータ。 <c>null</c> の場合は何もしません。</param>
        internal void AttachSerializedFile(MarkingFile file)
        {
            if (file != null)
            {
                // Existing files are detached before the new one is added, so attaching through
                // this method always leaves exactly one file.
                DetachSerializedFiles();
                if (this.files != null)
                {
                    this.files.Add(file);
                }
            }
        }

        /// <summary>
        /// 関連付けられているファイルをすべて解除します。
        /// </summary>
        /// <returns>関連付けを解除したファイルの一覧。</returns>
        internal IEnumerable<MarkingFile> DetachSerializedFiles()
        {
            if (this.files != null)
            {
                // The items are taken into an array first, because removing from the collection
                // while enumerating it would throw. The same array is returned as the list of
                // removed instances.
                var serialized = this.files.ToArray();
                foreach (var f in serialized)
                {
                    this.files.Remove(f);
                }

                return serialized;  // 関連付けが解除された場合は、削除済みのinstance(serialized)を返す
            }
            else
            {
                return Enumerable.Empty<MarkingFile>();
            }
        }
        #endregion

        #region インデクサープロパティ
        /// <summary>
        /// Gets a list collection.
        /// </summary>
        /// <value>
        /// The ResourceFiles.
        /// </value>
        [Browsable(false)]
        public IList<ResourceFile> ResourceFiles => this.ResourceFilesInternal.Values.ToList().AsReadOnly();

        /// <summary>
        /// 使用中の <see cref="ResourceFile"/> の件数
        /// </summary>
        [Browsable(false)]
        public int UsedResourceFilesCount => this.ResourceFilesInternal.Values.Where(a => !(a.Type == ResourceType.AlSetting)).Count();

        /// <summary>
        /// Gets a list collection.
        /// </summary>
        /// <value>
        /// The Logos.
        /// </value>
        [Browsable(false)]
        public IList<ResourceFile> Logos => this.ResourceFilesInternal.Values.Where(a => (a.Type == ResourceType.Logo)).ToList().AsReadOnly();

        /// <summary>
        /// Gets a list collection.
        /// </summary>
        /// <value>
        /// The Fonts.
        /// </value>
        [Browsable(false)]
        public IList<ResourceFile> Fonts => this.ResourceFilesInternal?.Values?.Where(r => r != null && ResourceType.Font == r.Type)?.ToList() ?? new List<ResourceFile>();

        /// <summary>
        /// Gets a list collection.
        /// </summary>
        /// <value>
        /// The Scripts.
        /// </value>
        [Browsable(false)]
        public IList<ResourceFile> Scripts => this.ResourceFilesInternal.Values.Where(a => (a.Type == ResourceType.Script)).ToList().AsReadOnly();

        /// <summary>
        /// Gets a list collection.
        /// </summary>
        /// <value>
        /// The AlSettings.
        /// </value>
        [Browsable(false)]
        public IList<ResourceFile> AlSettings => this.ResourceFilesInternal?.Values?.Where(r => r != null && ResourceType.AlSetting == r.Type)?.ToList() ?? new List<ResourceFile>();
        #endregion

        #region コレクションの管理
        /// <summary>
        /// Gets a read-only collection of the files this instance holds.
        /// </summary>
        /// <value>
        /// The files held by this instance.
        /// </value>
        /// <remarks>
        /// This might return empty list.
        /// </remarks>
        [Browsable(false)]
        public override System.Collections.ObjectModel.ReadOnlyCollection<ItemBase> Items
        {
            get
            {
                List<ItemBase> items = new List<ItemBase>();
                if (files != null)
                {
                    items.AddRange(files.Cast<ItemBase>());
                }

                return items.AsReadOnly();
            }
        }
        #endregion

        #region データレイヤー密結合機能
        /// <summary>
        /// ファイル情報を参照、設定します。
        /// </summary>
        /// <value>
        /// The FileInfo.
        /// </value>
        [Browsable(false)]
        public LocalFileInfo FileInfo { get; set; }
        #endregion

        #region Irregal members of ItemBase
        /// <summary>
        /// このデータの名前が変更可能か判定します。
        /// </summary>
        /// <value>常に, <c>false</c> が返されます。</value>
        [Browsable(false)]
        public override bool CanChangeName => false;

        /// <summary>
        /// このデータの階層構造の高さです。最上位は<c>1</c>。
        /// </summary>
        /// <value>常に1が返されます。</value>
        [Browsable(false)]
        public override int Level => 1;

        /// <summary>
        /// Gets the first error message that this instance holds. When all of its Settings are NOT invalid, Empty string is returned.
        /// </summary>
        /// <value>最初に見つけたエラー時のエラーメッセージ。</value>
        /// <remarks>
        /// <para>エラーメッセージを持つプロパティは見つかるまでプロパティの定義順通りに探索されます。</para>
        /// <para>現在の探索対象は以下の順です。</para>
        /// <list type="number">
        ///     <item><description><see cref="RootFile.Settings"/>,</description></item>
        /// </list>
        /// </remarks>
        [Browsable(false)]
        public override string FirstError
        {
            // Settings are searched in collection order, and the first non-empty message is
            // returned. An empty string means no setting has an error.
            get { return this.Settings.FirstOrDefault(s => !string.IsNullOrEmpty(s.FirstError))?.FirstError ?? string.Empty; }
        }
        #endregion

        #region シリアライズ対応プロパティ
        /// <summary>
        /// Gets or sets Serialized version info.
        /// </summary>
        /// <value>
        /// The SerializedVersion.
        /// </value>
        [Browsable(false)]
        public string SerializedVersion
        {
            get { return this.serializedVersion; }
            set { this.serializedVersion = value; }
        }
        #endregion

        #region データ属性プロパティ
        /// <summary>
        /// Gets or sets week setting info.
        /// </summary>
        /// <value>
        /// The Week.
        /// </value>
        [Browsable(false)]
        public WeekSetting Week
        {
            get { return this.week; }
            set { this.week = value; }
        }

        /// <summary>
        /// Gets or sets the marker action setting.
        /// </summary>
        /// <value>
        /// The marker action setting.
        /// </value>
        [Browsable(false)]
        public MarkerActionSetting MarkerActionSetting
        {
            get { return this.markerActionSetting; }
            set { this.markerActionSetting = value; }
        }

        /// <summary>
        /// Gets or sets the Counters.
        /// </summary>
        /// <value>
        /// The Counters.
        /// </value>
        [Browsable(false)]
        public FunctionCounterSetting[] Counters
        {
            get { return this.counters; }
            private set { this.counters = value; }
        }

        /// <summary>
        /// Gets or sets the FunctionLimitDates.
        /// </summary>
        /// <value>
        /// The FunctionLimitDates.
        /// </value>
        [Browsable(false)]
        public FunctionLimitDateSetting[] FunctionLimitDates
        {
            get { return this.functionLimitDates; }
            private set { this.functionLimitDates = value; }
        }

        /// <summary>
        /// Gets or sets the LotSettings.
        /// </summary>
        /// <value>
        /// The LotSettings.
        /// </value>
        [Browsable(false)]
        public FunctionLotSetting[] LotSettings
        {
            get { return this.lotSettings; }
            private set { this.lotSettings = value; }
        }

        /// <summary>
        /// Gets setting of floating.
        /// </summary>
        /// <value>
        /// The FlyingSetting.
        /// </value>
        [Browsable(false)]
        public CommonFlyingSetting FlyingSetting => this.Settings.OfType<CommonFlyingSetting>().FirstOrDefault();

        /// <summary>
        /// Gets setting of lookup lists.
        /// </summary>
        /// <value>
        /// The LookupListSetting.
        /// </value>
        [Browsable(false)]
        public LookupListSetting LookupListSetting => this.Settings.OfType<LookupListSetting>().FirstOrDefault();

        /// <summary>
        /// Gets the free counter count.
        /// </summary>
        /// <value>
        /// The free counter count.
        /// </value>
        [Browsable(false)]
        internal int FreeCommonCounter => Constants.Default.CounterCountMax - this.CounterNumberingInfo.Count;

        /// <summary>
        /// Gets the free limit date count.
        /// </summary>
        /// <value>
        /// The free limit date count.
        /// </value>
        [Browsable(false)]
        internal int FreeCommonLimitDate => Constants.Default.LimitDateCountMax - this.LimitDateNumberingInfo.Count;

        /// <summary>
        /// Gets the free lot count.
        /// </summary>
        /// <value>
        /// The free lot count.
        /// </value>
        [Browsable(false)]
        internal int FreeCommonLot => Constants.Default.LotCountMax - this.LotNumberingInfo.Count;

        /// <summary>
        /// Gets the counter numbering info.
        /// </summary>
        /// <value>
        /// The counter numbering info.
        /// </value>
        [Browsable(false)]
        internal AutoNumberingInfo CounterNumberingInfo
        {
            // Created on first use, because NonSerialized fields are null after deserialization
            // and Register or Release may run before anything else sets them.
            [DebuggerStepThrough]
            get { return this.counterNumberingInfo ?? (this.counterNumberingInfo = new AutoNumberingInfo()); }
        }

        /// <summary>
        /// Gets the limit date numbering info.
        /// </summary>
        /// <value>
        /// The limit date numbering info.
        /// </value>
        [Browsable(false)]
        internal AutoNumberingInfo LimitDateNumberingInfo
        {
            [DebuggerStepThrough]
            get { return this.limitDateNumberingInfo ?? (this.limitDateNumberingInfo = new AutoNumberingInfo()); }
        }

        /// <summary>
        /// Gets the lot numbering info.
        /// </summary>
        /// <value>
        /// The lot numbering info.
        /// </value>
        [Browsable(false)]
        internal AutoNumberingInfo LotNumberingInfo
        {
            [DebuggerStepThrough]
            get { return this.lotNumberingInfo ?? (this.lotNumberingInfo = new AutoNumberingInfo()); }
        }
        #endregion

        /// <summary>この <see cref="RootFile"/> を更新中なら <c>true</c> 。</summary>
        [BrowsableAttribute(false)]
        private bool Updating { get; set; }

        #region 永続化機能
        /// <summary>
        /// Gets the <see cref="Dictionary{TKey, TValue}"/> of resource files.
        /// </summary>
        /// <value>
        /// <see cref="ResourceFile"/>'s keys corresponds to the values.
        /// </value>
        [Browsable(false)]
        public Dictionary<string, ResourceFile> ResourceFilesInternal
        {
            get
            {
                // The dictionary is populated only when its OnDeserialization runs. This object's
                // OnDeserialized callback, and any code run before the formatter finishes, may
                // reach the dictionary first. Calling it on every access makes sure the entries
                // and the case-insensitive comparer are restored before anything reads them.
                this.resourceFiles.OnDeserialization(this);
                return this.resourceFiles;
            }
        }
        #endregion

        #region クローン対応

        /// <summary>
        /// 自分自身の複製を作成します。クローン変数も含む。
        /// </summary>
        /// <returns>
        /// 自分自身の複製。
        /// </returns>
        public override object Clone()
        {
            RootFile data = (RootFile)base.Clone();

            // Fresh collections owned by the clone are built so it does not keep this instance's.
            // The skip flags keep the copied items from registering IDs or events again while they
            // are copied in.
            data.files = new MarkingFileCollection(data)
            {
                IsSkipIdRegistration = true,
                IsSkipEventRegistration = true,
            };

            this.files?.SilentCopyItemsTo(data.files, i => data.files.Add(i.CreateClone()));

            data.settings = new SettingCollection(data)
            {
                IsSkipIdRegistration = true,
                IsSkipEventRegistration = true,
            };

            // Each setting is cloned and added through data.Add, so it ends up in the clone's
            // settings collection.
            this.settings?.SilentCopyItemsTo(data.settings, i => data.Add(i.CreateClone()));

            return data;
        }
        #endregion

        #region RootFile コレクション管理用
        /// <summary>
        /// Adds the marking data.
        /// </summary>
        /// <param name="data">追加する編集データ。</param>
        /// <exception cref="InvalidOperationException"><paramref name="data"/> が MarkingFile の場合。</exception>
        internal override void Add(MarkingDataBase data)
        {
            // Files can only be attached through AttachSerializedFile. Data that is neither a
            // MarkingFile nor a SettingBase is ignored without error.
            if (data is MarkingFile)
            {
                throw new InvalidOperationException("MarkingFileをこのメソッドで追加できません。");
            }

            if (data is SettingBase setting)
            {
                this.settings.Add(setting);
            }
        }

        /// <summary>
        /// Inserts the marking data.
        /// </summary>
        /// <param name="index">挿入する位置</param>
        /// <param name="data">挿入する編集データ。</param>
        /// <exception cref="InvalidOperationException"><paramref name="data"/> が MarkingFile の場合。</exception>
        internal override void InsertMarkingData(int index, MarkingDataBase data)
        {
            // Index positions count settings only, since files are kept in a separate collection.
            if (data is MarkingFile)
            {
                throw new InvalidOperationException("MarkingFileをこのメソッドで挿入できません。");
            }

            if (data is SettingBase setting)
            {
                this.settings.Insert(index, setting);
            }
        }

        /// <summary>
        /// Removes the marking data.
        /// </summary>
        /// <param name="data">削除する編集データ。</param>
        /// <exception cref="InvalidOperationException"><paramref name="data"/> が MarkingFile の場合。</exception>
        internal override void Remove(MarkingDataBase data)
        {
            if (data is MarkingFile)
            {
                throw new InvalidOperationException("MarkingFileをこのメソッド削除できません。");
            }

            if (data is SettingBase setting)
            {
                this.settings.Remove(setting);
            }
        }
        #endregion

        #region RootFile: IAutoNumberingSupported members
        /// <summary>
        /// 編集データのIDを正しく設定しなおし、
        /// 採番情報を更新します。
        /// </summary>
        /// <param name="data">IDが更新またはその権利がある<see cref="FunctionSettingBase"/>派生クラスのインスタンス。</param>
        internal override void Register(MarkingDataBase data)
        {
            // NOTE: IDの追加、修正時に適用される番号をチェック、重複する場合はMAX番号に変更し通知する
            if (data != null && data is FunctionSettingBase func)
            {
                if (data is FunctionCounterSetting)
                {
                    int min = Constants.Default.CommonCounterIDMin;
                    int max = Constants.Default.CommonCounterIDMax;
                    // Arrange takes the requested ID and returns a number in [min, max] for this
                    // numbering table. It returns INVALID_ID when it cannot supply one.
                    var newId = this.CounterNumberingInfo.Arrange(func.ID, min, max);
                    if (newId == AutoNumberingInfo.INVALID_ID)
                    {
                        // When no number is available the setting falls back to max, even if
                        // another setting already holds max. The ValidateIds call below is run for
                        // that ID so the clash is checked.
                        newId = max;
                    }

                    // The ID is written to the setting before Regist, so the table and the setting
                    // agree on the same number.
                    func.ID = newId;
                    this.CounterNumberingInfo.Regist(newId);

                    MarkingDataIdValidationHelper.ValidateIds<FunctionCounterSetting>(this, newId);
                }
                else if (data is FunctionLimitDateSetting)
                {
                    int min = Constants.Default.CommonLimitDateIDMin;
                    int max = Constants.Default.CommonLimitDateIDMax;
                    var newId = this.LimitDateNumberingInfo.Arrange(func.ID, min, max);
                    if (newId == AutoNumberingInfo.INVALID_ID)
                    {
                        newId = max;
                    }

                    func.ID = newId;
                    this.LimitDateNumberingInfo.Regist(newId);

                    MarkingDataIdValidationHelper.ValidateIds<FunctionLimitDateSetting>(this, newId);
                }
                else if (data is FunctionLotSetting)
                {
                    int min = Constants.Default.CommonLotIDMin;
                    int max = Constants.Default.CommonLotIDMax;
                    var newId = this.LotNumberingInfo.Arrange(func.ID, min, max);
                    if (newId == AutoNumberingInfo.INVALID_ID)
                    {
                        newId = max;
                    }

                    func.ID = newId;
                    this.LotNumberingInfo.Regist(newId);

                    MarkingDataIdValidationHelper.ValidateIds<FunctionLotSetting>(this, newId);
                }
            }
        }

        /// <summary>
        /// 編集データの採番を解除します。
        /// </summary>
        /// <param name="data">採番を解除する<see cref="FunctionSettingBase"/>派生クラスのインスタンス。</param>
        internal override void Release(MarkingDataBase data)
        {
            if (data != null && data is FunctionSettingBase func)
            {
                if (data is FunctionCounterSetting)
                {
                    this.CounterNumberingInfo.Release(func.ID);

                    MarkingDataIdValidationHelper.ValidateIds<FunctionCounterSetting>(this, func.ID);
                }
                else if (data is FunctionLimitDateSetting)
                {
                    this.LimitDateNumberingInfo.Release(func.ID);

                    MarkingDataIdValidationHelper.ValidateIds<FunctionLimitDateSetting>(this, func.ID);
                }
                else if (data is FunctionLotSetting)
                {
                    this.LotNumberingInfo.Release(func.ID);

                    MarkingDataIdValidationHelper.ValidateIds<FunctionLotSetting>(this, func.ID);
                }
            }
        }
        #endregion

        #region リソース操作
        /// <summary>
        /// <see cref="ResourceFile"/>を追加します。
        /// </summary>
        /// <param name="resource">追加する<see cref="ResourceFile"/>。</param>
        internal void AddResource(ResourceFile resource)
        {
            this.AddResource(resource, true);
        }

        /// <summary>
        /// <see cref="ResourceFile"/>を追加します。
        /// </summary>
        /// <param name="resource">追加する<see cref="ResourceFile"/>。</param>
        /// <param name="force">同じキーが存在したら強制上書きするか。</param>
        internal void AddResource(ResourceFile resource, bool force)
        {
            this.AddResource(resource, force, true, true);
        }

        /// <summary>
        /// <see cref="ResourceFile"/>を削除します。
        /// </summary>
        /// <param name="resource">The Resource file.</param>
        /// <param name="isRemovePhysicalFile">ファイル自体も削除するか。</param>
        internal void RemoveResource(ResourceFile resource, bool isRemovePhysicalFile = true)
        {
            RemoveResourceCore(resource, isRemovePhysicalFile);
        }

        /// <summary>
        /// 指定したキーを持つ<see cref="ResourceFile"/>インスタンスを返します。
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>指定された<see cref="ResourceFile"/>インスタンス。</returns>
        internal ResourceFile GetResource(string key)
        {
            // A missing key gives null instead of the exception the indexer would throw. A null
            // key still throws from ContainsKey.
            if (!this.ResourceFilesInternal.ContainsKey(key))
            {
                return null;
            }

            return this.ResourceFilesInternal[key];
        }
        #endregion

        #region 透過的に操作するためのメソッド
        /// <summary>
        /// 既存のデータを、<paramref name="newSettings"/>で置き換えます。
        /// </summary>
        /// <param name="newSettings">新しい<see cref="SettingBase"/>一覧。</param>
        /// <remarks>
        /// <para>このクラスの内部持続化データは変更されますが、外部への通知は行われません。</para>
        /// </remarks>
        internal void Replace(List<SettingBase> newSettings)
        {
            // While Updating is true, every Internal raise override below drops its event.
            // Clearing and refilling therefore reach no observers, and the flag must be reset
            // afterwards.
            Updating = true;

            this.settings.Clear();

            foreach (var s in newSettings)
            {
                this.settings.Add(s);
            }

            // The dropped events no longer keep the counter, lot and limit-date caches, so they
            // are rebuilt from the new settings here, again without any notice.
            this.Counters = null;
            this.FunctionLimitDates = null;
            this.LotSettings = null;
            this.UpdateCaches();

            Updating = false;
        }

        /// <summary>
        /// 既存のデータを、<paramref name="resources"/>で置き換えます。
        /// </summary>
        /// <param name="resources">新しい<see cref="ResourceFile"/>一覧。</param>
        /// <remarks>
        /// <para>このクラスの内部持続化データは変更されますが、外部への通知は行われません。</para>
        /// </remarks>
        internal void Replace(List<ResourceFile> resources)
        {
            Updating = true;

            // The keys are copied to a list first, because removing entries while enumerating Keys
            // would throw.
            var key = this.ResourceFilesInternal.Keys.ToList();
            foreach (var k in key)
            {
                this.ResourceFilesInternal.Remove(k);
            }

            foreach (var r in resources)
            {
                // Resources are added with force and copied to the system area, but without
                // raising events. Each one still goes through the font file-name check, so a font
                // clash throws part-way through the list.
                AddResource(r, true, false, true);
            }

            // This is set after any resource replacement, whether or not fonts were among them.
            NeedFontReload = true;

            Updating = false;
        }
        #endregion

        #region Don't static members of MarkingDataBase (抽象メソッドの実装)
        /// <summary>
        /// GetAllChildrenValidFunctions - エラーチェックの組み合わせ元になる有効チェック処理を一覧で返す
        /// </summary>
        /// <returns>
        /// (対象, コールバックメソッドのペア) の一覧。
        /// </returns>
        internal override IList<MarkingDataBase.CombCheckFunctions> GetAllChildrenValidFunctions() =>
            new List<MarkingDataBase.CombCheckFunctions>();
        #endregion

        #region 固有メソッド
        /// <summary>
        /// ファイル内にある設定を返します。
        /// </summary>
        /// <typeparam name="T">返す設定の型。</typeparam>
        /// <param name="id">設定のＩＤ。</param>
        /// <returns>返す設定。</returns>
        internal T GetFunctionTextSetting<T>(int id)
            where T : FunctionSettingBase
        {
            // This returns the first setting of type T with the ID, or null when none matches.
            return this.Settings.OfType<T>().Where(setting => setting.ID == id).FirstOrDefault();
        }
        #endregion

        #region Raiseイベントオーバーライド
        #region EventHandler
        /// <summary>
        /// プロパティ変更を、観察者へ通知する。
        /// </summary>
        /// <param name="sender">入れ子中に一番深いオブジェクト。</param>
        /// <param name="e">元データ情報</param>
        protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Numbering is updated before the Updating check. An ID change made during a bulk
            // Replace still releases the old number and registers the new one, even though the
            // event itself is swallowed.
            if (sender is IAutoNumberingSupported autoNumberingData &&
                e is PropertyChangedExtendedEventArgs<int> intArgs)
            {
                UpdateNumberingInfo(autoNumberingData, intArgs);
            }

            if (!Updating)
            {
                base.InternalRaisePropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// エラー状態の変更を通知する。
        /// </summary>
        /// <param name="sender">エラーを感知したオブジェクト</param>
        protected override void InternalRaiseHasErrorChanged(object sender)
        {
            if (!Updating)
            {
                base.InternalRaiseHasErrorChanged(sender);
            }
        }

        /// <summary>
        /// プロパティのエラー状態の変更通知する。
        /// </summary>
        /// <param name="sender">エラーを感知したオブジェクト</param>
        /// <param name="propertyName">エラーを感知したプロパティ名</param>
        protected override void InternalRaisePropertyErrorsChanged(object sender, string propertyName)
        {
            if (!Updating)
            {
                base.InternalRaisePropertyErrorsChanged(sender, propertyName);
            }
        }

        /// <summary>
        /// 自身の個別エラー状態の変更通知する。
        /// </summary>
        /// <param name="sender">エラーを感知したオブジェクト</param>
        protected override void InternalRaiseInstanceErrorChanged(object sender)
        {
            if (!Updating)
            {
                base.InternalRaiseInstanceErrorChanged(sender);
            }
        }

        /// <summary>
        /// 複合変更を観察者へ通知する。
        /// イベントのバブルアップを行います。
        /// </summary>
        /// <param name="sender">入れ子中に一番深いオブジェクト。</param>
        protected override void InternalRaiseEndPropertiesChanged(object sender)
        {
            if (!Updating)
            {
                base.InternalRaiseEndPropertiesChanged(sender);
            }
        }

        /// <summary>
        /// コレクション変更を観察者へ通知する。
        /// イベントのバブルアップを行います。
        /// </summary>
        /// <param name="sender">入れ子中に一番深いオブジェクト。</param>
        /// <param name="e">元データ</param>
        protected override void InternalRaiseCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Nothing below runs while Updating is set, including the function cache update.
            // Settings added by Replace are therefore not placed in the counter, lot or limit-date
            // arrays by this path.
            if (!Updating)
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    // Only the first item of a multi-item Add or Remove reaches the cache. Replace
                    // and Reset actions leave the cache untouched.
                    object obj = e.NewItems[0];
                    this.UpdateFunctionCache(obj, false);
                }

                if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    object obj = e.OldItems[0];
                    this.UpdateFunctionCache(obj, true);
                }

                base.InternalRaiseCollectionChanged(sender, e);
            }
        }

        /// <summary>
        /// 集約したIDを付加しなおす
        /// </summary>
        /// <param name="data">採番情報をもつオブジェクト</param>
        /// <param name="e">IDが異なるイベントデータ</param>
        private void UpdateNumberingInfo(IAutoNumberingSupported data, PropertyChangedExtendedEventArgs<int> e)
        {
            // Only an int-typed change to the property named "ID" moves a number. The old value is
            // released before the new one is registered, so changing an ID to its current value
            // leaves it registered.
            if (data != null && e != null && e.PropertyName == "ID")
            {
                if (data is FunctionCounterSetting)
                {
                    CounterNumberingInfo.Release(e.OldValue);
                    CounterNumberingInfo.Regist(e.NewValue);

                    MarkingDataIdValidationHelper.ValidateIds<FunctionCounterSetting>(this, new[] { e.OldValue, e.NewValue });
                }
                else if (data is FunctionLimitDateSetting)
                {
                    LimitDateNumberingInfo.Release(e.OldValue);
                    LimitDateNumberingInfo.Regist(e.NewValue);

                    MarkingDataIdValidationHelper.ValidateIds<FunctionLimitDateSetting>(this, new[] { e.OldValue, e.NewValue });
                }
                else if (data is FunctionLotSetting)
                {
                    LotNumberingInfo.Release(e.OldValue);
                    LotNumberingInfo.Regist(e.NewValue);

                    MarkingDataIdValidationHelper.ValidateIds<FunctionLotSetting>(this, new[] { e.OldValue, e.NewValue });
                }
            }
        }

        /// <summary>指定したフォント名を登録されているかを判断します</summary>
        /// <param name="key">フォントのキー名</param>
        /// <param name="filename">ファイル名</param>
        /// <returns>
        /// 指定したフォント名を登録されていたら true
        /// そうでなかったら false
        /// </returns>
        public bool IsRegisteredFontName(string key, string filename)
        {
            // Both names are lowercased with the current culture. A resource with a null Filename
            // would make this throw.
            return this.ResourceFilesInternal.Values.Any(v => (v.Key != key) && (v.Filename.ToLower() == filename.ToLower()));
        }
        #endregion
        #endregion

        #region ResourceFile操作

        /// <summary>
        /// リソースファイルを追加する内部実装
        /// </summary>
        /// <param name="resource">リソースファイル</param>
        /// <param name="force">上書き</param>
        /// <param name="riseEvent">Raiseイベント発行</param>
        /// <param name="copyToSystem">システム領域へのファイルコピー</param>
        /// <exception cref="OverwriteConfirmationException">
        /// force == false かつ 上書きデータを検知した場合
        /// </exception>
        /// <exception cref="LaserMarkerException">
        /// フォントのファイル名が重複した場合
        /// </exception>
        internal void AddResource(ResourceFile resource, bool force, bool riseEvent, bool copyToSystem)
        {
            if (resource == null)
            {
                return;
            }

            NotifyCollectionChangedAction action = NotifyCollectionChangedAction.Add;
            List<ResourceFile> replaceOldItems = new List<ResourceFile>();

            // フォントかどうか
            if (resource.Type == ResourceType.Font)
            {
                // フォント名の重複チェック
                if (IsRegisteredFontName(resource.Key, resource.Filename))
                {
                    // This throws before anything is changed, including DateFontChanged and the
                    // resource dictionary.
                    throw new LaserMarkerException("E2038", LaserMarkerException.ErrorType.Warning);
                }

                DateFontChanged = DateTime.Now;
            }

            // リソースファイルがすでに存在した場合
            if (this.ResourceFilesInternal.ContainsKey(resource.Key))
            {
                // An existing key turns the event into a Replace carrying the old instance. With
                // force false, the duplicate-key exception below comes first.
                action = NotifyCollectionChangedAction.Replace;
                replaceOldItems.Add(this.ResourceFilesInternal[resource.Key]);
            }

            var provider = ServiceLocator.Instance.GetService<IResourceFileProvider>();
            // The cached conversion parameter for this key is cleared before the add is attempted,
            // so it is cleared even when the add then throws.
            provider?.ClearCachedVecConvertParameter(resource.Key);

            if (force)
            {
                // With force, the existing entry for the key is removed first, so the Add below
                // cannot fail on that key. For vector file types the sibling keys with the type's
                // other extensions are removed as well.
                var removeTargetKeys = GetRemoveTargetKeys(resource.FileType, resource.Key);
                RemoveResourceFiles(removeTargetKeys);

                // リソースファイルを追加
                this.ResourceFilesInternal.Add(resource.Key, resource);
            }
            else
            {
                try
                {
                    this.ResourceFilesInternal.Add(resource.Key, resource);
                }
                catch (ArgumentException)
                {
                    // Without force, a key already present becomes an
                    // OverwriteConfirmationException and the dictionary is left unchanged. A null
                    // key would also end here, since ArgumentNullException derives from
                    // ArgumentException.
                    throw new OverwriteConfirmationException("ResourceKey is duplicated.");
                }
            }

            // Parent連携
            resource.Parent = this;

            // システム領域へコピー
            if (copyToSystem)
            {
                // The copy runs only after the entry is in the dictionary and its Parent is set.
                resource.CopyToSystem(false);
            }

            // 情報を通知
            if (riseEvent)
            {
                if (action == NotifyCollectionChangedAction.Add)
                {
                    RaiseCollectionChanged(this, new NotifyCollectionChangedEventArgs(action, new List<ResourceFile>() { resource }));
                }
                else
                {
                    RaiseCollectionChanged(this, new NotifyCollectionChangedEventArgs(action, new List<ResourceFile>() { resource }, replaceOldItems));
                }
            }
        }

        /// <summary>
        /// リソースファイルを削除する
        /// </summary>
        /// <param name="resource">削除リソースファイル</param>
        /// <param name="delete">削除フラグ</param>
        private void RemoveResourceCore(ResourceFile resource, bool delete)
        {
            // Font
            if (resource.Type == ResourceType.Font)
            {
                // Removing a font also updates the change time, as adding one does.
                DateFontChanged = DateTime.Now;
            }

            // Entries are removed by key, not by instance, so whatever entry holds these keys is
            // removed. For vector types the sibling files go too.
            var removeTargetKeys = GetRemoveTargetKeys(resource.FileType, resource.Key);
            RemoveResourceFiles(removeTargetKeys);

            // Parent連携
            resource.Parent = null;

            if (delete)
            {
                // ファイル削除
                resource.Remove();
            }

            // The Remove event is raised even when no entry with these keys was present.
            RaiseCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new List<ResourceFile>() { resource }));
        }

        /// <summary>
        /// Gets removal target keys.
        /// </summary>
        /// <param name="fileType">ファイルタイプ</param>
        /// <param name="key">キー</param>
        /// <returns>リソースファイル一覧のキー</returns>
        private IEnumerable<string> GetRemoveTargetKeys(LmFileType fileType, string key)
        {
            List<string> keys = new List<string>();

            // && binds tighter than ||, so this matches VecFile or any type from VecSmallTime to
            // VecSmallTime11. The range depends on the declaration order of LmFileType.
            if (fileType == LmFileType.VecFile || fileType >= LmFileType.VecSmallTime && fileType <= LmFileType.VecSmallTime11)
            {
                var exts = fileType.GetFileExtensions().Union(fileType.GetHiddenFileExtensions());

                foreach (var ext in exts)
                {
                    // The extension is swapped on the key. For example, with key "mark.x" and
                    // extensions ".x" and ".y", this gives "mark.x" and "mark.y".
                    keys.Add(PathHelper.GetFileNameWithoutExtension(key) + ext);
                }
            }
            else
            {
                keys.Add(key);
            }

            return keys;
        }

        /// <summary>
        /// リソースファイルを削除する
        /// </summary>
        /// <param name="keys">削除対象のキー</param>
        private void RemoveResourceFiles(IEnumerable<string> keys)
        {
            foreach (var key in keys)
            {
                if (this.ResourceFilesInternal.ContainsKey(key))
                {
                    this.ResourceFilesInternal.Remove(key);
                }
            }
        }
        #endregion

        /// <summary>
        /// 非永続化フィールドを更新します。
        /// </summary>
        /// <param name="obj">
        /// InternalRaiseCollectionChanged.NewItems[0] もしくは、
        /// InternalRaiseCollectionChanged.OldItems[0]
        /// </param>
        /// <param name="isRemove">
        /// (true) リムーブ
        /// (false) アド
        /// </param>
        private void UpdateFunctionCache(object obj, bool isRemove = false)
        {
            if (this.Counters != null)
            {
                FunctionCounterSetting func = obj as FunctionCounterSetting;
                if (func != null && (func.ID >= Constants.Default.CommonCounterIDMin && func.ID <= Constants.Default.CommonCounterIDMax))
                {
                    // The slot is the ID minus the range minimum: a counter whose ID equals
                    // CommonCounterIDMin lands in slot 0, and one three above it in slot 3. IDs
                    // outside the common range never reach the array.
                    this.Counters[func.ID - Constants.Default.CommonCounterIDMin] = isRemove ? null : func;
                }
            }

            if (this.LotSettings != null)
            {
                FunctionLotSetting func = obj as FunctionLotSetting;
                if (func != null && (func.ID >= Constants.Default.CommonLotIDMin && func.ID <= Constants.Default.CommonLotIDMax))
                {
                    this.LotSettings[func.ID - Constants.Default.CommonLotIDMin] = isRemove ? null : func;
                }
            }

            if (this.FunctionLimitDates != null)
            {
                FunctionLimitDateSetting func = obj as FunctionLimitDateSetting;
                if (func != null && (func.ID >= Constants.Default.CommonLimitDateIDMin && func.ID <= Constants.Default.CommonLimitDateIDMax))
                {
                    this.FunctionLimitDates[func.ID - Constants.Default.CommonLimitDateIDMin] = isRemove ? null : func;
                }
            }
        }

        #region シリアライズ機能
        /// <summary>
        /// デシリアライズ直後に呼ばれるコールバック
        /// </summary>
        /// <param name="context">実行時のコンテキスト。</param>
        /// <remarks>
        /// OnDeserializedの呼ばれる順序は未定義です。
        /// 他の <see cref="ItemBase"/> 派生クラスが実体化しているとは限りません。
        /// </remarks>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // The settings are merged first so that UpdateCaches below sees any restored function
            // settings. For other usages the settings stay as deserialized.
            if (DeserializationUsage.ExternalData == DeserializationContextHelper.ConvertToUsage(context))
            {
                this.MergeDeserializedSettings();
            }

            // NOTE: 旧ルートファイルでは基本設定がないので,カウンタ他を補完する
            this.UpdateCaches();

            // NOTE: 他のデータに自分を持ちたいのでここで。
            this.SetResourceFilesParent();

            // TargetModelName is corrected later through IDelayInitializeItem.Initialize, and only
            // for external data. The machine parameters are not available inside this callback.
            if (DeserializationUsage.ExternalData == DeserializationContextHelper.ConvertToUsage(context))
            {
                DeserializationContextHelper.AddDelayInitializeItem(context, this);
            }
        }
        #endregion

        #region デシリアライズ後の初期化を遅延させる
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="machineParameters">The machine params.</param>
        void IDelayInitializeItem.Initialize(MachineParameters machineParameters) 
        {
            this.InitializeTargetModelName(machineParameters);
        }

        /// <summary>
        /// Initializes the TargetModelName.
        /// </summary>
        /// <param name="machineParameters">The machine params.</param>
        internal void InitializeTargetModelName(MachineParameters machineParameters)
        {
            // The stored name is replaced by the machine's model name whenever the two differ,
            // ignoring case. A difference only in letter case keeps the stored spelling.
            var noMaster = TargetModelName;
            var redirected = machineParameters.ModelName;
            if (!StringHelper.CompareOrdinalIgnoreCase(noMaster, redirected))
            {
                TargetModelName = redirected;
            }
        }
        #endregion

        #region シリアライズ前に実行するメソッド
        /// <summary>
        /// シリアライズ直前に呼ばれるコールバック
        /// </summary>
        /// <param name="context">実行時のコンテキスト。</param>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
            {
                // For external data, the flying setting and the lookup-list setting are also
                // written to their own OptionalField lists. MergeDeserializedSettings reads those
                // lists back when the settings collection lacks them.
                this.serializedFlyingSettings = SerializationHelper.DetachSerializingDataFrom<CommonFlyingSetting>(this, this.settings, null);
                this.serializedLookupListSettings = SerializationHelper.DetachSerializingDataFrom<LookupListSetting>(this, this.settings, null);
            }
        }
        #endregion

        #region デシリアライズ補正用
        /// <summary>
        /// Merges the deserialized settings.
        /// </summary>
        /// <remarks>
        /// <c>CommonFlyingSetting</c> または <c>LookupListSetting</c> が見つからない場合は、
        /// シリアライズデータから復元し、それもなければ新規に作成します。
        /// </remarks>
        private void MergeDeserializedSettings()
        {
            List<SettingBase> insertions = new List<SettingBase>();

            // CommonFlyingSetting を解凍
            if (this.settings.OfType<CommonFlyingSetting>().Count() == 0)
            {
                var flyingSetting = SerializationHelper.GetFirstDeserializedDataFrom<CommonFlyingSetting>(this.serializedFlyingSettings)
                                    ?? new CommonFlyingSetting(this);
                insertions.Add(flyingSetting);
            }

            // LookupListSetting を解凍
            if (this.settings.OfType<LookupListSetting>().Count() == 0)
            {
                var lookupListSetting = SerializationHelper.GetFirstDeserializedDataFrom<LookupListSetting>(this.serializedLookupListSettings)
                                        ?? new LookupListSetting(this);
                insertions.Add(lookupListSetting);
            }

            SerializationHelper.AttachDeserializedDataTo<SettingBase>(this, this.settings, insertions);

            // The side lists are cleared once merged, so stale copies are not kept in memory or
            // written again unchanged.
            SerializationHelper.ResetDeserializedData(ref this.serializedFlyingSettings);
            SerializationHelper.ResetDeserializedData(ref this.serializedLookupListSettings);
        }
        #endregion

        #region 非永続化フィールド更新用
        /// <summary>
        /// 非永続化フィールドを更新する
        /// </summary>
        public void UpdateCaches()
        {
            // The arrays are created only when missing, with one slot per allowed function of each
            // kind.
            if (this.Counters == null)
            {
                this.Counters = new FunctionCounterSetting[Constants.Default.CounterCountMax];
            }

            if (this.FunctionLimitDates == null)
            {
                this.FunctionLimitDates = new FunctionLimitDateSetting[Constants.Default.LimitDateCountMax];
            }

            if (this.LotSettings == null)
            {
                this.LotSettings = new FunctionLotSetting[Constants.Default.LotCountMax];
            }

            // Slots are filled for the current settings but never cleared here. An entry left from
            // a removed setting stays until a Remove event clears it.
            var counters = this.Settings.OfType<FunctionCounterSetting>();
            foreach (var counter in counters)
            {
                UpdateFunctionCache(counter);
            }

            var lots = this.Settings.OfType<FunctionLotSetting>();
            foreach (var lot in lots)
            {
                UpdateFunctionCache(lot);
            }

            var limitDates = this.Settings.OfType<FunctionLimitDateSetting>();
            foreach (var limitDate in limitDates)
            {
                UpdateFunctionCache(limitDate);
            }
        }

        /// <summary>
        /// リソースファイルのParentを自分に設定する
        /// </summary>
        private void SetResourceFilesParent()
        {
            // Resources restored from the stream are given this root as Parent again, the same
            // link AddResource sets.
            foreach (var kvp in this.ResourceFilesInternal)
            {
                kvp.Value.Parent = this;
            }
        }

        /// <summary>
        /// GCで回収されないデータをクリアする。
        /// </summary>
        /// <remarks>
        /// リソースは、ファイルのロックを解除するためにメモリからもキャッシュからも削除するべきのため機能設定はしない。
        /// </remarks>
        public void CleanupCollections()
        {
            // Each file and setting is cleaned and its parent link cut, so neither keeps this root
            // alive after cleanup.
            this.files?.Cleanup(i =>
            {
                i.CleanupCollections();
                i.SetParent(null);
            });

            // 設定項目をクリア
            this.settings?.Cleanup(i =>
            {
                i.CleanupCollections();
                i.SetParent(null);
            });
        }

        #endregion
    }
}
