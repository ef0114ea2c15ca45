/*
 * Adjusts a marking file, root file or environment setting to what the connected machine supports,
 * using one function-limit checker for all of them. For a marking file it first applies the
 * model-compatibility filter to the laser settings, and to the flying settings when that function
 * is supported. It then runs the matching invalidation pass. The overloads that return results
 * gather every FileConversionMessage from these steps and format it twice: once as text for the
 * user and once as text for the log.
 */
using System.Collections.Generic;

using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.DataInvalidation
{
    public class MarkingDataFilter
    {
        /// <summary>
        /// Supplies both the machine parameters and the per-function support queries, and is shared
        /// by every invalidation pass created here.
        /// </summary>
        private readonly IFunctionLimitChecker _funcLimChecker;

        public MarkingDataFilter(IFunctionLimitChecker funcLimChecker)
        {
            this._funcLimChecker = funcLimChecker;
        }

        /// <summary>
        /// Does the same laser adjustment and invalidation as the overload below, but discards all
        /// messages and never applies the flying filter.
        /// </summary>
        public void FilterMarkingFile(MarkingFile file)
        {
            if (file == null)
                return;

            // A null checker or null MachineParams leaves the file untouched, since the model
            // filter needs the parameters.
            var parameters = _funcLimChecker?.MachineParams;
            if (parameters == null)
                return;

            // 型式に合わせて出力設定を調整する
            ModelCompatibilityFilter.GetInstance().FilterLaserSetting(file, parameters);

            // The invalidation pass runs only after the model adjustment of the same file.
            var filter = new MarkingFileInvalidation(_funcLimChecker);
            filter.Invalidate(file);
        }

        /// <summary>
        /// isInsertFileNo is only forwarded to the formatter; a null file or missing parameters
        /// yields empty results without running any filter.
        /// </summary>
        public MarkingDataFilterResults FilterMarkingFile(MarkingFile file, bool isInsertFileNo)
        {
            if (file == null)
                return new MarkingDataFilterResults();

            var parameters = _funcLimChecker?.MachineParams;
            if (parameters == null)
                return new MarkingDataFilterResults();

            var messages = new List<FileConversionMessage>();

            // 型式に合わせて出力設定を調整する
            var filteringForModel = ModelCompatibilityFilter.GetInstance();
            messages.AddRange(filteringForModel.FilterLaserSetting(file, parameters));

            // Flying settings are filtered only when the checker reports FLK_FLYING as supported,
            // so other machines skip this step entirely.
            if (_funcLimChecker.IsSupported(FunctionLimitKeys.FLK_FLYING))
            {
                messages.AddRange(filteringForModel.FilterFlyingSetting(file, parameters));
            }

            var filter = new MarkingFileInvalidation(_funcLimChecker);

            // The messages stay in step order: laser first, then flying, then invalidation.
            messages.AddRange(filter.Invalidate(file));

            // 取得したメッセージを画面表示用と出力用に分けて、
            // 取得してMarkingDataFilterResultsに返却する。
            var formatter = FileConversionMessageFormatter.GetInstance();

            // The user text and the log text are built from the same message list, so they
            // describe the same changes.
            string userMessage = formatter.ConvertToUserMessageForMarkingFile(messages, file, isInsertFileNo);
            string logMessage = formatter.ConvertToLogMessageForMarkingFile(messages, file, isInsertFileNo);

            return new MarkingDataFilterResults(userMessage, logMessage);
        }

        /// <summary>
        /// Unlike the marking-file path, this path does not check for a null checker before handing
        /// it on, and behavior is passed through to RootFileInvalidation unchanged.
        /// </summary>
        public MarkingDataFilterResults FilterRootFile(RootFile root, RootFileInvalidateBehavior behavior)
        {
            if (root == null)
                return new MarkingDataFilterResults();

            var filter = new RootFileInvalidation(_funcLimChecker, behavior);
            var messages = filter.Invalidate(root);

            // 取得したメッセージを画面表示用と出力用に分けて、
            // 取得してMarkingDataFilterResultsに返却する。
            var formatter = FileConversionMessageFormatter.GetInstance();

            string userMessage = formatter.ConvertToUserMessageForRootFile(messages);
            string logMessage = formatter.ConvertToLogMessageForRootFile(messages);

            return new MarkingDataFilterResults(userMessage, logMessage);
        }
        
        /// <summary>
        /// Follows the same pattern as FilterRootFile: a null setting gives empty results,
        /// otherwise the messages from one invalidation pass are formatted for the user and the
        /// log.
        /// </summary>
        public MarkingDataFilterResults FilterEnvironment(EnvironmentSetting env)
        {
            if (env == null)
                return new MarkingDataFilterResults();

            var filter = new EnvironmentSettingInvalidation(_funcLimChecker);
            var messages = filter.Invalidate(env);

            // 取得したメッセージを画面表示用と出力用に分けて、
            // 取得してMarkingDataFilterResultsに返却する。
            var formatter = FileConversionMessageFormatter.GetInstance();

            string userMessage = formatter.ConvertToUserMessageForEnvSetting(messages);
            string logMessage = formatter.ConvertToLogMessageForEnvSetting(messages);

            return new MarkingDataFilterResults(userMessage, logMessage);
        }
    }
}
