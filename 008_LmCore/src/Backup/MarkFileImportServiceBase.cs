/*
 * Imports a marking file and its bundled graphic resource files into a target system through
 * abstract hooks that a subclass implements. Import runs its steps in a fixed order: cancel check,
 * filter-result confirmation, counter and data-count validation, selection and checking of graphic
 * resource files, optional script update, cluster capacity check, adding the resources, adding the
 * marking file, and reselecting the current file. Each failing step returns false, and messages
 * and prompts go through the interaction object. A finally block clears the IsUpdating flag that
 * BeginAddResourceFromFile may set on the importing file.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.Backup
{
    /// <summary>
    /// マーキングファイルインポート用サービスの基底抽象クラスを表します。
    /// </summary>
    public abstract class MarkFileImportServiceBase
    {
        #region Fields

        /// <summary>
        /// Target system file manager; when null, the cluster capacity check in Import is skipped
        /// entirely.
        /// </summary>
        private readonly FileManager _fileManager;
        /// <summary>
        /// May be null, since every call goes through ?. in that case errors are not reported, the
        /// filter prompt counts as declined, an overwrite prompt counts as cancel, and the VEC
        /// content check passes.
        /// </summary>
        private readonly IMarkFileImportInteraction _interaction;

        #endregion Fields

        /// <summary>
        /// 現在編集中のマーキングファイルを取得します。
        /// </summary>
        /// <returns>現在編集中のマーキングファイル。</returns>
        protected abstract MarkingFile GetCurrentFile();

        /// <summary>
        /// 指定したファイル名に該当する取得済みのレソースファイルを取得します。
        /// </summary>
        /// <param name="fileName">ファイル名。</param>
        /// <returns>レソースファイルもしくはnull。</returns>
        protected abstract ResourceFile GetRegisteredResourceFile(string fileName);

        /// <summary>
        /// レソースファイルを追加を試みます。
        /// </summary>
        /// <param name="resourceFile">追加するレソースファイル。</param>
        /// <returns>成功：true 失敗：false</returns>
        protected abstract bool AddResourceFile(ResourceFile resourceFile);

        /// <summary>
        /// マーキングファイルを追加を試みます。
        /// </summary>
        /// <param name="markingFile">追加するマーキングファイル。</param>
        /// <returns>成功：true 失敗：false</returns>
        protected abstract bool AddMarkingFile(MarkingFile markingFile);

        /// <summary>
        /// 指定したマーキングファイルを選択状態にします。
        /// </summary>
        /// <param name="fileNo">マーキングファイルNo。</param>
        protected abstract void SelectCurrentFile(int fileNo);

        /// <summary>
        /// インポート先システムの編集内容において使用可能なカウンタ数を取得します。
        /// </summary>
        /// <returns>編集内容における使用可能なカウンタ数。</returns>
        protected abstract uint GetAvailableCountNum();

        /// <summary>
        /// インポート先システムの編集内容において、指定したファイルが使用しているカウンタ数を取得します。
        /// </summary>
        /// <param name="fileNo">対象マーキングファイルのファイル番号。負数の場合は、有効なマーキングファイルの使用カウンタ数の総計値。</param>
        /// <returns>対象マーキングファイルが使用しているカウンタ数。</returns>
        protected abstract uint GetUsedCountNum(int fileNo);

        /// <summary>
        /// ロゴファイルのインポート時の追加可能判定(色情報等を含めた拡張)を行ないます。
        /// </summary>
        /// <param name="logoFiles">インポートしようとしているロゴファイル群。</param>
        /// <param name="errorMessage">非互換理由のエラーメッセージ。</param>
        /// <returns>条件を満たしていればtrue、それ以外はfalse。</returns>
        protected abstract bool OnValidateAddingLogoFileCount(IEnumerable<ResourceFile> logoFiles, out string errorMessage);

        /// <summary>
        /// 指定した各パラメータで初期化された<see cref="MarkFileImportServiceBase"/>クラスの新しいインスタンスを生成します。
        /// </summary>
        /// <param name="fileManager">インポート先システムのファイルマネージャ。</param>
        /// <param name="interaction">インタラクション。</param>
        public MarkFileImportServiceBase(FileManager fileManager, IMarkFileImportInteraction interaction)
        {
            // Neither argument is checked here; a null value changes Import's behaviour as
            // described on the fields rather than throwing.
            _fileManager = fileManager;
            _interaction = interaction;
        }

        #region Method
        /// <summary>
        /// マーキングファイルをインポートします。
        /// </summary>
        /// <param name="parameter">復元処理のパラメータ。</param>
        /// <param name="bwContext">処理コンテキスト。</param>
        /// <returns>復元が正常終了した場合はtrue、それ以外はfalseを返します。</returns>
        public bool Import(MarkFileImportParameter parameter, BwDoWorkEventContext bwContext)
        {
            // A null parameter throws, while a null context is replaced by the empty context, so
            // the later IsCancel calls need no null checks.
            ThrowIf.Null(parameter, nameof(parameter));
            bwContext = bwContext ?? BwDoWorkEventContext.Empty;

            // キャンセルされていたら即終了。
            if (bwContext.IsCancel()) { return false; }

            // A parameter without a marking file ends the import with false before any prompt is
            // shown.
            var markFile = parameter.GetMarkFile();
            if (markFile == null) { return false; }

            // スキャニング補正テーブルに対するデータフィルタの結果をユーザーに提示し、
            // 復元するかどうかの確認を取る。フィルタ結果が空の場合は提示せずに即終了。
            if (!HandleFilterResults(parameter.GetFilterResults(), parameter.GetFileName())) { return false; }

            // インポート可能か事前に検証する。
            if (!ValidateImportingFile(markFile)) { return false; }

            // キャンセルされていたら即終了。
            if (bwContext.IsCancel()) { return false; }

            // インポート中のファイルがレソースファイルを取得する場合の例外処理。
            var isBeingGettingResourceFile = false;
            // The finally block runs on every return below, so the IsUpdating flag is cleared even
            // when a later check fails or the user cancels.
            try
            {
                // レソースファイルが1枚でもあれば、レソースファイル取得モードのONを試みる。特殊な読み込みを
                // しており数値の変更監視等での演算処理で不正な値とならないようにするため。
                // カレントファイルとインポートするファイルが同一なら、ここでONして取得した
                // レソースファイルは一時領域上でのレソースファイル取得となる。
                var currentFile = GetCurrentFile();
                // Stays null when there are no graphic resource files; the capacity check then
                // receives null and the add loop treats it as empty.
                IEnumerable<ResourceFile> resourceFiles2Send = null;

                // Only resource files whose type counts as graphic (with the incTtd flag set) are
                // considered below; other resource files in the parameter are not added by this
                // method.
                var resourceFiles = parameter.GetResourceFiles();
                if (resourceFiles != null)
                {
                    var graphicFiles = resourceFiles.Where(f => f.FileType.IsGraphicFileType(incTtd: true));
                    // The Where query is lazy, so it is evaluated here and again inside
                    // SelectAddingLogoFiles.
                    if (graphicFiles.Any())
                    {
                        // The flag is set before the call so the finally block always calls
                        // EndAddResourceFromFile, which only clears IsUpdating and so has no other
                        // effect when BeginAddResourceFromFile left the flag alone.
                        isBeingGettingResourceFile = true;
                        BeginAddResourceFromFile(markFile, currentFile);

                        // Declining an overwrite drops only that file, but cancelling any prompt
                        // makes the whole import return false here.
                        if (!this.SelectAddingLogoFiles(graphicFiles, out resourceFiles2Send)) { return false; }

                        // Runs even when the user declined every file and the selected list is
                        // empty.
                        if (!this.CanAddLogoFiles(resourceFiles2Send, bwContext)) { return false; }
                    }
                }

                // キャンセルされていたら即終了。
                // ここではマーキングファイル復元が行われていないため、特に例外処理等は必要ない。
                if (bwContext.IsCancel()) { return false; }

                // 必要な場合はスクリプトを更新する。
                if (parameter.IsUpdateScriptRequired)
                {
                    // The script is updated before the capacity check, so that check sees the
                    // updated marking file.
                    ScriptHelper.UpdateScript(markFile);
                }

                // 復元先システムにおいて、復元しようとしているマーキング条件の
                // クラスタ生成により、クラスタの上限値を超えていないか確認する。
                if (_fileManager != null)
                {
                    // The capacity check covers the marking file at its target file number
                    // together with only the resource files the user chose to send.
                    var registrationSpec = MarkFileRegistrationSpec.GetInstance();
                    var targetFileNo = parameter.GetTargetFileNo();
                    if (!registrationSpec.HasClusterCapacity(_fileManager, markFile, targetFileNo, resourceFiles2Send))
                    {
                        // The capacity error uses a message built by the checker facade instead of
                        // one returned by the check.
                        _interaction?.HandleError(
                            MarkFileImportErrorCode.OverCapacity,
                            ClusterCapacityCheckerFacade.BuildCapacityErrorMessage());
                        return false;
                    }
                }

                // インポート先システムにレソースファイルを追加する(必要な場合)。
                foreach (var item in resourceFiles2Send ?? Enumerable.Empty<ResourceFile>())
                {
                    // Resources are added before the marking file; a failure returns false without
                    // the marking file being added.
                    if (!this.AddResourceFile(item)) { return false; }
                }

                // 読み込もうとしているファイルがカレントファイルかどうかを予め記憶しておき、
                // マーキングファイルを追加後に選択状態とする・しないの判定に利用する。
                // もともと未使用であったファイルNoにインポートする際は既存ファイルは読み込んでいない為、
                // カレントファイルが見つからないことがある。
                var @switch = (currentFile?.FileInfo != null) && markFile.FileInfo.Fileno == currentFile?.FileInfo.Fileno;

                // インポート先システムにマーキングファイルを復元する。
                if (!this.AddMarkingFile(markFile)) { return false; }

                // カレントファイルの復帰処理。
                if (@switch) { this.SelectCurrentFile(markFile.FileInfo.Fileno); }

                // A cancel requested during the adds still yields false even though the marking
                // file has already been added.
                return !bwContext.IsCancel();
            }
            finally
            {
                // レソースファイル取得モードを終了する。
                if (isBeingGettingResourceFile) { EndAddResourceFromFile(markFile); }
            }
        }

        /// <summary>
        /// スキャニング補正テーブルに対するデータフィルタの結果を、ユーザーに提示する。
        /// </summary>
        /// <param name="filterResults">スキャニング補正テーブルに対するデータフィルタの結果。</param>
        /// <param name="fileName">ファイル名。</param>
        /// <returns>ユーザーが選択した確認結果。結果がOKだった場合はtrue、それ以外はfalseを返します。</returns>
        private bool HandleFilterResults(MarkingDataFilterResults filterResults, string fileName)
        {
            // フィルタ結果が空の場合は提示せずに、true:成功を返す。
            var message = MarkingDataFilterResultsFormatter.BuildForMarkFileImport(filterResults, fileName);
            // An empty message means there is nothing to show, so this returns true without
            // prompting and without logging.
            if (string.IsNullOrEmpty(message)) { return true; }

            // ユーザーが選択した確認結果がfalse, nullの場合は、falseを返す。
            var selection = _interaction?.ConfirmFilterResults(message) ?? false;
            // Without an interaction the selection is false, so any non-empty filter message stops
            // the import.
            if (!selection) { return false; }

            // ログ出力。
            filterResults.WriteLog(Constants.Default.ConversionLogHeaderAddFile);
            // The filter results are logged only after the user has accepted them.
            return true;
        }

        /// <summary>
        /// インポート可能か検証をおこないます。
        /// </summary>
        /// <param name="markFile">マーキングファイル。</param>
        /// <returns>インポート可能な場合はtrue、それ以外はfalse。</returns>
        private bool ValidateImportingFile(MarkingFile markFile)
        {
            // The counter check receives the subclass's available and used counter counts as
            // callbacks, so the spec queries them itself; per the abstract method's contract a
            // negative file number asks for the total over valid files.
            var registrationSpec = MarkFileRegistrationSpec.GetInstance();

            // カウンタ必要数を超えていないか事前に検証する。
            if (!registrationSpec.ValidateAllocatingCounterCount(markFile, () => GetAvailableCountNum(), (n) => GetUsedCountNum(n), out var errorMessage))
            {
                _interaction?.HandleError(MarkFileImportErrorCode.InvalidCounterCount, errorMessage);
                return false;
            }

            // データ件数を事前に検証する。
            if (!registrationSpec.ExceedsLimit(markFile, out errorMessage))
            {
                // Here a false result from ExceedsLimit is the failing case and is reported as
                // InvalidMarkingDataCount.
                _interaction?.HandleError(MarkFileImportErrorCode.InvalidMarkingDataCount, errorMessage);
                return false;
            }

            // Both checks passed, so the counter count and data count fit the target system.
            return true;
        }

        /// <summary>
        /// 直接ファイルから指定した<see cref="MarkingFile"/>にレソースファイルの取得を開始します。
        /// ただし、currentFileと同一のファイルNoの場合に限り、importingFileを更新中状態にします。
        /// </summary>
        /// <param name="importingFile">インポートするマーキングファイル。</param>
        /// <param name="currentFile">システム側のカレントファイル。</param>
        private static void BeginAddResourceFromFile(MarkingFile importingFile, MarkingFile currentFile)
        {
            // Without both files there is nothing to compare, so the flag stays as it was.
            if (importingFile is null || currentFile is null) { return; }

            var importingFileInfo = importingFile.FileInfo;
            var currentFileInfo = currentFile.FileInfo;
            // IsUpdating is set only when the import replaces the current file; for example,
            // importing file number 3 while file 3 is current sets it, while importing into file 5
            // leaves it untouched.
            if (importingFileInfo is null || currentFileInfo is null || importingFileInfo.Fileno != currentFileInfo.Fileno) { return; }

            // currentFileと同一のファイルに置き換える場合はIsUpdating=true。後に切り戻します。
            importingFile.IsUpdating = true;
        }

        /// <summary>
        /// 指定した<see cref="MarkingFile"/>へのレソースファイルの直接取得を終了します。
        /// </summary>
        /// <param name="importingFile">インポートするマーキングファイル。</param>
        private static void EndAddResourceFromFile(MarkingFile importingFile)
        {
            // Clears the flag unconditionally, whether or not BeginAddResourceFromFile set it.
            if (importingFile is null) { return; }

            importingFile.IsUpdating = false;
        }

        /// <summary>
        /// 取得するレソースファイルを選択します。
        /// 既に取得済みの同名のレソースファイルが存在する場合は、確認の後に再取得の是非を判断します。
        /// </summary>
        /// <param name="candidates">取得候補のレソースファイル郡。</param>
        /// <param name="selectedFiles">選択されたレソースファイル群。</param>
        /// <returns>成功：true、失敗：false。</returns>
        private bool SelectAddingLogoFiles(IEnumerable<ResourceFile> candidates, out IEnumerable<ResourceFile> selectedFiles)
        {
            // Per candidate: not yet registered is kept; registered and confirmed with true is
            // kept; answered false is skipped; a null answer (cancel, or no interaction) clears
            // the list and returns false.
            var succeeded = true;
            var results = new List<ResourceFile>();

            foreach (var file in candidates)
            {
                // Registration is looked up by file name only.
                var registered = this.GetRegisteredResourceFile(file.Filename);
                if (registered is null)
                {
                    results.Add(file);
                    continue;
                }

                // With a null interaction the answer is null and is handled as a cancel.
                var selection = _interaction?.ConfirmOverwriteResourceFile(registered);
                if (selection is null)
                {
                    // キャンセル。
                    succeeded = false;
                    // Cleared so the caller gets an empty list, not a partial one, when
                    // cancelling.
                    results.Clear();
                    break;
                }

                // Comparing the nullable result with false matches only an explicit false.
                if (selection == false)
                {
                    continue;
                }

                results.Add(file);
            }

            // Example: candidates A (new), B (registered, answered false) and C (registered,
            // answered true) yield A and C with true.
            selectedFiles = results;
            return succeeded;
        }

        /// <summary>
        /// ロゴファイルの取得が可能かチェックします。
        /// </summary>
        /// <param name="logoFiles">取得しようとしているロゴファイル群。</param>
        /// <param name="bwContext">処理コンテキスト。</param>
        /// <returns>取得可能であればtrue、それ以外はfalse。</returns>
        private bool CanAddLogoFiles(IEnumerable<ResourceFile> logoFiles, BwDoWorkEventContext bwContext)
        {
            // Import always passes a non-null list from SelectAddingLogoFiles and a context it has
            // already replaced when null, so these throws guard only other callers.
            ThrowIf.Null(logoFiles, nameof(logoFiles));
            ThrowIf.Null(bwContext, nameof(bwContext));

            // The subclass decides whether the logo file count (and colour information) fits, and
            // supplies the reason when it does not.
            if (!this.OnValidateAddingLogoFileCount(logoFiles, out var errorMessage))
            {
                _interaction?.HandleError(MarkFileImportErrorCode.InvalidResourceFileCount, errorMessage);
                return false;
            }

            // Only an explicit false stops the import; with no interaction the comparison is null
            // == false, which is false, so the check passes.
            if (_interaction?.ConfirmVecFileContents(logoFiles, bwContext) == false) { return false; }

            return true;
        }
        #endregion Method
    }
}
