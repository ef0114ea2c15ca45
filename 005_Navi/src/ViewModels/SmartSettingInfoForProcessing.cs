/*
 * Drives the image-processing variant of Smart Setting. The usages are the
 * SmartSettingUsageOptionsForProcessing values that have processing-level data, and the selected
 * usage plus a processing-level slider give the ContrastLevelData written into the laser setting
 * without any power scaling. An overwrite count is stepped up or down by commands within the
 * bounds read from resources, written to every group of the file and passed to the time estimator.
 * Because the processing-level tick labels depend on the usage, they are rebuilt each time the
 * selection changes, including the first time Usages is built. Changes to the overwrite count, to
 * the level slider and to the usage all raise the estimate request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmData.Properties;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// Smart Setting情報（画像加工用）を表します。
    /// </summary>
    public class SmartSettingInfoForProcessing : SmartSettingInfoBase
    {
        #region 重ね書き回数
        /// <summary>
        /// 重ね書き回数画面の情報を設定する最小値を表します。
        /// </summary>
        public static readonly int MinOverwriteCount = Convert.ToInt32(Resources.OverwritingCountMin);

        /// <summary>
        /// 重ね書き回数画面の情報を設定する最大値を表します。
        /// </summary>
        public static readonly int MaxOverwriteCount = Convert.ToInt32(Resources.OverwritingCountMax);
        #endregion

        #region 初期化
        /// <summary>
        /// SmartSettingInfoForProcessingクラスの新しいインスタンスを生成します。
        /// </summary>
        public SmartSettingInfoForProcessing()
        {
        }
        #endregion

        #region Usages
        /// <summary>
        /// Usages列挙体の値を作成します。
        /// </summary>
        /// <returns>作成されたUsage一覧</returns>
        protected override List<ValueType> GenerateUsages()
        {
            // Boxed enum values, so the list fits the base class's ComboBoxInfo of ValueType.
            var usages = new List<ValueType>();
            var settings = SmartLaserSettings.GetInstance();
            var candidates = EnumHelper.GetValues<SmartSettingUsageOptionsForProcessing>();
            if (candidates != null)
            {
                foreach (var candidate in candidates)
                {
                    // A usage is offered only when processing-level data exists for it; a null
                    // candidate list yields no usages and a null selection.
                    if (settings.HasProcessingLevelData(candidate))
                    {
                        usages.Add(candidate);
                    }
                }
            }
            return usages;
        }

        /// <summary>
        /// ユーザーまたはシステムから使用方法が要求されたときに呼び出されます。
        /// </summary>
        protected override void OnSelectedUsageChanged()
        {
            // The base hook is kept in the call chain even though it does nothing on its own.
            base.OnSelectedUsageChanged();

            SmartSettingUsageOptionsForProcessing currentUsage;

            // With a null or unexpected selection the labels are not rebuilt and keep their
            // previous value, which is null before any usage has been selected.
            if (Usages.SelectedItem is SmartSettingUsageOptionsForProcessing)
            {
                currentUsage = (SmartSettingUsageOptionsForProcessing)Usages.SelectedItem;
                SetTickLabels(currentUsage);
            }
        }
        #endregion

        #region テストマーキング設定
        /// <summary>
        /// テストマーキングの設定を行います。
        /// </summary>
        /// <param name="targetFile">対象ファイル</param>
        internal override void PrepareTestMarking(MarkingFile targetFile)
        {
            // A missing file or a file without a LaserBaseSetting is rejected before any group is
            // touched.
            ThrowIf.Null(targetFile, nameof(targetFile));
            if (targetFile.LaserBaseSetting == null)
            {
                throw new ArgumentException("LaserBaseSetting is NULL.", nameof(targetFile));
            }
            var data = GetProcessingLevelData();
            if (data != null)
            {
                // Test marking writes into the file's own laser setting; ApplySetting works on
                // clones instead.
                SetLaserSettingFromCurrentValues(targetFile.LaserBaseSetting, data);
            }
            // Every group gets the overwrite count even when no level data was found for the laser
            // setting.
            foreach (var group in targetFile.FindGroups())
            {
                group.OverWritingNumOfTimes = OverwriteCount;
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
            // Two kinds of data change here: the object groups (overwrite count) and the laser
            // base setting.
            return new[] {
                Resources.ObjectGroupClassName,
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
            ThrowIf.Null(targetFile, nameof(targetFile));
            if (targetFile.LaserBaseSetting == null)
            {
                throw new ArgumentException("LaserBaseSetting is NULL.", nameof(targetFile));
            }
            // Keys are the file's original objects and values their modified clones, as
            // UpdateMarkingData receives them.
            var updated = new Dictionary<MarkingDataBase, MarkingDataBase>();
            var data = GetProcessingLevelData();
            if (data != null)
            {
                var target = targetFile.LaserBaseSetting;
                var clone = target.CreateClone();
                SetLaserSettingFromCurrentValues(clone, data);
                updated.Add(target, clone);
            }
            // Each group is cloned so the originals stay untouched until the update;
            // Dictionary.Add throws ArgumentException if the same group object appears twice.
            foreach (var group in targetFile.FindGroups())
            {
                var clone = group.CreateClone();
                clone.OverWritingNumOfTimes = OverwriteCount;
                updated.Add(group, clone);
            }
            if (0 <= updated.Count)
            {
                CommonFeatures.UpdateMarkingData(updated, true, true);
            }
        }

        /// <summary>
        /// 現在の出力レベルで、指定の情報を更新します。
        /// </summary>
        /// <param name="setting">対象のレーザー設定</param>
        /// <param name="data">出力レベルのデータ</param>
        private void SetLaserSettingFromCurrentValues(LaserBaseSetting setting, ContrastLevelData data)
        {
            // レーザー出力
            setting.LaserPower = data.LaserPower;

            // 加工速度
            setting.ScanSpeed = data.ScanSpeed;

            // パルス幅
            if (data.PulseWidth.HasValue)
            {
                // A null pulse width in the data keeps the setting's current pulse width.
                setting.PulseWidth = data.PulseWidth.Value;
            }

            // Qスイッチ周波数
            setting.PulseCycle3 = data.PulseCycle;
        }
        #endregion

        #region 重ね書き回数
        /// <summary>
        /// 重ね書き回数を取得または設定します。
        /// </summary>
        public int OverwriteCount
        {
            // Returns the stored count; the initial value comes from the defaults and is not
            // checked against MinOverwriteCount or MaxOverwriteCount.
            get { return overwriteCount; }
            set
            {
                // The setter itself does not clamp; only the commands below keep the count within
                // bounds.
                SetPropertyValue(value, ref overwriteCount);
                // The estimate request is raised on every assignment, whether or not the value
                // actually changed.
                RaiseUpdateEstimatedMarkingTimeRequestedEvent();
            }
        }
        // 重ね書き回数
        private int overwriteCount = Constants.Default.SmartSetting_OverwriteCountInit;

        /// <summary>
        /// 現在の重ね書き回数をインクリメントするコマンドを取得します。
        /// </summary>
        public ICommand IncreaseOverwriteCountCommand
        {
            get
            {
                // Execution and availability both go through the bounds check below.
                return CreateRelayCommand(
                    ref increaseOverwriteCountCommand,
                    p => IncreaseOverwriteCount(),
                    p => CanIncreaseOverwriteCount());
            }
        }
        // 現在の重ね書き回数をインクリメントするコマンド
        private ICommand increaseOverwriteCountCommand;

        /// <summary>
        /// 現在の重ね書き回数をデクリメントするコマンドを取得します。
        /// </summary>
        public ICommand DecreaseOverwriteCountCommand
        {
            get
            {
                // Mirrors the increase command, one step down.
                return CreateRelayCommand(
                    ref decreaseOverwriteCountCommand,
                    p => DecreaseOverwriteCount(),
                    p => CanDecreaseOverwriteCount());
            }
        }
        // 現在の重ね書き回数をデクリメントするコマンド
        private ICommand decreaseOverwriteCountCommand;

        /// <summary>
        /// 現在の重ね書き回数をインクリメントできるかどうかを判断します。
        /// </summary>
        /// <returns>
        /// 現在の重ね書き回数をインクリメントできる場合はtrue
        /// 現在の重ね書き回数をインクリメントできない場合はfalse
        /// </returns>
        private bool CanIncreaseOverwriteCount()
        {
            // Both bounds are tested on the next value; with bounds 1 and 10, a count of 10 gives
            // 11 and the command is disabled.
            var nextOverwriteCount = OverwriteCount + 1;
            return (MinOverwriteCount <= nextOverwriteCount && nextOverwriteCount <= MaxOverwriteCount);
        }

        /// <summary>
        /// 現在の重ね書き回数をインクリメントします。
        /// </summary>
        private void IncreaseOverwriteCount()
        {
            // The check is repeated because Execute can be called without a preceding CanExecute.
            if (CanIncreaseOverwriteCount())
            {
                OverwriteCount++;
            }
        }

        /// <summary>
        /// 現在の重ね書き回数をデクリメントできるかどうかを判断します。
        /// </summary>
        /// <returns>
        /// 現在の重ね書き回数をデクリメントできる場合はtrue
        /// 現在の重ね書き回数をデクリメントできない場合はfalse
        /// </returns>
        private bool CanDecreaseOverwriteCount()
        {
            // With bounds 1 and 10, a count of 1 gives 0, which is below the minimum, so
            // decreasing is refused.
            var nextOverwriteCount = OverwriteCount - 1;
            return (MinOverwriteCount <= nextOverwriteCount && nextOverwriteCount <= MaxOverwriteCount);
        }

        /// <summary>
        /// 現在の重ね書き回数をデクリメントします。
        /// </summary>
        private void DecreaseOverwriteCount()
        {
            // Rechecked for the same reason as IncreaseOverwriteCount.
            if (CanDecreaseOverwriteCount())
            {
                OverwriteCount--;
            }
        }
        #endregion

        #region レーザー出力
        /// <summary>
        /// 現在の出力レベルを取得または設定します。
        /// </summary>
        public SliderInfo<int> CurrentProcessingLevel
        {
            get
            {
                // This slider reuses ContrastLevelRange for its default and limits, the same range
                // used to build its tick labels.
                const string key = "CurrentProcessingLevel";
                var value = GetTaggedDisposable<SliderInfo<int>>(key);
                if (value == null)
                {
                    value = new SliderInfo<int>
                    {
                        Value = ContrastLevelRange.DefaultValue,
                        MinValue = ContrastLevelRange.MinValue,
                        MaxValue = ContrastLevelRange.MaxValue,
                    };
                    // On failure the new slider is disposed and the exception rethrown, so nothing
                    // half-registered is kept.
                    try
                    {
                        var eventListener
                            = EventListenerFactory.CreatePropertyChangedEventListener(value, OnCurrentProcessingLevelPropertyChanged);
                        AddTaggedDisposable("CurrentProcessingLevel_PropertyChanged", eventListener);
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
        /// プロパティの値が変化したときに呼び出されます。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント データ</param>
        private void OnCurrentProcessingLevelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is SliderInfo<int>))
            {
                return;
            }
            // Only Value changes request a new estimate.
            if (!StringHelper.CompareOrdinal(e.PropertyName, "Value"))
            {
                return;
            }
            RaiseUpdateEstimatedMarkingTimeRequestedEvent();
        }

        /// <summary>
        /// 現在の出力レベルの情報を取得します。
        /// </summary>
        /// <returns>出力レベルの情報</returns>
        private ContrastLevelData GetProcessingLevelData()
        {
            // Reading Usages builds the combo box if needed; with no processing usage selected
            // there is nothing to look up.
            if (!(Usages.SelectedItem is SmartSettingUsageOptionsForProcessing))
            {
                return null;
            }
            var usage = (SmartSettingUsageOptionsForProcessing)Usages.SelectedItem;
            var level = CurrentProcessingLevel.Value;
            // The result may be null when no data exists for the usage and level; callers check
            // it.
            return SmartLaserSettings.GetInstance().GetProcessingLevelData(
                usage,
                level);
        }
        #endregion

        #region レーザー出力用の目盛ラベル
        /// <summary>
        /// レーザー出力用の目盛情報を取得します。
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Desktop専用のライブラリではないので、非推奨。")]
        [SuppressMessage("Microsoft.Maintainability", "CA1921:CollectionPropertiesShouldSupportNonOrdinalIndexing", Justification = "Desktop専用のライブラリではないので、非推奨。")]
        public TickLabels ProcessingLevelTickLabels
        {
            [SuppressMessage("Microsoft.Maintainability", "CA1921:CollectionPropertiesShouldSupportNonOrdinalIndexing", Justification = "Desktop専用のライブラリではないので、非推奨。")]
            get { return processingLevelTickLabels; }
            private set
            {
                SetPropertyValue(value, ref processingLevelTickLabels, () =>
                {
                    processingLevelTickLabels.Abandon(() =>
                    {
                        processingLevelTickLabels = null;
                    });
                });
            }
        }
        // 目盛ラベル
        private TickLabels processingLevelTickLabels;

        /// <summary>
        /// 目盛情報を再設定します。
        /// </summary>
        /// <param name="usage">用途</param>
        private void SetTickLabels(SmartSettingUsageOptionsForProcessing usage)
        {
            // One label per ContrastLevelRange value, with names that depend on the usage, filled
            // in a single Update before replacing the current labels.
            var newLabels = new TickLabels();
            newLabels.Update(x =>
            {
                foreach (var item in ContrastLevelRange.Values)
                {
                    x.Add(SmartLaserSettings.GetInstance()
                        .GetProcessingLevelDisplayName(usage, item));
                }
            });
            ProcessingLevelTickLabels = newLabels;
        }
        #endregion

        #region 時間見積り用設定
        /// <summary>
        /// 加工時間見積り用の設定を行います。
        /// </summary>
        /// <param name="estimator">加工時間見積り用オブジェクト</param>
        internal override void PrepareCalculateEstimatedMarkingTime(MarkingTimeEstimator estimator)
        {
            // Scan speed is set only when level data exists, but the overwrite count is always
            // passed on.
            ThrowIf.Null(estimator, nameof(estimator));

            var data = GetProcessingLevelData();
            if (data != null)
            {
                estimator.ScanSpeed = data.ScanSpeed;
            }
            estimator.OverwriteCount = OverwriteCount;
        }
        #endregion
    }
}
