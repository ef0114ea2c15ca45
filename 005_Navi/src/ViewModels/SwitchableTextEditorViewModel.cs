/*
 * Edits the text of a RankText or FunctionLotPeriodSetting target. OnInitialize builds the editing
 * info, whose accept action sends each user edit through SetEditingText with validation, and then
 * loads the target's current data without validation. SetEditingText decodes the text and updates
 * the error message, the raw and decoded lengths and the accepted text, and it queues a preview
 * image on the UI dispatcher. OnApplyText writes the accepted text back to the target.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using DispatcherHelper = Livet.DispatcherHelper;

namespace Navi.ViewModels
{
	using LmCore.MarkingData;
	using LmCore.Utility;

	/// <summary>
	/// テキストスイッチング時の編集ビューのためのデータ コンテキストを表します。
	/// </summary>
	public class SwitchableTextEditorViewModel : FunctionTextEditorViewModelBase
	{
		/// <summary>
		/// <see cref="SwitchableTextEditorViewModel"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public SwitchableTextEditorViewModel()
		{
		}

		/// <summary>
		/// テキスト編集関連のデータを取得します。
		/// </summary>
		public FunctionTextEditingInfo TextEditingInfo
		{
			get { return GetChildren<FunctionTextEditingInfo>(); }
			private set { SetChildren(value); }
		}

		/// <summary>
		/// 編集ビューで表示するための初期化処理を行います。
		/// </summary>
		/// <param name="targetObj"> 処理の対象とする機能テキスト情報。</param>
		protected override void OnInitialize(IFunctionTextHandler targetObj)
		{
			// Any other target type throws before TextEditingInfo is created, so the view model is
			// left without editing info.
			if (!(targetObj is RankText)
				&& !(targetObj is FunctionLotPeriodSetting))
			{
				throw new ArgumentException("Can use only SwitchableTextEditor for RankText or FunctionLotPeriodSetting.");
			}

			// User edits come back through AcceptEditingTextAction with acceptsInvalidText set to
			// false, so they are checked against the currently accepted text.
			TextEditingInfo = new FunctionTextEditingInfo()
			{
				AcceptEditingTextAction = t => SetEditingText(t, false),
				AcceptsReturn = targetObj.IsAcceptsReturnForEdit(),
			};

			// Passing true skips validation, so the stored data is always shown, even when it
			// would not pass as typed input.
			SetEditingText(targetObj.Data, true);
		}

		/// <summary>
		/// 編集中のテキストを設定します。
		/// </summary>
		/// <param name="newText"> 新しい値。</param>
		/// <param name="acceptsInvalidText">
		/// <see langword="true"/> の場合は、不正なテキストの値を受け付け、新しい値を即座に反映します。
		/// <see langword="false"/> の場合は、不正なテキストの値を無視します。
		/// </param>
		private void SetEditingText(string newText, bool acceptsInvalidText)
		{
			newText = newText ?? string.Empty;

			FunctionCharDecodeOption dhiffereceOptions = FunctionCharDecodeOption.Text;
			string actualText = string.Empty;
			string resourceKey = string.Empty;

			// 変換できる文字かどうか調べる
			bool canDecode = TryDecodeFunctionCharacter(
				newText,
				dhiffereceOptions,
				out actualText,
				out resourceKey);

			// Stays true for the initial load. For user edits ValidateEditingText decides, and a
			// rejected edit leaves every editing field unchanged.
			bool acceptsInputting = true;

			// 入力を認めない場合は、入力可能な値かどうか検証
			if (!acceptsInvalidText)
			{
				acceptsInputting = ValidateEditingText(
					newText,
					TextEditingInfo.EditingText,
					resourceKey);
			}

			// 入力を認める場合のみ
			if (acceptsInputting)
			{
				string decodedErrorText = string.Empty;
				// The length limit is judged from the resource key that decoding returned, not
				// from a character count here.
				bool tooLong = IsDecodedTextTooLong(resourceKey);
				if (tooLong)
				{
					decodedErrorText = StringHelper.GetErrorMessage(resourceKey);
				}

				// キャラクターコード変換のエラー メッセージを更新する
				TextEditingInfo.DecodeErrorText = decodedErrorText;

				if (tooLong)
				{
					// 変換不可能な文字列時は、登録可能な最大文字数と、現在の文字数を疑問符で初期化する。
					TextEditingInfo.CurrentPreviewTextLength = null;
					TextEditingInfo.PreviewImage = null;
					// Clearing the last preview source means the next acceptable text always
					// queues a new preview, even if it equals the text that was previewed before
					// the error.
					TextEditingInfo.PreviousPreviewCreatedText = string.Empty;
				}
				else
				{
					actualText = actualText ?? string.Empty;
					int actualLength = actualText.Length;
					TextEditingInfo.CurrentPreviewTextLength = actualLength;

					// ラスター作成
					if (!StringHelper.CompareOrdinal(newText, TextEditingInfo.PreviousPreviewCreatedText))
					{
						TextEditingInfo.PreviousPreviewCreatedText = newText;

						// The image is built later on the UI thread. The null check inside the
						// action covers TextEditingInfo being cleared before the queued work runs.
						DispatcherHelper.UIDispatcher.BeginInvoke(
							new Action(() =>
							{
								if (TextEditingInfo != null)
								{
									// 作成中に画像プレビューが null になっていないか確認する。
									TextEditingInfo.PreviewImage = CreatePreviewImage(newText, actualText);
								}
							}));
					}
				}

				// The raw length counts the undecoded input, while CurrentPreviewTextLength above
				// holds the decoded length, so the two can differ.
				int rawLength = newText.Length;

				// 生テキストの文字数・エラーシンボル追加後の文字数を更新
				TextEditingInfo.CurrentEditingTextLength = rawLength;

				// 編集対象の値を更新する
				TextEditingInfo.SetAcceptedEditingText(newText);
			}
		}

		/// <summary>
		/// 編集中のテキストを指定されたオブジェクトに適用します。
		/// </summary>
		/// <param name="targetObj"> データの設定対象となるオブジェクト。</param>
		/// <returns> 値の設定を行った場合は <see langword="true"/>。それ以外の場合は <see langword="false"/>。</returns>
		protected override bool OnApplyText(IFunctionTextHandler targetObj)
		{
			if (targetObj == null)
			{
				return false;
			}

			targetObj.Data = TextEditingInfo.EditingText;
			return true;
		}

		/// <summary>
		/// プレビュー画像を作成する。
		/// </summary>
		/// <param name="rawText">プレビュー対象の生テキスト。</param>
		/// <param name="decodedText"> プレビュー対象のデコード済みテキスト。</param>
		/// <returns> 作成された画像。</returns>
		private ImageSource CreatePreviewImage(
			string rawText,
			string decodedText)
		{
			ImageSource image = null;
			// Null or empty raw text yields a null image, which clears the preview.
			if (!string.IsNullOrEmpty(rawText))
			{
				// 作成にはマークデータの TextObject が必要なため、代替オブジェクトを用意する。
				TextObject text = CreatePreviewObject(TargetObject, rawText);
				// MakeVector runs inside a MakeVectorContext, and that context is disposed before
				// the base class renders the decoded text.
				using (new MakeVectorContext())
				{
					// 作成前に必要な情報を初期化
					VectorHelper.MakeVector(text);
				}

				image = base.CreatePreviewImage(text, decodedText);
			}

			return image;
		}
	}
}
