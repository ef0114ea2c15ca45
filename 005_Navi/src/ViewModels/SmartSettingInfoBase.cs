/*
 * Builds the usage choices and laser settings behind a Smart Setting screen. The base class
 * creates the usage combo box on first access, filling it from the subclass's GenerateUsages and
 * selecting the first item. Each later change of SelectedItem raises
 * UpdateEstimatedMarkingTimeRequested and then calls the OnSelectedUsageChanged hook. The marking
 * subclass combines the selected SmartLaserSettingUsage with a contrast-level slider to look up
 * ContrastLevelData. It scales that data's laser power by the ratio for a second,
 * laser-power-level slider and writes the result into a LaserBaseSetting: in place for test
 * marking, or into a clone handed to CommonFeatures.UpdateMarkingData when applying.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmData.Properties;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// Smart Setting情報（基底クラス）を表します。
    /// </summary>
    public abstract class SmartSettingInfoBase : ViewModelBase
    {
        /// <summary>
        /// SmartSettingInfoBaseクラスの新しいインスタンスを生成します。
        /// </summary>
        protected SmartSettingInfoBase()
        {
        }

        /// <summary>
        /// テストマーキングの設定を行います。
        /// </summary>
        /// <param name="targetFile">対象ファイル</param>
        internal abstract void PrepareTestMarking(MarkingFile targetFile);

        /// <summary>
        /// 影響を受ける各設定の表示名一覧を取得します。
        /// </summary>
        /// <returns>各設定の表示名一覧</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Desktop専用のライブラリではないので、非推奨。")]
        internal abstract IEnumerable<string> GetAffectedSettingNames();

        /// <summary>
        /// 設定を適用します。
        /// </summary>
        /// <param name="targetFile">対象ファイル</param>
        internal abstract void ApplySetting(MarkingFile targetFile);

        /// <summary>
        /// Usages列挙体の値を作成します。
        /// </summary>
        /// <returns>作成されたUsage一覧</returns>
        protected abstract List<ValueType> GenerateUsages();

        /// <summary>
        /// 加工時間見積り用の設定を行います。
        /// </summary>
        /// <param name="estimator">加工時間見積り用オブジェクト</param>
        internal abstract void PrepareCalculateEstimatedMarkingTime(MarkingTimeEstimator estimator);

        /// <summary>
        /// ユーザーまたはシステムから使用方法が要求されたときに呼び出されます。
        /// </summary>
        protected virtual void OnSelectedUsageChanged()
        {
        }

        /// <summary>
        /// 使用方法を取得します。
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Desktop専用のライブラリではないので、非推奨。")]
        [SuppressMessage("Microsoft.Maintainability", "CA1921:CollectionPropertiesShouldSupportNonOrdinalIndexing", Justification = "Desktop専用のライブラリではないので、非推奨。")]
        public ComboBoxInfo<ValueType> Usages
        {
            [SuppressMessage("Microsoft.Maintainability", "CA1921:CollectionPropertiesShouldSupportNonOrdinalIndexing", Justification = "Desktop専用のライブラリではないので、非推奨。")]
            get
            {
                // The same key is used for lookup and storage, so one combo box per view model is
                // created and then reused from the tagged-disposable store.
                const string key = "Usages";
                // When nothing is stored under the key yet, this yields null and the combo box is
                // built below.
                var usages
                    = GetTaggedDisposable<ComboBoxInfo<ValueType>>(key);
                if (usages == null)
                {
                    // GenerateUsages runs only on this first access, so the usage list stays fixed
                    // for the life of the instance; an empty list leaves SelectedItem null through
                    // FirstOrDefault.
                    var itemsSource = GenerateUsages();
                    usages = new ComboBoxInfo<ValueType>
                    {
                        ItemsSource = itemsSource,
                        SelectedItem = itemsSource.FirstOrDefault(),
                    };
                    // If attaching the listener or storing fails, the new combo box is disposed
                    // and the exception rethrown, so no half-registered instance is kept under the
                    // key.
                    try
                    {
                        var eventListener
                            = EventListenerFactory.CreatePropertyChangedEventListener(usages, OnUsagesPropertyChanged);
                        AddTaggedDisposable("Usages_PropertyChanged", eventListener);
                        // The initial SelectedItem was assigned in the initializer before the
                        // listener existed, so that first selection raises no change; the hook is
                        // therefore called once explicitly after storing.
                        AddTaggedDisposable(key, usages);
                        // 初回一度だけ状態を更新する。
                        OnSelectedUsageChanged();
                    }
                    catch
                    {
                        // Disposing here releases the combo box that never reached the store; the
                        // rethrow keeps the original exception for the caller.
                        usages.Dispose();
                        throw;
                    }
                }
                return usages;
            }
        }

        /// <summary>
        /// プロパティの値が変化したときに呼び出されます。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント データ</param>
        private void OnUsagesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores notifications whose sender is not a ComboBoxInfo of ValueType.
            if (!(sender is ComboBoxInfo<ValueType>))
            {
                return;
            }
            // Only a SelectedItem change matters; other properties of the combo box, such as
            // ItemsSource, raise nothing.
            if (!StringHelper.CompareOrdinal(e.PropertyName, "SelectedItem"))
            {
                return;
            }
            // The estimate request is raised before OnSelectedUsageChanged, so the subclass hook
            // runs only after the event handlers have returned.
            RaiseUpdateEstimatedMarkingTimeRequestedEvent();
            OnSelectedUsageChanged();
        }

        /// <summary>
        /// レーザー加工時の電圧ガイドの表示を制御するための情報を取得または設定します。
        /// </summary>
        public GuideViewCommandParameter GuideViewCommandParameter
        {
            get { return GetChildren<GuideViewCommandParameter>(); }
            internal set { SetChildren(value); }
        }

        /// <summary>
        /// 想定される加工時間の更新が要求されたときに発生するイベント。
        /// </summary>
        internal event EventHandler UpdateEstimatedMarkingTimeRequested;

        /// <summary>
        /// 想定される加工時間の更新が要求されたことを通知します。
        /// </summary>
        protected void RaiseUpdateEstimatedMarkingTimeRequestedEvent()
        {
            // With no subscribers the null-conditional call does nothing.
            UpdateEstimatedMarkingTimeRequested?.Invoke(this, EventArgs.Empty);
        }
    }
    /// <summary>
    /// Smart Setting情報（加工用）を表します。
    /// </summary>
    public class SmartSettingInfoForMarking : SmartSettingInfoBase
    {
        #region 初期化
        /// <summary>
        /// SmartSettingInfoForMarkingクラスの新しいインスタンスを生成します。
        /// </summary>
        public SmartSettingInfoForMarking()
        {
            // Both label sets are built once here, because their display names depend only on the
            // fixed level ranges and not on the selected usage.
            UpdateContrastLevelTickLabels();
            UpdateLaserPowerLevelTickLabels();
        }
        #endregion

        #region Usages
        /// <summary>
        /// Usages列挙体の値を作成します。
        /// </summary>
        /// <returns>作成されたUsage一覧</returns>
        protected override List<ValueType> GenerateUsages()
        {
            // The list holds boxed enum values so it fits the base class's ComboBoxInfo of
            // ValueType.
            var usages = new List<ValueType>();
            var settings = SmartLaserSettings.GetInstance();
            // The candidates are iterated in the order EnumHelper returns them, and that order
            // becomes the combo box order; a null result gives an empty list.
            var candidates = EnumHelper.GetValues<SmartLaserSettingUsage>();
            if (candidates != null)
            {
                foreach (var candidate in candidates)
                {
                    // A usage is offered only if the settings store has contrast-level data for
                    // it, so GetContrastLevelData can look it up later.
                    if (settings.HasContrastLevelData(candidate))
                    {
                        usages.Add(candidate);
                    }
                }
            }
            return usages;
        }
        #endregion

        #region テストマーキング設定
        /// <summary>
        /// テストマーキングの設定を行います。
        /// </summary>
        /// <param name="targetFile">対象ファイル</param>
        internal override void PrepareTestMarking(MarkingFile targetFile)
        {
            // A missing file or a file without a LaserBaseSetting is rejected before anything is
            // changed.
            ThrowIf.Null(targetFile, nameof(targetFile));
            if (targetFile.LaserBaseSetting == null)
            {
                throw new ArgumentException("LaserBaseSetting is NULL.", nameof(targetFile));
            }
            // A null result (no usage selected or no data for the usage and level) leaves the
            // file's laser setting untouched.
            var data = GetContrastLevelData();
            if (data != null)
            {
                // Test marking writes straight into the file's own LaserBaseSetting, unlike
                // ApplySetting, which works on a clone.
                SetLaserSettingFromCurrentContrast(targetFile.LaserBaseSetting, data);
            }
        }
        #endregion

        #region 影響を受ける各設定の表示名一覧取得
        /// <summary>
        /// 影響を受ける各設定の表示名一覧を取得します。
        /// </summary>
        /// <returns>各設定の表示名一覧</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Desktop専用のライブラリではないので、非推奨。")]
        internal override IEnumerable<string> GetAffectedSettingNames()
        {
            // Only the laser base setting is affected, matching the single entry ApplySetting can
            // put in the dictionary.
            return new[] {
                Resources.LsrBaseSetName,
            };
        }
        #endregion

        #region 設定の適用
        /// <summary>
        /// 設定を適用します。
        /// </summary>
        /// <param name="targetFile">対象ファイル</param>
        internal override void ApplySetting(MarkingFile targetFile)
        {
            // The same preconditions as PrepareTestMarking: a file that has a LaserBaseSetting.
            ThrowIf.Null(targetFile, nameof(targetFile));
            if (targetFile.LaserBaseSetting == null)
            {
                throw new ArgumentException("LaserBaseSetting is NULL.", nameof(targetFile));
            }
            // The map goes from each original object to its modified clone, the form
            // UpdateMarkingData receives.
            var updated = new Dictionary<MarkingDataBase, MarkingDataBase>();
            var data = GetContrastLevelData();
            if (data != null)
            {
                var target = targetFile.LaserBaseSetting;
                // The original setting is left unchanged here; the modified values exist only on
                // the clone passed to UpdateMarkingData.
                var clone = target.CreateClone();
                SetLaserSettingFromCurrentContrast(clone, data);
                updated.Add(target, clone);
            }
            if (0 <= updated.Count)
            {
                CommonFeatures.UpdateMarkingData(updated, true, true);
            }
        }
        #endregion

        #region コントラストレベル
        /// <summary>
        /// 現在のコントラストで、指定の情報を更新します。
        /// </summary>
        /// <param name="setting">対象のレーザー設定</param>
        /// <param name="data">コントラストレベルのデータ</param>
        private void SetLaserSettingFromCurrentContrast(LaserBaseSetting setting, ContrastLevelData data)
        {
            // レーザー出力
            var laserPower = data.LaserPower;
            // The ratio comes from the laser-power-level slider; when no data exists for that
            // level it is null and the contrast data's power is used unscaled.
            var ratio = GetCurrentLaserPowerRatio();
            if (ratio.HasValue)
            {
                // The double ratio is converted to decimal before multiplying and rounding away
                // from zero; for example power 50 with ratio 0.65 gives 32.5, which becomes 33,
                // whereas banker's rounding would give 32.
                decimal temp = laserPower * Convert.ToDecimal(ratio.Value);
                decimal converted = Math.Round(temp, 0, MidpointRounding.AwayFromZero);
                // Convert.ToInt32 throws OverflowException if the rounded product falls outside
                // the int range.
                laserPower = Convert.ToInt32(converted);
            }
            setting.LaserPower = laserPower;

            // 加工速度
            setting.ScanSpeed = data.ScanSpeed;

            // パルス幅
            if (data.PulseWidth.HasValue)
            {
                // A null pulse width in the data keeps whatever pulse width the setting already
                // has.
                setting.PulseWidth = data.PulseWidth.Value;
            }

            // Qスイッチ周波数
            setting.PulseCycle3 = data.PulseCycle;
        }

        /// <summary>
        /// 現在のコントラストレベルを取得または設定します。
        /// </summary>
        public SliderInfo<int> CurrentContrastLevel
        {
            get
            {
                // The slider is created on first access with the contrast range's default, minimum
                // and maximum.
                const string key = "CurrentContrastLevel";
                var value = GetTaggedDisposable<SliderInfo<int>>(key);
                if (value == null)
                {
                    value = new SliderInfo<int>
                    {
                        Value = ContrastLevelRange.DefaultValue,
                        MinValue = ContrastLevelRange.MinValue,
                        MaxValue = ContrastLevelRange.MaxValue,
                    };
                    // As with Usages, a failure while registering disposes the new slider and
                    // rethrows, so no partly set-up slider is kept.
                    try
                    {
                        var eventListener
                            = EventListenerFactory.CreatePropertyChangedEventListener(value, OnCurrentContrastLevelPropertyChanged);
                        AddTaggedDisposable("CurrentContrastLevel_PropertyChanged", eventListener);
                        AddTaggedDisposable(key, value);
                    }
                    catch
                    {
                        value.Dispose();
                        throw;
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// 現在のコントラストレベルのプロパティ値が変化したときに呼び出されます。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント データ</param>
        private void OnCurrentContrastLevelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores senders other than an int slider.
            if (!(sender is SliderInfo<int>))
            {
                return;
            }
            // Only Value changes request a new estimate; changes to MinValue or MaxValue do not.
            if (!StringHelper.CompareOrdinal(e.PropertyName, "Value"))
            {
                return;
            }
            RaiseUpdateEstimatedMarkingTimeRequestedEvent();
        }

        /// <summary>
        /// 現在のコントラストレベルの情報を取得します。
        /// </summary>
        /// <returns>コントラストレベルの情報</returns>
        private ContrastLevelData GetContrastLevelData()
        {
            // Reading Usages here builds the combo box if needed; a null or
            // non-SmartLaserSettingUsage selection returns null.
            if (Usages.SelectedItem is SmartLaserSettingUsage)
            {
                var usage = (SmartLaserSettingUsage)Usages.SelectedItem;
                var contrast = CurrentContrastLevel.Value;
                // The lookup may itself return null, so every caller checks the result before use.
                return SmartLaserSettings.GetInstance().GetContrastLevelData(usage, contrast);
            }
            return null;
        }
        #endregion

        #region コントラストレベル用の目盛ラベル
        /// <summary>
        /// コントラストレベル用の目盛ラベルを取得します。
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Desktop専用のライブラリではないので、非推奨。")]
        [SuppressMessage("Microsoft.Maintainability", "CA1921:CollectionPropertiesShouldSupportNonOrdinalIndexing", Justification = "Desktop専用のライブラリではないので、非推奨。")]
        public TickLabels ContrastLevelTickLabels
        {
            [SuppressMessage("Microsoft.Maintainability", "CA1921:CollectionPropertiesShouldSupportNonOrdinalIndexing", Justification = "Desktop専用のライブラリではないので、非推奨。")]
            get { return contrastLevelTickLabels; }
            private set
            {
                SetPropertyValue(value, ref contrastLevelTickLabels, () =>
                {
                    contrastLevelTickLabels.Abandon(() =>
                    {
                        contrastLevelTickLabels = null;
                    });
                });
            }
        }
        // キャッシュ用変数
        private TickLabels contrastLevelTickLabels;

        /// <summary>
        /// コントラストレベル用の目盛ラベルを更新します。
        /// </summary>
        private void UpdateContrastLevelTickLabels()
        {
            // The new labels are filled in one Update call with one display name per
            // ContrastLevelRange value, in range order, and only then replace the current labels.
            var tickLabels = new TickLabels();
            tickLabels.Update(target =>
            {
                foreach (var index in ContrastLevelRange.Values)
                {
                    target.Add(SmartLaserSettings.GetInstance().GetContrastLevelDisplayName(index));
                }
            });
            ContrastLevelTickLabels = tickLabels;
        }
        #endregion

        #region レーザー出力レベル
        /// <summary>
        /// 現在のレーザー出力レベルを取得または設定します。
        /// </summary>
        public SliderInfo<int> CurrentLaserPowerLevel
        {
            get
            {
                // Unlike the contrast slider, no listener is attached, so changing this slider
                // raises no estimate request; the new level is read only when the ratio is next
                // asked for.
                var value = GetTaggedDisposable<SliderInfo<int>>(nameof(CurrentLaserPowerLevel));
                if (value == null)
                {
                    value = new SliderInfo<int>
                    {
                        Value = LaserPowerLevelRange.DefaultValue,
                        MinValue = LaserPowerLevelRange.MinValue,
                        MaxValue = LaserPowerLevelRange.MaxValue,
                    };
                    AddTaggedDisposable(nameof(CurrentLaserPowerLevel), value);
                }
                return value;
            }
        }

        /// <summary>
        /// 現在のレーザー出力係数を取得します。
        /// </summary>
        /// <returns>レーザー出力係数</returns>
        private double? GetCurrentLaserPowerRatio()
        {
            var level = CurrentLaserPowerLevel.Value;
            var data = SmartLaserSettings.GetInstance().GetLaserPowerLevelData(level);
            // Null when the settings store has no entry for the level.
            return data?.LaserPowerRatio;
        }
        #endregion

        #region レーザー出力レベル用の目盛ラベル
        /// <summary>
        /// レーザー出力レベル用の目盛ラベルを取得します。
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Desktop専用のライブラリではないので、非推奨。")]
        [SuppressMessage("Microsoft.Maintainability", "CA1921:CollectionPropertiesShouldSupportNonOrdinalIndexing", Justification = "Desktop専用のライブラリではないので、非推奨。")]
        public TickLabels LaserPowerLevelTickLabels
        {
            [SuppressMessage("Microsoft.Maintainability", "CA1921:CollectionPropertiesShouldSupportNonOrdinalIndexing", Justification = "Desktop専用のライブラリではないので、非推奨。")]
            get { return laserPowerLevelTickLabels; }
            private set
            {
                SetPropertyValue(value, ref laserPowerLevelTickLabels, () =>
                {
                    laserPowerLevelTickLabels.Abandon(() =>
                    {
                        laserPowerLevelTickLabels = null;
                    });
                });
            }
        }
        // キャッシュ用変数
        private TickLabels laserPowerLevelTickLabels;

        /// <summary>
        /// レーザー出力レベル用の目盛ラベルを更新します。
        /// </summary>
        private void UpdateLaserPowerLevelTickLabels()
        {
            // One display name per LaserPowerLevelRange value, in range order, built before the
            // property is replaced.
            var tickLabels = new TickLabels();
            tickLabels.Update(target =>
            {
                foreach (var index in LaserPowerLevelRange.Values)
                {
                    target.Add(SmartLaserSettings.GetInstance().GetLaserPowerLevelDisplayName(index));
                }
            });
            LaserPowerLevelTickLabels = tickLabels;
        }
        #endregion

        #region 加工時間見積り用設定
        /// <summary>
        /// 加工時間見積り用の設定を行います。
        /// </summary>
        /// <param name="estimator">加工時間見積り用オブジェクト</param>
        internal override void PrepareCalculateEstimatedMarkingTime(MarkingTimeEstimator estimator)
        {
            // Only scan speed reaches the estimator; when no contrast data is found, the
            // estimator's ScanSpeed is left as it was.
            ThrowIf.Null(estimator, nameof(estimator));

            var data = GetContrastLevelData();
            if (data != null)
            {
                estimator.ScanSpeed = data.ScanSpeed;
            }
        }
        #endregion
    }
}
