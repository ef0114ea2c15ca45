/*
 * Keeps one editable grid row in step with a single lot period setting held in SelectedObject.
 * RefreshContents copies the setting's start and end year, month, day, hour, minute, week,
 * day-of-week and counter values, plus its Data text, into the row's properties. Proposed values
 * are checked by Validate against a clone of the setting. GetPropertyError reports the setting's
 * own stored errors, and both translate row property names through ConvertToPropertyName.
 * BeginEdit snapshots the row and CancelEdit restores that snapshot. EndEdit writes only the
 * changed values into a clone of the setting and hands the before and after pair to
 * CommonFeatures.UpdateMarkingData.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows.Media.Media3D;

using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;

using VeltaLor;
using LmCore;
using LmCore.MarkingEdit;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// ロット期間明細設定行情報の定義を表わすクラスです。
    /// </summary>
    [Localizable(false)]
    public class LotPeriodSettingRowInfo : IndexedFunctionSettingBase, IEditableObject, IPropertyValidationHandler
    {
        #region Fields

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.StartPeriodYear"/>.
        /// </summary>
        private int? startPeriodYear;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.EndPeriodYear"/>.
        /// </summary>
        private int? endPeriodYear;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.StartPeriodMonth"/>.
        /// </summary>
        private int? startPeriodMonth;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.EndPeriodMonth"/>.
        /// </summary>
        private int? endPeriodMonth;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.StartPeriodDay"/>.
        /// </summary>
        private int? startPeriodDay;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.EndPeriodDay"/>.
        /// </summary>
        private int? endPeriodDay;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.StartPeriodHour"/>.
        /// </summary>
        private int? startPeriodHour;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.EndPeriodHour"/>.
        /// </summary>
        private int? endPeriodHour;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.StartPeriodMin"/>.
        /// </summary>
        private int? startPeriodMin;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.EndPeriodMin"/>.
        /// </summary>
        private int? endPeriodMin;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.StartPeriodWeek"/>.
        /// </summary>
        private int? startPeriodWeek;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.EndPeriodWeek"/>.
        /// </summary>
        private int? endPeriodWeek;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.StartPeriodDayOfWeek"/>.
        /// </summary>
        private LotDayOfWeekType startPeriodDayOfWeek = LotDayOfWeekType.None;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.EndPeriodDayOfWeek"/>.
        /// </summary>
        private LotDayOfWeekType endPeriodDayOfWeek = LotDayOfWeekType.None;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.StartPeriod"/>.
        /// </summary>
        private int? startPeriodCounter;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.EndPeriod"/>.
        /// </summary>
        private int? endPeriodCounter;

        /// <summary>
        /// An instance of <see cref="LmCore.MarkingData.LotPeriodSetting.Data"/>.
        /// </summary>
        private string lotText = string.Empty;

        /// <summary>
        /// <see cref="IPropertyValidationHandler.Validate"/>の高速化のためのキャッシュデータです。
        /// </summary>
        private readonly Dictionary<string, string> cachedPropertyErrorKeys;

        /// <summary>
        /// Hold a backup data.
        /// </summary>
        private LotPeriodSettingRowInfo backupCopy;

        /// <summary>
        /// Get a boolean that specifies whether this instance is in edit mode.
        /// </summary>
        private bool isInEditMode;


        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="LotPeriodSettingRowInfo"/>クラスのインスタンスを初期化します。
        /// </summary>
        public LotPeriodSettingRowInfo()
        {
            // The cache starts empty and GetPropertyError fills it through GetOrAdd, keyed by
            // column name, with the property name that ConvertToPropertyName produced for it.
            this.cachedPropertyErrorKeys = new Dictionary<string, string>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// 開始時間指定年指を取得または設定します。
        /// </summary>
        public int? StartPeriodYear
        {
            get { return this.startPeriodYear; }
            // Every setter in this class stores through SetPropertyValue, and RefreshContents and
            // CancelEdit also write through these setters rather than the fields.
            set { this.SetPropertyValue(value, ref this.startPeriodYear); }
        }

        /// <summary>
        /// 終了時間指定年値を取得または設定します。
        /// </summary>
        public int? EndPeriodYear
        {
            get { return this.endPeriodYear; }
            set { this.SetPropertyValue(value, ref this.endPeriodYear); }
        }

        /// <summary>
        /// 開始時間指定月値を取得または設定します。
        /// </summary>
        public int? StartPeriodMonth
        {
            get { return this.startPeriodMonth; }
            set { this.SetPropertyValue(value, ref this.startPeriodMonth); }
        }

        /// <summary>
        /// 終了時間指定月値を取得または設定します。
        /// </summary>
        public int? EndPeriodMonth
        {
            get { return this.endPeriodMonth; }
            set { this.SetPropertyValue(value, ref this.endPeriodMonth); }
        }

        /// <summary>
        /// 開始時間指定日値を取得または設定します。
        /// </summary>
        public int? StartPeriodDay
        {
            get { return this.startPeriodDay; }
            set { this.SetPropertyValue(value, ref this.startPeriodDay); }
        }

        /// <summary>
        /// 終了時間指定日値を取得または設定します。
        /// </summary>
        public int? EndPeriodDay
        {
            get { return this.endPeriodDay; }
            set { this.SetPropertyValue(value, ref this.endPeriodDay); }
        }

        /// <summary>
        /// 開始時間指定時値を取得または設定します。
        /// </summary>
        public int? StartPeriodHour
        {
            get { return this.startPeriodHour; }
            set { this.SetPropertyValue(value, ref this.startPeriodHour); }
        }

        /// <summary>
        /// 終了時間指定時値を取得または設定します。
        /// </summary>
        public int? EndPeriodHour
        {
            get { return this.endPeriodHour; }
            set { this.SetPropertyValue(value, ref this.endPeriodHour); }
        }

        /// <summary>
        /// 開始時間指定分値を取得または設定します。
        /// </summary>
        public int? StartPeriodMin
        {
            get { return this.startPeriodMin; }
            set { this.SetPropertyValue(value, ref this.startPeriodMin); }
        }

        /// <summary>
        /// 終了時間指定分値を取得または設定します。
        /// </summary>
        public int? EndPeriodMin
        {
            get { return this.endPeriodMin; }
            set { this.SetPropertyValue(value, ref this.endPeriodMin); }
        }

        /// <summary>
        /// 開始時間指定週値を取得または設定します。
        /// </summary>
        public int? StartPeriodWeek
        {
            get { return this.startPeriodWeek; }
            set { this.SetPropertyValue(value, ref this.startPeriodWeek); }
        }

        /// <summary>
        /// 終了時間指定週値を取得または設定します。
        /// </summary>
        public int? EndPeriodWeek
        {
            get { return this.endPeriodWeek; }
            set { this.SetPropertyValue(value, ref this.endPeriodWeek); }
        }

        /// <summary>
        /// 開始時間指定曜日値を取得または設定します。
        /// </summary>
        public LotDayOfWeekType StartPeriodDayOfWeek
        {
            get { return this.startPeriodDayOfWeek; }
            set { this.SetPropertyValue(value, ref this.startPeriodDayOfWeek); }
        }

        /// <summary>
        /// 終了時間指定曜日値を取得または設定します。
        /// </summary>
        public LotDayOfWeekType EndPeriodDayOfWeek
        {
            get { return this.endPeriodDayOfWeek; }
            set { this.SetPropertyValue(value, ref this.endPeriodDayOfWeek); }
        }

        /// <summary>
        /// 開始カウンタ値を取得または設定します。
        /// </summary>
        public int? StartPeriodCounter
        {
            get { return this.startPeriodCounter; }
            set { this.SetPropertyValue(value, ref this.startPeriodCounter); }
        }

        /// <summary>
        /// 終了カウンタ値を取得または設定します。
        /// </summary>
        public int? EndPeriodCounter
        {
            get { return this.endPeriodCounter; }
            set { this.SetPropertyValue(value, ref this.endPeriodCounter); }
        }

        /// <summary>
        /// ロット文字を取得または設定します。
        /// </summary>
        public string LotText
        {
            get { return this.lotText; }
            // The setter is private, so LotText mirrors the setting's Data and is filled only by
            // RefreshContents; EndEdit neither compares it nor writes it back.
            private set { this.SetPropertyValue(value, ref this.lotText); }
        }

        #endregion

        #region IPropertyValidationHandler members

        /// <summary>
        /// Checks a proposed value without touching the live setting. The value is written into a
        /// clone of SelectedObject, only the mapped property is validated there, and the clone's
        /// error for that property decides the result. For example, a value proposed for
        /// StartPeriodCounter is set on the clone's StartPeriod property. The method returns false
        /// with the clone's message if validation records an error, otherwise true with an empty
        /// message.
        /// </summary>
        bool IPropertyValidationHandler.Validate(string propertyName, object value, out string errorMessage)
        {
            // Working on a clone keeps the proposed value off the live setting, so a rejected
            // value never reaches the marking data.
            var cloned = this.SelectedObject.CreateClone();

            // Row names such as EndPeriodCounter differ from the setting's EndPeriod, so the name
            // is translated before the descriptor lookup; names that do not map become an empty
            // string.
            var propertyNameForLotPeriodSetting = this.ConvertToPropertyName(propertyName);

            var propertyDescriptor =
                    PropertyNameHelper.GetPropertyDescriptor(cloned, propertyNameForLotPeriodSetting);

            // When no descriptor is found, the value is not applied and the clone is validated
            // with the value it already had.
            if (propertyDescriptor != null)
            {
                propertyDescriptor.SetValue(cloned, value);
            }

            cloned.ValidateProperty(propertyNameForLotPeriodSetting);

            var resultErrorMesage = string.Empty;
            // A true result means the clone now holds an error for this property; its message is
            // passed back and the value is reported invalid.
            if (cloned.TryGetPropertyError(propertyNameForLotPeriodSetting, out resultErrorMesage))
            {
                errorMessage = resultErrorMesage;
                return false;
            }

            // The success path must still assign the out parameter, hence the explicit empty
            // message.
            errorMessage = string.Empty;
            return true;
        }

        #endregion

        //IIndexedFunctionSetting
        /// <summary>
        /// Get index value.
        /// </summary>
        /// <param name="setting">対象設定</param>
        /// <returns>インデックス値</returns>
        protected override int GetIndex(SettingBase setting)
        {
            // The index is one-based within the parent's PeriodSettings, so the first period entry
            // gives 1. A setting of another type, or one whose Parent is not a FunctionLotSetting,
            // gives 0.
            var ramSetting = setting as FunctionLotPeriodSetting;
            if (ramSetting != null)
            {
                var parentRamSetting = ramSetting.Parent as FunctionLotSetting;
                if (parentRamSetting != null)
                {
                    return parentRamSetting.PeriodSettings.IndexOf(ramSetting) + 1;
                }
            }
            return 0;
        }

        //FunctionSettingRowBase
        /// <summary>
        /// 設定を変更したときの値を更新します。
        /// </summary>
        /// <param name="setting">変更した設定情報</param>
        internal override void RefreshContents(SettingBase setting)
        {
            // Settings of any other type are ignored and the row keeps its values. Three names
            // differ between row and setting: StartPeriod and EndPeriod fill the Counter
            // properties, and Data fills LotText, matching the mapping in ConvertToPropertyName.
            var ramSetting = setting as FunctionLotPeriodSetting;
            if (ramSetting != null)
            {
                this.StartPeriodYear = ramSetting.StartPeriodYear;
                this.EndPeriodYear = ramSetting.EndPeriodYear;
                this.StartPeriodMonth = ramSetting.StartPeriodMonth;
                this.EndPeriodMonth = ramSetting.EndPeriodMonth;
                this.StartPeriodDay = ramSetting.StartPeriodDay;
                this.EndPeriodDay = ramSetting.EndPeriodDay;
                this.StartPeriodHour = ramSetting.StartPeriodHour;
                this.EndPeriodHour = ramSetting.EndPeriodHour;
                this.StartPeriodMin = ramSetting.StartPeriodMin;
                this.EndPeriodMin = ramSetting.EndPeriodMin;
                this.StartPeriodWeek = ramSetting.StartPeriodWeek;
                this.EndPeriodWeek = ramSetting.EndPeriodWeek;
                this.StartPeriodDayOfWeek = ramSetting.StartPeriodDayOfWeek;
                this.EndPeriodDayOfWeek = ramSetting.EndPeriodDayOfWeek;
                this.StartPeriodCounter = ramSetting.StartPeriod;
                this.EndPeriodCounter = ramSetting.EndPeriod;
                // LotText is written here through its private setter.
                this.LotText = ramSetting.Data;
            }
        }

        /// <summary>
        /// 設定項目エラー情報を取得します。
        /// </summary>
        /// <param name="columnName">対象の設定項目名</param>
        /// <returns>エラー情報を返します。</returns>
        protected override string GetPropertyError(string columnName)
        {
            // Without a selected setting there is nothing to read errors from, so the column
            // reports no error.
            if (this.SelectedObject != null)
            {
                // Each column name is converted once and cached. LotText is stored as Data, and a
                // name matching none of the rules is cached as an empty string.
                var propertyName =
                        this.cachedPropertyErrorKeys.GetOrAdd(columnName, k => this.ConvertToPropertyName(k));

                // An empty mapped name means the column is not backed by a period setting
                // property, so the empty string at the end is returned.
                if (!string.IsNullOrEmpty(propertyName))
                {
                    var error = string.Empty;
                    // A stored error for the mapped property is returned first, and a null message
                    // is treated as no error.
                    if (this.SelectedObject.TryGetPropertyError(propertyName, out error)
                        && error != null)
                    {
                        return error;
                    }
                    // Otherwise the column falls back to this row's Error value.
                    return this.Error;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// <see cref="DataGrid"/>の列プロパティ名から<see cref="LmCore.MarkingData.LotPeriodSetting"/>クラスの
        /// プロパティ名に変換します。
        /// </summary>
        /// <param name="columnName"><see cref="DataGrid.Columns"/>のプロパティ名</param>
        /// <returns>
        /// <see cref="LmCore.MarkingData.LotPeriodSetting"/>クラスのプロパティ名。
        /// 引数が<see langword="null"/>の場合は空文字を返却します。
        /// </returns>
        private string ConvertToPropertyName(string columnName)
        {
            // The order of the checks matters. StartPeriodCounter and EndPeriodCounter also begin
            // with StartPeriod or EndPeriod, so they must be matched before the prefix rule or
            // they would pass through unchanged. Examples: StartPeriodCounter gives StartPeriod,
            // LotText gives Data, EndPeriodDayOfWeek passes through as is, and Title or an empty
            // name gives an empty string.
            var result = string.Empty;
            if (!string.IsNullOrEmpty(columnName))
            {
                if (StringHelper.CompareOrdinal(columnName, "StartPeriodCounter"))
                {
                    result = "StartPeriod";
                }
                else if (StringHelper.CompareOrdinal(columnName, "EndPeriodCounter"))
                {
                    result = "EndPeriod";
                }
                else if (StringHelper.CompareOrdinal(columnName, "LotText"))
                {
                    result = "Data";
                }
                else if (columnName.StartsWith("StartPeriod") || columnName.StartsWith("EndPeriod"))
                {
                    // The remaining period columns already share the setting's property names.
                    result = columnName;
                }
            }

            return result;
        }

        #region IEditableObject members

        /// <summary>
        /// Begin a edit operation.
        /// </summary>
        [Localizable(false)]
        public void BeginEdit()
        {
            // A repeated BeginEdit while already editing keeps the first snapshot, so CancelEdit
            // restores the values from before the whole edit.
            if (this.isInEditMode)
            {
                return;
            }

            this.isInEditMode = true;
            // MemberwiseClone copies the fields shallowly. The nullable ints and enums are value
            // types, so the snapshot keeps their values from this moment, while reference fields
            // such as the cache dictionary are shared with this row.
            this.backupCopy = this.MemberwiseClone() as LotPeriodSettingRowInfo;
        }

        /// <summary>
        /// Cancel a edit operation.
        /// </summary>
        [Localizable(false)]
        public void CancelEdit()
        {
            // Without a pending BeginEdit there is no snapshot to restore, so the call does
            // nothing.
            if (!this.isInEditMode)
            {
                return;
            }

            this.isInEditMode = false;

            // Values are restored one property at a time, through the public setters, from the
            // snapshot taken in BeginEdit.
            if (this.backupCopy != null)
            {
                this.StartPeriodYear = this.backupCopy.StartPeriodYear;
                this.EndPeriodYear = this.backupCopy.EndPeriodYear;
                this.StartPeriodMonth = this.backupCopy.StartPeriodMonth;
                this.EndPeriodMonth = this.backupCopy.EndPeriodMonth;
                this.StartPeriodDay = this.backupCopy.StartPeriodDay;
                this.EndPeriodDay = this.backupCopy.EndPeriodDay;
                this.StartPeriodHour = this.backupCopy.StartPeriodHour;
                this.EndPeriodHour = this.backupCopy.EndPeriodHour;
                this.StartPeriodMin = this.backupCopy.StartPeriodMin;
                this.EndPeriodMin = this.backupCopy.EndPeriodMin;
                this.StartPeriodWeek = this.backupCopy.StartPeriodWeek;
                this.EndPeriodWeek = this.backupCopy.EndPeriodWeek;
                this.StartPeriodDayOfWeek = this.backupCopy.StartPeriodDayOfWeek;
                this.EndPeriodDayOfWeek = this.backupCopy.EndPeriodDayOfWeek;
                this.StartPeriodCounter = this.backupCopy.StartPeriodCounter;
                this.EndPeriodCounter = this.backupCopy.EndPeriodCounter;
                // The snapshot is released here. The setting was not changed during the edit, so
                // nothing is sent to the marking data on cancel.
                this.backupCopy = null;
            }
        }

        /// <summary>
        /// End a edit operation.
        /// </summary>
        [Localizable(false)]
        public void EndEdit()
        {
            // Like CancelEdit, this acts only after BeginEdit.
            if (!this.isInEditMode)
            {
                return;
            }
            // Edit mode and the snapshot are cleared first, so the row keeps its edited values
            // even when nothing is committed below.
            this.isInEditMode = false;
            this.backupCopy = null;

            // While the shared MarkingDataCondition reports an edit in progress, the row's values
            // are not written to the setting.
            if (!MarkingDataCondition.GetInstance().IsEditing)
            {
                // Only a FunctionLotPeriodSetting can be updated from this row; any other
                // SelectedObject leaves the edit uncommitted.
                var ramSetting = this.SelectedObject as FunctionLotPeriodSetting;
                if (ramSetting != null)
                {
                    // Each flag compares setting and row with lifted nullable comparison. Null
                    // against null counts as unchanged, while null against 5, or 4 against 5,
                    // counts as changed.
                    var isChangedStartPeriodYear = ramSetting.StartPeriodYear != this.StartPeriodYear;
                    var isChangedEndPeriodYear = ramSetting.EndPeriodYear != this.EndPeriodYear;
                    var isChangedStartPeriodMonth = ramSetting.StartPeriodMonth != this.StartPeriodMonth;
                    var isChangedEndPeriodMonth = ramSetting.EndPeriodMonth != this.EndPeriodMonth;
                    var isChangedStartPeriodDay = ramSetting.StartPeriodDay != this.StartPeriodDay;
                    var isChangedEndPeriodDay = ramSetting.EndPeriodDay != this.EndPeriodDay;
                    var isChangedStartPeriodHour = ramSetting.StartPeriodHour != this.StartPeriodHour;
                    var isChangedEndPeriodHour = ramSetting.EndPeriodHour != this.EndPeriodHour;
                    var isChangedStartPeriodMin = ramSetting.StartPeriodMin != this.StartPeriodMin;
                    var isChangedEndPeriodMin = ramSetting.EndPeriodMin != this.EndPeriodMin;
                    var isChangedStartPeriodWeek = ramSetting.StartPeriodWeek != this.StartPeriodWeek;
                    var isChangedEndPeriodWeek = ramSetting.EndPeriodWeek != this.EndPeriodWeek;
                    var isChangedStartPeriodDayOfWeek = ramSetting.StartPeriodDayOfWeek != this.StartPeriodDayOfWeek;
                    var isChangedEndPeriodDayOfWeek = ramSetting.EndPeriodDayOfWeek != this.EndPeriodDayOfWeek;
                    var isChangedStartPeriodCounter = ramSetting.StartPeriod != this.StartPeriodCounter;
                    var isChangedEndPeriodCounter = ramSetting.EndPeriod != this.EndPeriodCounter;

                    // Any single changed field is enough to send an update; when nothing changed,
                    // no update is issued.
                    var isChanged = false;
                    isChanged |= isChangedStartPeriodYear;
                    isChanged |= isChangedEndPeriodYear;
                    isChanged |= isChangedStartPeriodMonth;
                    isChanged |= isChangedEndPeriodMonth;
                    isChanged |= isChangedStartPeriodDay;
                    isChanged |= isChangedEndPeriodDay;
                    isChanged |= isChangedStartPeriodHour;
                    isChanged |= isChangedEndPeriodHour;
                    isChanged |= isChangedStartPeriodMin;
                    isChanged |= isChangedEndPeriodMin;
                    isChanged |= isChangedStartPeriodWeek;
                    isChanged |= isChangedEndPeriodWeek;
                    isChanged |= isChangedStartPeriodDayOfWeek;
                    isChanged |= isChangedEndPeriodDayOfWeek;
                    isChanged |= isChangedStartPeriodCounter;
                    isChanged |= isChangedEndPeriodCounter;

                    if (isChanged)
                    {
                        // The live setting is kept as the before value and a clone receives the
                        // edits, so UpdateMarkingData gets both states. For example, with
                        // StartPeriodMonth 4 in the setting and 5 in the row, only the clone's
                        // StartPeriodMonth becomes 5, and its other values stay as cloned.
                        var beforeSetting = ramSetting;
                        var afterSetting = ramSetting.CreateClone();
                        if (isChangedStartPeriodYear)
                        {
                            afterSetting.StartPeriodYear = this.StartPeriodYear;
                        }
                        if (isChangedEndPeriodYear)
                        {
                            afterSetting.EndPeriodYear = this.EndPeriodYear;
                        }
                        if (isChangedStartPeriodMonth)
                        {
                            afterSetting.StartPeriodMonth = this.StartPeriodMonth;
                        }
                        if (isChangedEndPeriodMonth)
                        {
                            afterSetting.EndPeriodMonth = this.EndPeriodMonth;
                        }
                        if (isChangedStartPeriodDay)
                        {
                            afterSetting.StartPeriodDay = this.StartPeriodDay;
                        }
                        if (isChangedEndPeriodDay)
                        {
                            afterSetting.EndPeriodDay = this.EndPeriodDay;
                        }
                        if (isChangedStartPeriodHour)
                        {
                            afterSetting.StartPeriodHour = this.StartPeriodHour;
                        }
                        if (isChangedEndPeriodHour)
                        {
                            afterSetting.EndPeriodHour = this.EndPeriodHour;
                        }
                        if (isChangedStartPeriodMin)
                        {
                            afterSetting.StartPeriodMin = this.StartPeriodMin;
                        }
                        if (isChangedEndPeriodMin)
                        {
                            afterSetting.EndPeriodMin = this.EndPeriodMin;
                        }
                        if (isChangedStartPeriodWeek)
                        {
                            afterSetting.StartPeriodWeek = this.StartPeriodWeek;
                        }
                        if (isChangedEndPeriodWeek)
                        {
                            afterSetting.EndPeriodWeek = this.EndPeriodWeek;
                        }
                        if (isChangedStartPeriodDayOfWeek)
                        {
                            afterSetting.StartPeriodDayOfWeek = this.StartPeriodDayOfWeek;
                        }
                        if (isChangedEndPeriodDayOfWeek)
                        {
                            afterSetting.EndPeriodDayOfWeek = this.EndPeriodDayOfWeek;
                        }
                        if (isChangedStartPeriodCounter)
                        {
                            // The row's Counter properties map back to StartPeriod and EndPeriod
                            // on the setting.
                            afterSetting.StartPeriod = this.StartPeriodCounter;
                        }
                        if (isChangedEndPeriodCounter)
                        {
                            afterSetting.EndPeriod = this.EndPeriodCounter;
                        }

                        // A single before/after pair, keyed by the live setting, is passed on.
                        var pairs = new Dictionary<MarkingDataBase, MarkingDataBase>()
                        {
                            {beforeSetting, afterSetting}
                        };

                        // This method leaves the live setting itself unmodified and leaves
                        // applying the pair to CommonFeatures.UpdateMarkingData.
                        CommonFeatures.UpdateMarkingData(pairs);
                    }
                }
            }
        }
        #endregion

    }
}
