/*
 * Holds the dialog state for choosing a source model name and a target machine model for
 * conversion. Initialize fills two combo-box infos from the given names and MachineParameters and
 * can prepend an "unspecified" source entry. SetDefaultSourceModel and
 * FixTargetModelByCurrentMachine then adjust the selections; they do nothing to the lists while
 * the properties are still null, so they belong after Initialize. Apply sends CompleteCommand a
 * tuple of the source name, or an empty string for the unspecified entry, and the target's
 * ModelName, then asks for a close; Cancel asks for a close with the cancel flag set. Replacing a
 * combo-box info through its setter tears down the old one.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Livet.Messaging;

namespace Navi.ViewModels
{
    public class OldFileConversionTargetModelSelectorViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region 変数

        private System.Windows.Input.ICommand applyCommand;     // 「適用」ボタンがクリックされたときに実行されるコマンド
        private System.Windows.Input.ICommand cancelCommand;    // 「キャンセル」ボタンがクリックされたときに実行されるコマンド

        /// <summary>
        /// ターゲットにする機種を編集できるか
        /// </summary>
        private bool canEditTargetModel;

        /// <summary>元の機種を未指定とすることを許可するか</summary>
        private readonly bool _allowSourceUnspecified;

        /// <summary>元の機種名一覧</summary>
        private ComboBoxInfo<string> _sourceModels;

        /// <summary>新しい機種名一覧</summary>
        private ComboBoxInfo<MachineParameters> _targetModels;

        #endregion

        #region 初期化

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="allowSourceUnspecified">元の機種を未指定とすることを許可するか</param>
        public OldFileConversionTargetModelSelectorViewModel(bool allowSourceUnspecified)
        {
            // Decides whether Initialize adds the unspecified entry and whether ApplyExecute maps
            // it back to an empty string.
            this._allowSourceUnspecified = allowSourceUnspecified;
        }

        #endregion

        #region 公開イベント

        /// <summary>ダイアログを閉じるためのイベント</summary>
        public event CancelEventHandler WindowCloseRequest;

        #endregion

        #region 公開プロパティ

        #region 要件：ウインド表示タイミング

        /// <summary>ページにナビゲートする操作等がなされたときに、作業中のウィンドウを閉じるか？</summary>
        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }

        #endregion

        #region コマンド用プロパティ

        /// <summary>「適用」ボタンに関連付けられているコマンド</summary>
        public System.Windows.Input.ICommand ApplyCommand
        {
            // Apply has no CanExecute condition; ApplyExecute itself skips the callback when
            // either selection is null.
            get { return CreateRelayCommand(ref applyCommand, p => ApplyExecute()); }
        }

        /// <summary>「キャンセル」ボタンに関連付けられているコマンド</summary>
        public System.Windows.Input.ICommand CancelCommand
        {
            get { return CreateRelayCommand(ref cancelCommand, p => CloseExecute()); }
        }

        /// <summary>
        /// コマンド処理側のみが使用するコマンドです。View からの使用は想定していないため、ゲッターは非公開としています。
        /// </summary>
        public System.Windows.Input.ICommand CompleteCommand { private get; set; }

        #endregion

        #region ドメインロジック用公開プロパティ

        /// <summary>元の機種名一覧</summary>
        public ComboBoxInfo<string> SourceModels
        {
            get { return this._sourceModels; }
            private set
            {
                // The callback clears the old info's selection and source, abandons its item
                // collection when that is a DispatcherCollectionEx, and disposes it.
                this.SetPropertyValue(value, ref this._sourceModels, () =>
                {
                    var disposingBoxInfo = this._sourceModels;
                    this._sourceModels = null;

                    if (disposingBoxInfo != null)
                    {
                        var obj = disposingBoxInfo.ItemsSource;

                        // SelectedItem 自体は破棄できないので、参照を外しておきます
                        disposingBoxInfo.SelectedItem = null;

                        // それ自身には破棄処理はありませんが、2 度と利用しないよう参照を外しておきます（念のため）
                        disposingBoxInfo.ItemsSource = null;

                        {
                            // An item source of any other type is only detached, not abandoned.
                            var disposingObj = obj as DispatcherCollectionEx<string>;
                            disposingObj?.Abandon(() => { });
                        }

                        disposingBoxInfo.Dispose();
                    }
                });
            }
        }

        /// <summary>新しい機種名一覧</summary>
        public ComboBoxInfo<MachineParameters> TargetModels
        {
            get { return this._targetModels; }
            private set
            {
                // Same teardown as SourceModels, for the MachineParameters collection.
                this.SetPropertyValue(value, ref this._targetModels, () =>
                {
                    var disposingBoxInfo = this._targetModels;
                    this._targetModels = null;

                    if (disposingBoxInfo != null)
                    {
                        var obj = disposingBoxInfo.ItemsSource;

                        // SelectedItem 自体は破棄できないので、参照を外しておきます
                        disposingBoxInfo.SelectedItem = null;

                        // それ自身には破棄処理はありませんが、2 度と利用しないよう参照を外しておきます（念のため）
                        disposingBoxInfo.ItemsSource = null;

                        {
                            var disposingObj = obj as DispatcherCollectionEx<MachineParameters>;
                            disposingObj?.Abandon(() => { });
                        }

                        disposingBoxInfo.Dispose();
                    }
                });
            }
        }

        /// <summary>
        /// ターゲットにする機種を編集できるか
        /// </summary>
        /// <remarks>true : 編集できる</remarks>
        public bool CanEditTargetModel
        {
            get { return this.canEditTargetModel; }
            private set { this.SetPropertyValue(value, ref this.canEditTargetModel); }
        }

        #endregion

        #endregion

        #region 公開メソッド

        /// <summary>
        /// ターゲットにする機種を現在の機種で固定するかを設定します
        /// </summary>
        /// <param name="isFixed">ターゲットにする機種を現在の機種に固定するなら <c>true</c>、
        ///                         それ以外なら <c>false</c>。</param>
        internal void FixTargetModelByCurrentMachine(bool isFixed)
        {
            // Fixing the target disables editing, and releasing it enables editing again; this
            // happens even when TargetModels is null.
            this.CanEditTargetModel = !isFixed;

            var outputHints = this.TargetModels;
            if (outputHints != null)
            {
                // The first item is the fallback, or null when the list is empty or missing.
                var first = outputHints.ItemsSource?.Cast<MachineParameters>()?.FirstOrDefault();
                if (isFixed)
                {
                    // 現在の機種がなければ、リストの先頭を選択
                    var currentMachinePamra = ServiceLocator.Instance
                        .GetService<LmCore.Utility.ISharedEditingContextProvider>()
                        .GetCurrentMachineParameters();
                    // Prefers the current machine's parameters from the shared editing context;
                    // the service is fetched without a registration check. When it returns null,
                    // the first item is selected.
                    outputHints.SelectedItem = currentMachinePamra ?? first;
                }
                else
                {
                    // Releasing the fix resets the selection to the first item and discards any
                    // earlier choice.
                    outputHints.SelectedItem = first;
                }
            }
        }

        /// <summary>
        /// 初期選択する元の機種を設定します
        /// </summary>
        /// <param name="modelName">初期選択する機種名。</param>
        internal void SetDefaultSourceModel(string modelName)
        {
            // 指定した機種名に前方一致する元の機種名のうち、最も長いものを選択する。
            // なにも合致しないケースに限り、配列の先頭を選択する
            var sources = this.SourceModels;
            if (sources != null)
            {
                // Sorting longest first makes the longest matching prefix win; the sort is stable,
                // so equal lengths keep their list order.
                var exists = sources.ItemsSource
                    ?.Cast<string>()
                    ?.OrderByDescending(i => i.Length);
                // Case-insensitive prefix test, where a candidate matches if the given name starts
                // with it. For example, for "ABC-10X" with candidates "ABC" and "ABC-10", "ABC-10"
                // is chosen; a null name is treated as empty.
                var matched = exists?.FirstOrDefault(i => (modelName ?? string.Empty).StartsWith(i, StringComparison.OrdinalIgnoreCase));

                // With no match, the fallback is the first item of the length-sorted sequence,
                // which is the longest name rather than the first item in list order.
                sources.SelectedItem = matched ?? exists?.FirstOrDefault();
            }
        }

        #endregion

        #region 初期化

        /// <summary>
        /// インフラ知識のあるコードから利用されるのを想定した初期化メソッド。
        /// </summary>
        /// <param name="sourceModelNames">元の機種名の一覧</param>
        /// <param name="targetMachineParams">選択が可能な機種情報の一覧</param>
        internal void Initialize(IEnumerable<string> sourceModelNames, IEnumerable<MachineParameters> targetMachineParams)
        {
            // Each initialization makes the target editable again until
            // FixTargetModelByCurrentMachine is called.
            this.CanEditTargetModel = true;

            // 確かに ArgumentNullException を上方にスローするほどの事態ではありませんが、null の場合は空のコレクションとして扱います。
            var sourceModels = (sourceModelNames?.ToArray()) ?? Enumerable.Empty<string>();
            // Null target input becomes an empty list; the sequence is enumerated when the
            // collection is built.
            var targetModels = targetMachineParams ?? Enumerable.Empty<MachineParameters>();

            var sourceModelsCol = new DispatcherCollectionEx<string>(sourceModels);
            var targetModelsCol = new DispatcherCollectionEx<MachineParameters>(targetModels);

            // LDV-1938: 元機種は、不定と言う選択肢を加える
            if (this._allowSourceUnspecified)
            {
                // 在る事で後続の利便性が向上する要求
                sourceModelsCol.Update(target =>
                {
                    // Inserted at index 0, so the unspecified entry becomes the initial source
                    // selection.
                    target.Insert(0, global::LmData.Properties.Resources.RES_UnspecifiedSourceModel);
                });
            }

            // Assigning through the setter tears down any combo-box info left by an earlier
            // Initialize call.
            this.SourceModels = new ComboBoxInfo<string>()
            {
                ItemsSource = sourceModelsCol,
                SelectedItem = sourceModelsCol.FirstOrDefault()
            };

            this.TargetModels = new ComboBoxInfo<MachineParameters>()
            {
                ItemsSource = targetModelsCol,
                SelectedItem = targetModelsCol.FirstOrDefault()
            };
        }

        #endregion

        #region プライベートメソッド

        private void ApplyExecute()
        {
            if (this.CompleteCommand != null)
            {
                // 処理的に値は入っているはず。
                // 少なくともセレクタから変更可能、初期化メソッド等で確保済み。
                // 万が一のワーニング回避のため三項が続くが、発生を想定したロジックではない。
                var source = this.SourceModels?.SelectedItem;
                var target = this.TargetModels?.SelectedItem;
                if (source != null && target != null)
                {
                    var sourceModel = source;
                    var targetModel = target.ModelName;

                    // Only when the unspecified option is enabled and the selected text matches
                    // its resource string, compared ordinally, is the source sent as an empty
                    // string.
                    if (this._allowSourceUnspecified && StringHelper.CompareOrdinal(global::LmData.Properties.Resources.RES_UnspecifiedSourceModel, sourceModel))
                    {
                        // RES_UnspecifiedSourceModel を選択されていた場合
                        sourceModel = string.Empty;
                    }

                    // The receiver gets a Tuple of two strings: the source model name and the
                    // target model name.
                    this.CompleteCommand.Execute(Tuple.Create(sourceModel, targetModel));
                }
            }

            // The window closes with Cancel false even when no callback ran.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void CloseExecute()
        {
            // Cancel true lets the close handler treat this as a dismissal without a result.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        #endregion
    }
}
