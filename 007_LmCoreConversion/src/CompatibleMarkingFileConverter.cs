/*
 * Reads one marking file from INI-style input into a new MarkingFile. Derived classes supply the
 * section converters, the conversion of the Set section and optional hooks for the default file
 * number and post-processing. This class fixes the order of those steps around the shared
 * DoConvert pipeline and wraps them in a per-file log scope. Sections named Color, Col0, Image and
 * System are reported as not converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Conversion.Utilities;
using LmData.Properties;
using LmCore.Utility;

namespace LmCore.Conversion
{
    /// <summary>
    /// マーキングファイルコンバーターの基底クラスを表す。
    /// </summary>
    abstract class CompatibleMarkingFileConverter : CompatibleFileConverter
    {
        /// <summary>
        /// 変換器リストを作成する。
        /// </summary>
        /// <returns>セクションリスト。</returns>
        protected abstract IEnumerable<SectionConverter> BuildConverters();

        /// <summary>
        /// 「Set」セクションを変換する。
        /// </summary>
        /// <param name="context">コンバータコンテキスト。</param>
        /// <param name="targets">格納対象。</param>
        /// <returns>変換結果。</returns>
        protected abstract IEnumerable<FileConversionLog> ConvertSetSection(FileConversionContext context, SectionConverterTargets targets);

        /// <summary>
        /// MarkingFileを取得する。
        /// </summary>
        /// <param name="context">インポート作業の状態を含むオブジェクト。</param>
        /// <param name="defaultId">ファイルNoの既定値。</param>
        /// <returns>MarkingFile。</returns>
        internal MarkingFile Read(FileConversionContext context, int? defaultId = null)
        {
            var converters = this.BuildConverters();
            var file = new MarkingFile();
            // The targets wrap the new file, so every converter writes into it.
            var targets = new SectionConverterTargets(file);

            // 変換先ファイルにレーザグループを設定しておく
            file.LaserGroup = this.GetSourceMachineLaserGroup(context);

            // The default number and the Set section are handled before BeginFileConversion, which
            // reads file.ID and file.Name, so whatever these steps assign is what the log scope is
            // opened with.
            this.SetDefaultFileNo(file, defaultId);

            // 「Set」セクションを変換する
            var setResult = this.ConvertSetSection(context, targets);

            context.Logger2.BeginFileConversion(file.ID, file.Name);
            try
            {
                // Logs from the Set section are only collected earlier and are added here, after
                // the scope for this file is open.
                foreach (var log in setResult)
                {
                    context.Logger2.Add(log);
                }

                this.DoConvert(converters, context, targets);
                // Runs after DoConvert, and so after the finalizers and the unsupported-section
                // logging.
                this.OnSectionConverted(context, targets);
            }
            catch
            {
                file = null;
                throw;
            }
            finally
            {
                // The log scope is closed whether the conversion succeeds or throws.
                context.Logger2.EndFileConvertion();
            }

            return file;
        }

        /// <summary>
        /// ファイル番号を設定する。
        /// </summary>
        /// <param name="file">マーキングファイル。</param>
        /// <param name="defaultId">ファイルNoの既定値。</param>
        protected virtual void SetDefaultFileNo(MarkingFile file, int? defaultId)
        {
            // 既定の実装では何もしない。
        }

        /// <summary>
        /// セクションの変換完了後に実行する処理を行う。
        /// </summary>
        /// <param name="context">コンバータコンテキスト。</param>
        /// <param name="targets">対象となるマーキングデータ。</param>
        protected virtual void OnSectionConverted(FileConversionContext context, SectionConverterTargets targets)
        {
            // 既定の実装では何もしない。
        }

        /// <summary>
        /// 対象無しのログを記載する処理を実行する。
        /// </summary>
        /// <param name="context">コンバータコンテキスト。</param>
        protected override void LogUnsupportedSections(FileConversionContext context)
        {
            // INIファイルで存在することがあり、かつ変換対象としていないセクション一覧に対してログを出す
            if (0 < context.InputData.FindSections("^Color$").Count())
                context.Logger2.LogNotConversionTarget(new[] { "Color section" });

            if (0 < context.InputData.FindSections("^Col0$").Count())
                context.Logger2.LogNotConversionTarget(new[] { "Col0 section" });

            if (0 < context.InputData.FindSections("^Image$").Count())
                context.Logger2.LogNotConversionTarget(new[] { "Image section" });

            if (0 < context.InputData.FindSections("^System$").Count())
                context.Logger2.LogNotConversionTarget(new[] { "System section" });
        }

        /// <summary>
        /// 変換元機種のレーザグループを期待値で取得する
        /// </summary>
        /// <param name="context">コンバータコンテキスト。</param>
        /// <returns>レーザグループ</returns>
        private uint GetSourceMachineLaserGroup(FileConversionContext context)
        {
            // Any LaserType.Type other than 0 gives laser group 1; a value TryGetInt32 cannot
            // read, or 0, gives 0.
            var result = context.SourceMachineParameters.TryGetInt32("LaserType", "Type", out int laserType);
            if (result == false || laserType == 0)
            {
                return 0u;
            }

            return 1u;
        }
    }
}
