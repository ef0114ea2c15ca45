/*
 * Checks marking data against per-kind count limits in two situations: before children are added
 * to a container, and for what a container already holds. Each concrete validator turns its target
 * into a sequence of MarkingDataCountLimit values. The target is a root file, a marking file, or
 * the marking file above an object group or step-and-repeat setting. The two abstract bases apply
 * those limits. The adding check counts incoming children by type and throws on the first kind
 * that would exceed its free count. The existing check returns the display names of every kind
 * whose free count is already negative.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Exceptions;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// 要素の種類ごとの個数制限(種類、残りの登録可能数、上限数)です。
    /// </summary>
    internal sealed class MarkingDataCountLimit
    {
        /// <summary>
        /// Free is not checked against Max and may be negative when a container already holds more
        /// than its maximum; the existing-count validators rely on this to detect overflow.
        /// </summary>
        internal MarkingDataCountLimit(Type type, int free, int max)
        {
            this.Type = type;
            this.Free = free;
            this.Max = max;
        }

        /// <summary>対象の要素の型。</summary>
        internal Type Type { get; }

        /// <summary>残りの登録可能数。</summary>
        internal int Free { get; }

        /// <summary>上限数。</summary>
        internal int Max { get; }
    }

    /// <summary>
    /// 追加する要素が、追加先の残りの登録可能数を超えないことを検証します。
    /// </summary>
    /// <remarks>
    /// Adding more items of one kind than may still be registered throws a warning E2010 naming
    /// that kind and its maximum.
    /// </remarks>
    internal abstract class MarkingDataAddingCountValidatorBase : IMarkingDataAddingCountValidator
    {
        public void ValidateAddingCount(MarkingDataBase addingTarget, IEnumerable<MarkingDataBase> addingChildren, object context)
        {
            // A null sequence counts as empty and null children are dropped, so missing input
            // never throws here. The array is built once because it is counted again for every
            // limit.
            var children = addingChildren?.Where(c => c != null).ToArray() ?? new MarkingDataBase[0];
            foreach (var limit in this.GetLimits(addingTarget, context))
            {
                // IsInstanceOfType also matches derived types, so a MarkingObjectBase limit counts
                // every kind of marking object. A child whose type matches two limits counts
                // against both. Example: Free 2 and three counters being added gives 3, which
                // exceeds 2 and throws.
                var adding = children.Count(c => limit.Type.IsInstanceOfType(c));
                // The 0 < adding guard keeps a kind that is already over its limit (negative Free)
                // from blocking additions of other kinds that are not being added.
                if (0 < adding && limit.Free < adding)
                {
                    // Only the first failing limit in the order GetLimits yields is reported. The
                    // maximum is formatted with "N0", so it gets the current culture's group
                    // separators.
                    throw new LaserMarkerException("E2010", LaserMarkerException.ErrorType.Warning,
                        limit.Type.ToDisplayName(), limit.Max.ToString("N0"));
                }
            }
        }

        /// <summary>
        /// 追加先の種類ごとの個数制限を返します。
        /// </summary>
        protected abstract IEnumerable<MarkingDataCountLimit> GetLimits(MarkingDataBase addingTarget, object context);

        /// <summary>
        /// カウンタの残りの登録可能数を、全体で登録可能な数(context に int で渡されたとき)で制限します。
        /// </summary>
        protected static int LimitByRegistrable(int free, object context)
        {
            // Example: free 10 with context 3 gives 3. A context of 0, a negative int or any
            // non-int leaves free unchanged.
            return (context is int registrable && 0 < registrable) ? Math.Min(free, registrable) : free;
        }
    }

    /// <summary>
    /// ルートファイル(共通設定)への追加数を検証します。
    /// </summary>
    internal sealed class RootFileAddingCountValidator : MarkingDataAddingCountValidatorBase
    {
        protected override IEnumerable<MarkingDataCountLimit> GetLimits(MarkingDataBase addingTarget, object context)
        {
            // The cast throws InvalidCastException for a target that is not a RootFile, so this
            // validator must only be paired with root targets.
            var root = (RootFile)addingTarget;
            // The free count for files is derived here as the maximum minus the current number of
            // marking files, rather than read from a Free property. Example: max 8 with 5 files
            // gives 3.
            var files = root.Items.OfType<MarkingFile>().Count();
            yield return new MarkingDataCountLimit(typeof(MarkingFile), Constants.Default.MarkingFileCountMax - files, Constants.Default.MarkingFileCountMax);
            // Only the counter limit is narrowed by the context value; the other kinds use the
            // root's free counts as they are.
            yield return new MarkingDataCountLimit(typeof(FunctionCounterSetting), LimitByRegistrable(root.FreeCommonCounter, context), Constants.Default.CounterCountMax);
            yield return new MarkingDataCountLimit(typeof(FunctionLimitDateSetting), root.FreeCommonLimitDate, Constants.Default.LimitDateCountMax);
            yield return new MarkingDataCountLimit(typeof(FunctionLotSetting), root.FreeCommonLot, Constants.Default.LotCountMax);
        }
    }

    /// <summary>
    /// マーキングファイルへの追加数を検証します。
    /// </summary>
    internal sealed class MarkingFileAddingCountValidator : MarkingDataAddingCountValidatorBase
    {
        protected override IEnumerable<MarkingDataCountLimit> GetLimits(MarkingDataBase addingTarget, object context)
        {
            // The cast throws InvalidCastException unless the target is a MarkingFile.
            var file = (MarkingFile)addingTarget;
            // Marking objects and step adjustments are not limited here; they are checked when
            // added to an object group or a step-and-repeat setting.
            yield return new MarkingDataCountLimit(typeof(ObjectGroup), file.FreeObjectGroup, Constants.Default.ObjectGroupCountMax);
            yield return new MarkingDataCountLimit(typeof(FunctionCounterSetting), LimitByRegistrable(file.FreeCounter, context), Constants.Default.CounterCountMax);
            yield return new MarkingDataCountLimit(typeof(FunctionLimitDateSetting), file.FreeLimitDate, Constants.Default.LimitDateCountMax);
            yield return new MarkingDataCountLimit(typeof(FunctionLotSetting), file.FreeLot, Constants.Default.LotCountMax);
        }
    }

    /// <summary>
    /// オブジェクトグループへのマーキングオブジェクトの追加数を検証します。上限はファイル全体の数です。
    /// </summary>
    internal sealed class ObjectGroupAddingCountValidator : MarkingDataAddingCountValidatorBase
    {
        protected override IEnumerable<MarkingDataCountLimit> GetLimits(MarkingDataBase addingTarget, object context)
        {
            // When no enclosing MarkingFile is found, nothing is yielded, so any number of
            // children may be added.
            var file = addingTarget.GetParent<MarkingFile>();
            if (file != null)
            {
                // The budget is the file's FreeObject, so all object groups in one file share a
                // single object limit.
                yield return new MarkingDataCountLimit(typeof(MarkingObjectBase), file.FreeObject, Constants.Default.MarkingObjectCountMax);
            }
        }
    }

    /// <summary>
    /// ステップ&amp;リピート設定への微調整の追加数を検証します。上限はファイル全体の数です。
    /// </summary>
    internal sealed class StepRepeatSettingAddingCountValidator : MarkingDataAddingCountValidatorBase
    {
        protected override IEnumerable<MarkingDataCountLimit> GetLimits(MarkingDataBase addingTarget, object context)
        {
            var file = addingTarget.GetParent<MarkingFile>();
            if (file != null)
            {
                // As with objects, step adjustments in every step-and-repeat setting of a file
                // draw on one file-wide count.
                yield return new MarkingDataCountLimit(typeof(StepAdjustSetting), file.FreeStepAdjust, Constants.Default.StepAdjustCountMax);
            }
        }
    }

    /// <summary>
    /// 保持している要素の数が上限を超えていないことを検証し、超えている種類の表示名を返します。
    /// </summary>
    internal abstract class MarkingDataExistingCountValidatorBase : IMarkingDataExistingCountValidator
    {
        public IEnumerable<string> ValidateExistingCount(MarkingDataBase validationTarget, object context)
        {
            // Only a negative Free is reported, so a container that is exactly full passes. The
            // context is ignored. ToArray runs the limit sequence immediately, so a wrong target
            // type fails here rather than when the result is read.
            return this.GetLimits(validationTarget).Where(l => l.Free < 0).Select(l => l.Type.ToDisplayName()).ToArray();
        }

        /// <summary>
        /// 種類ごとの個数制限を返します。
        /// </summary>
        protected abstract IEnumerable<MarkingDataCountLimit> GetLimits(MarkingDataBase validationTarget);
    }

    /// <summary>
    /// ルートファイルが保持している要素の数を検証します。
    /// </summary>
    internal sealed class RootFileExistingCountValidator : MarkingDataExistingCountValidatorBase
    {
        protected override IEnumerable<MarkingDataCountLimit> GetLimits(MarkingDataBase validationTarget)
        {
            // The cast throws InvalidCastException unless the target is a RootFile.
            var root = (RootFile)validationTarget;
            var files = root.Items.OfType<MarkingFile>().Count();
            yield return new MarkingDataCountLimit(typeof(MarkingFile), Constants.Default.MarkingFileCountMax - files, Constants.Default.MarkingFileCountMax);
            // Unlike the adding check, the counter limit is not narrowed by a context value.
            yield return new MarkingDataCountLimit(typeof(FunctionCounterSetting), root.FreeCommonCounter, Constants.Default.CounterCountMax);
            yield return new MarkingDataCountLimit(typeof(FunctionLimitDateSetting), root.FreeCommonLimitDate, Constants.Default.LimitDateCountMax);
            yield return new MarkingDataCountLimit(typeof(FunctionLotSetting), root.FreeCommonLot, Constants.Default.LotCountMax);
        }
    }

    /// <summary>
    /// マーキングファイルが保持している要素の数を検証します。
    /// </summary>
    internal sealed class MarkingFileExistingCountValidator : MarkingDataExistingCountValidatorBase
    {
        protected override IEnumerable<MarkingDataCountLimit> GetLimits(MarkingDataBase validationTarget)
        {
            var file = (MarkingFile)validationTarget;
            yield return new MarkingDataCountLimit(typeof(ObjectGroup), file.FreeObjectGroup, Constants.Default.ObjectGroupCountMax);
            // This check also covers objects and step adjustments, which the adding check for
            // files leaves to the object-group and step-and-repeat validators.
            yield return new MarkingDataCountLimit(typeof(MarkingObjectBase), file.FreeObject, Constants.Default.MarkingObjectCountMax);
            yield return new MarkingDataCountLimit(typeof(FunctionCounterSetting), file.FreeCounter, Constants.Default.CounterCountMax);
            yield return new MarkingDataCountLimit(typeof(FunctionLimitDateSetting), file.FreeLimitDate, Constants.Default.LimitDateCountMax);
            yield return new MarkingDataCountLimit(typeof(FunctionLotSetting), file.FreeLot, Constants.Default.LotCountMax);
            yield return new MarkingDataCountLimit(typeof(StepAdjustSetting), file.FreeStepAdjust, Constants.Default.StepAdjustCountMax);
        }
    }
}
