/*
 * Base for the invalidation passes: Invalidate resets the per-call state, runs the subclass's
 * InternalInvalidate, and returns what it recorded. Subclasses record findings through Add and ask
 * about unsupported functions through IsLimited. The message list and the flag cache belong to the
 * instance and are cleared at the start of every call. AppendID and JoinNames build the text that
 * names the affected object and property.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;

using LmCore.MarkingData;
using LmCore.Utility;

using LmData.Properties;

using static LmCore.Utility.FileConversionMessage;

namespace LmCore.DataInvalidation
{
    internal abstract class MarkingDataInvalidation<TTarget>
        where TTarget : MarkingDataBase
    {
        protected readonly IFunctionLimitChecker _funcLimChecker;

        /// <summary>
        /// Holds the messages of the current Invalidate call only.
        /// </summary>
        private readonly IList<FileConversionMessage> _messages = new List<FileConversionMessage>();
        /// <summary>
        /// Caches, per function key, whether the checker reports it as not supported, so each key
        /// is queried at most once per pass.
        /// </summary>
        private readonly Dictionary<FunctionLimitKeys, bool> _flags = new Dictionary<FunctionLimitKeys, bool>();

        [DebuggerStepThrough]
        protected MarkingDataInvalidation(IFunctionLimitChecker funcLimChecker)
        {
            this._funcLimChecker = funcLimChecker;
        }

        internal IEnumerable<FileConversionMessage> Invalidate(TTarget target)
        {
            ThrowIf.Null(target, nameof(target));

            _flags.Clear();
            _messages.Clear();

            InternalInvalidate(target);

            // A copy is returned so the next Invalidate call, which clears _messages, does not
            // empty a list a caller still holds.
            return new List<FileConversionMessage>(_messages);
        }

        protected abstract void InternalInvalidate(TTarget target);

        protected void Add(GroupKind group, string message, FileConversionKind kind)
        {
            _messages.Add(new FileConversionMessage(group, message, kind));
        }

        protected void Add(string message, FileConversionKind kind)
        {
            _messages.Add(new FileConversionMessage(message, kind));
        }

        /// <summary>
        /// Returns true when the function is not supported; the first call for a key asks the
        /// checker, and later calls in the same pass reuse the cached answer.
        /// </summary>
        protected bool IsLimited(FunctionLimitKeys key)
        {
            return (_flags.GetOrAdd(key, s => _funcLimChecker.IsNotSupported(key)));
        }

        /// <summary>
        /// 編集対象オブジェクトはIDを持つため、そのIDから文言を生成する
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected string AppendID(MarkingDataBase item)
        {
            // An item matching none of the cases below yields an empty string.
            string target_obj = string.Empty;

            // BarcodeObject is tested before MarkingObjectBase so that, if a barcode also matches
            // that base type, it is named by its Kind rather than by its type name.
            if (item is BarcodeObject barcode)
            {
                // The ID label and the number are written with no separator between them, and a
                // space then precedes the kind name.
                target_obj = $"{PropertyNameHelper.GetDisplayName<int>(() => barcode.ID)}{barcode.ID} {barcode.Kind.GetDisplayName()}";
            }
            else if (item is MarkingObjectBase markingObj)
            {
                target_obj = $"{PropertyNameHelper.GetDisplayName<int>(() => markingObj.ID)}{markingObj.ID} {(markingObj.GetType()).ToDisplayName()}";
            }
            else if (item is ObjectGroup group)
            {
                target_obj = $"{PropertyNameHelper.GetDisplayName<int>(() => group.ID)}{group.ID}";
            }
            else if (item is FunctionLotSetting lotSetting)
            {
                target_obj = FunctionSettingBase.GetDisplayNameFromPrefixAndId(Resources.FuncLotSetName, lotSetting.ID);
            }
            else if (item is ThreeDimensionalShape shape)
            {
                target_obj = $"{PropertyNameHelper.GetDisplayName<int>(() => shape.ID)}{shape.ID}";
            }

            return target_obj;
        }

        protected string JoinNames(string level1, string level2 = null, string level3 = null)
        {
            var delimiter = Constants.Default.PropertyFullPathDelimiter;
            // Null levels become empty strings so that JoinIgnoreEmpty can drop them;
            // JoinNames("A", "B") therefore joins only A and B with the delimiter.
            return TextEditHelper.JoinIgnoreEmpty(delimiter, level1 ?? String.Empty, level2 ?? String.Empty, level3 ?? String.Empty);
        }
    }
}
