/*
 * Decides whether a marking file in the file list can be renamed, and runs the rename dialog.
 * RenameFile first calls CanRenameFile, which requires a non-negative file number, a connected
 * host, admin editing rights and permission to save. When the target number equals the file being
 * edited, the rename also swaps that in-memory file for a renamed clone. The registry name is
 * changed only when updateFileInfo is true.
 */
using Livet.Messaging;
using Navi.Messaging;
using Navi.Utilities;
using Navi.ViewModels;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using System.Collections.Generic;
using System.IO;

namespace Navi.Process
{
    /// <summary>
    /// ファイル編集を行うプロセスです。
    /// </summary>
    internal class NaviFileEditProcess : ProcessBase
    {
        /// <summary>
        /// <see cref="NaviFileEditProcess"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="msgrProxy">メッセンジャー プロキシー。設定不可なら nullを設定してください。</param>
        public NaviFileEditProcess(MessengerProxy msgrProxy) : base(msgrProxy)
        {
        }

        /// <summary>
        /// ファイル一覧編集画面にてファイルへの書き込み操作が行えるかどうかを返します。
        /// </summary>
        /// <param name="targetFileNo">対象ファイル NO。</param>
        /// <returns>書き込み操作が行えるなら真。それ以外なら偽。</returns>
        internal static bool CanRenameFile(int targetFileNo)
        {
            // A negative number refers to no file, so it is rejected before any host or
            // data-manager state is consulted.
            if (0 > targetFileNo)
            {
                return false;
            }
            IDestinationHost host = SelectedHostHolder.SelectedHost;

            // マーカーが選択済みであること
            var connectionType = ObservableHostStatus.BuildConnectionType(host);
            // Only the Disconnected connection type blocks; any other type built for the host
            // passes.
            if (connectionType == HostConnectionType.Disconnected)
            {
                return false;
            }

            // マーカー内ファイル編集保有権限があること
            // マーキングデータを操作できること
            MarkingDataManager mdm = CommonFeatures.MarkingDataManager;
            if (!mdm.IsEditAsAdmin)
            {
                return false;
            }

            // マーキングデータを保存/リネームできること
            if (!CommonFeatures.CanSave(true, false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ファイル名の変更を行います。
        /// </summary>
        /// <param name="targetFileNo">変更対象ファイル NO（マーキングデータ上位階層位置の）。</param>
        /// <param name="oldName">変更元ファイル名。</param>
        /// <param name="updateFileInfo">マーキングファイル情報を更新する場合は true。それ以外の場合は false。</param>
        public void RenameFile(int targetFileNo, string oldName, bool updateFileInfo)
        {
            if (!CanRenameFile(targetFileNo))
            {
                return;
            }

            // 編集中のマーキングファイルを取得して変更対象かを確認する
            MarkingFile currentFile = CommonFeatures.MarkingDataManager.GetCurrentFile();

            LocalFileInfo fileInfo = currentFile?.FileInfo;

            // 上書きフラグ
            bool isOverride = false;
            // Override mode means the renamed file is the one open for editing. With file no. 3
            // open and targetFileNo 3, the in-memory file is updated too; with targetFileNo 5,
            // only the registry entry is (when updateFileInfo is true). No current file or no
            // FileInfo leaves it false.
            if (null != fileInfo && targetFileNo == fileInfo.Fileno)
            {
                isOverride = true;
            }

            // デフォルトとなるファイル名
            string defaultFileName = oldName;

            using (SimpleTextEditorViewModel vm = new SimpleTextEditorViewModel(Resources.Filename)
            {
                InputText = defaultFileName,

                // インライン バリデーション。入力文字列の検査をする
                ValidateText = result =>
                {
                    // 正しいファイル名の検査
                    string refMsg = string.Empty;
                    if (!StringHelper.CheckValidMarkingFileName(result.InputText, out refMsg))
                    {
                        result.ErrorMessage = refMsg;
                        result.IsRollback = true;
                        // A rejected name is rolled back to the old name rather than kept in the
                        // box.
                        result.RollbackText = defaultFileName;
                        result.IsValid = false;
                        return;
                    }

                    result.IsValid = true;
                },

                // 前提条件
                CheckPrecondition = () =>
                {
                    // 親ボタンは既に有効化検査済みであるので、追加検査を行う前提条件はない
                    // ただし、上書きモードの場合はマーキングデータの編集中では命名できない
                    if (isOverride)
                    {
                        // In override mode the dialog's precondition fails while marking data is
                        // being edited, so the open file is not renamed during an active edit.
                        if (MarkingDataCondition.GetInstance().IsEditing)
                        {
                            return false;
                        }
                    }

                    return true;
                },

                // ファイル編集時の処理
                EditCommand = result =>
                {
                    string inputFileName = result.InputText;

                    if (!string.IsNullOrEmpty(inputFileName))
                    {
                        // The current file is not renamed in place: a clone carries the new name
                        // and UpdateMarkingData swaps it in through the old-to-new map.
                        if (isOverride)
                        {
                            // マーキングデータをクローンし、ファイル名を設定する
                            MarkingFile updata = currentFile.CreateClone<MarkingFile>();
                            updata.Name = inputFileName;

                            // マーキングデータの更新
                            var upmkin = new Dictionary<MarkingDataBase, MarkingDataBase>() {
                                    { (MarkingDataBase)currentFile, updata },
                                };

                            // マーキングファイル情報を更新しない場合は、
                            // 正当な手順で保存処理を行っているわけではないので、未保存にする必要はない
                            CommonFeatures.UpdateMarkingData(upmkin, !updateFileInfo, !updateFileInfo, false);
                        }

                        // Without updateFileInfo, a non-override rename changes nothing, and an
                        // override rename changes only the in-memory name.
                        if (updateFileInfo)
                        {
                            // レジストリのファイル名の置き換え
                            CommonFeatures.MarkingDataManager.RenameFile(targetFileNo, LmFileType.MarkingFile, inputFileName);

                            // 上書きする場合は編集マーキングファイルも書く必要がある
                            if (isOverride)
                            {
                                CommonFeatures.MarkingDataManager.SetFileToMark(targetFileNo);
                            }
                        }
                    }
                }
            })
            {
                var dialogMsg = new GenericInteractionMessage<object>(vm);
                // The dialog goes out through the Rename token; all the work happens in the
                // callbacks above, and the view model is disposed when the using block ends.
                Raise(NaviFileEditProcessToken.Rename, dialogMsg);
            }
        }
    }
}
