/*
 * Reads the Set section into a marking file. The Comment entry becomes the file name, and falls
 * back to the default file name when it fails name validation. The Regi entry becomes the file's
 * ID and defaults to 0. Problems go into the converter's own Logs list rather than the context
 * logger, and a root-file owner is rejected.
 */
using Lmu = LmData.Properties.Constants;
using M = LmCore.MarkingData;
using Prop = LmData.Properties;
using System;
using System.Collections.Generic;
using System.IO;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    /// <summary>
    /// Set セクションの変換を実装したクラスを表します。
    /// </summary>
    internal class NlmSetSectionConverter : NlmSectionConverter
    {
        #region - Constructors -

        /// <summary>
        /// 「set」セクションの変換を実装した、
        /// <see cref="NlmSetSectionConverter"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        public NlmSetSectionConverter()
            : base()
        {
            // Logs starts empty for each instance, and OnConvert appends to it when the Comment
            // entry is rejected, so Logs holds only this converter's entries.
            this.Logs = new List<FileConversionLog>();
        }

        #endregion

        #region - Properties -

        /// <summary>
        /// このセクションの初期化処理の実行順序を示す整数値を取得します。
        /// </summary>
        /// <returns>
        /// 初期化処理の実行順序を表す整数値。このセクションの初期化処理を行わない場合は null。
        /// </returns>
        internal override int? InitializationPriority
        {
            get
            {
                // Under this property's contract, null means the section has no initialization
                // step, and OnInitialize throws if it is called anyway.
                return null;
            }
        }

        /// <summary>
        /// このセクションの変換処理の実行順序を示す整数値を取得します。
        /// </summary>
        /// <returns>
        /// 変換処理の実行順序を表す整数値。このセクションの変換処理を行わない場合は null。
        /// </returns>
        internal override int? ConversionPriority
        {
            get
            {
                // Under the same contract, null means this section has no place in the conversion
                // order.
                return null;
            }
        }

        /// <summary>
        /// Settable list of conversion messages kept on the converter instead of in
        /// context.Logger2; the constructor creates it, so it is non-null unless it is later set to
        /// null.
        /// </summary>
        internal List<FileConversionLog> Logs { get; set; }

        #endregion

        #region - Methods -

        /// <summary>
        /// セクションの初期化処理を実行します。
        /// </summary>
        /// <param name="context">
        /// セクション変換に必要な情報を格納した <see cref="FileConversionContext"/> オブジェクト。
        /// </param>
        /// <param name="targets">
        /// セクションの変換先となるファイルオブジェクト。
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// 呼出不可。<see cref="NlmSetSectionConverter"/> クラスの初期化処理は実行順序が決まっていないため。
        /// </exception>
        protected override void OnInitialize(FileConversionContext context,
                                             SectionConverterTargets targets)
        {
            throw new InvalidOperationException("呼び出し不可");
        }

        /// <summary>
        /// セクションの変換を実行します。
        /// </summary>
        /// <param name="context">
        /// セクション変換に必要な情報を格納した <see cref="FileConversionContext"/> オブジェクト。
        /// </param>
        /// <param name="targets">
        /// セクションの変換先となるファイルオブジェクト。
        /// </param>
        protected override void OnConvert(FileConversionContext context,
                                          SectionConverterTargets targets)
        {
            string sectionName = "Set";

            // マーキングファイルのセーブ設定
            M::MarkingFile markingFile;
            // Only a MarkingFile owner is converted; a RootFile owner throws, and an owner of any
            // other type leaves the method with no changes.
            if ((markingFile = (targets.Owner as M::MarkingFile)) != null)
            {
                // NOTE: マーキングファイル名(COMMENT)
                string commentDefault = Lmu.Default.DefaultFileName;
                // A missing Comment entry yields the default name, which then goes through the
                // same validation.
                string commentInput = context.InputData.GetString(sectionName, "Comment", commentDefault);
                string errorMessage;
                if (!Utility.StringHelper.CheckValidMarkingFileName(commentInput, out errorMessage))
                {
                    // An invalid name is replaced by the default instead of being kept, and the
                    // problem is logged under the registered-file-name label.
                    commentInput = commentDefault;
                    //: マーキングファイル名が不正なため、"{0}"に変換します。
                    string[] property = { Properties.Resources.NLM_RegistFileName };
                    this.Logs.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, property));
                }
                markingFile.Name = commentInput;

                // NOTE: リスト番号(REGI)
                int idInput = context.InputData.GetInt32(sectionName, "Regi", 0);
                // A missing Regi entry sets the ID to 0.
                markingFile.ID = idInput;
            }
            else if (targets.Owner is M::RootFile)
            {
                throw new InvalidOperationException("呼び出し不可");
            }
        }

        #endregion
    }
}
