/*
 * Parses the root element of a mark file and builds the mark file from it. It first checks the
 * required file-version attribute and the spec version, then loads the header and seven category
 * elements and validates them together. Next it parses the header, which looks up machine
 * parameters from the model name, sets up the function-limit checker and creates the mark file.
 * The header parse is the expression of the using statement, so it finishes before any category is
 * parsed. Each category is then parsed inside a machine parameter context built from the
 * parameters it returned.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Parsers.Core;
using LmData.Properties;
using System;
using System.Linq;
using System.Xml.Linq;

namespace LmCore.Xml.Parsers
{
    /// <summary>
    /// .markのXMLに含まれるすべてのデータを解釈するためのクラスです。
    /// </summary>
    internal class XMarkFileParser : XMarkDataParser
    {
        /// <summary>
        /// 解釈を開始します。
        /// </summary>
        /// <param name="element">解釈対象の要素</param>
        protected override void Parse(XElement element)
        {
            // One loader covers all direct children of the root, and every Load call comes before
            // ValidateElements so the check sees the whole set.
            var fileLoader = new ParsingElementLoader(element); // ファイルからのロード情報
            fileLoader.ValidateAttributes(XMarkFileDef.MarkFile_FileVer); // ファイルバージョンと言う必須属性の検査
            // This runs before any child element is loaded, so a bad spec version stops parsing
            // before the header is touched.
            this.CheckSpecVersion(element); // 仕様バージョンのチェック
            fileLoader.Load(XMarkFileDef.FileHeader); // ファイルヘッダ要素をロード
            fileLoader.Load(XFileSettingsDef.FileSettings); // ファイル設定要素をロード
            fileLoader.Load(XLaserSettingsDef.LaserSettings); // レーザー設定要素をロード
            fileLoader.Load(XFlyingSettingsDef.FlyingSettings); // フライング設定要素をロード
            fileLoader.Load(XCameraSettingsDef.CameraSettings); // カメラ設定要素をロード
            fileLoader.Load(XFunctionSettingsDef.FunctionSettings); // 各種機能設定要素をロード
            fileLoader.Load(XModel3DSettingsDef.Model3DSettings); // 3次元サポート設定要素をロード
            fileLoader.Load(XObjectSettingsDef.ObjectSettings); // オブジェクト設定要素をロード
            fileLoader.ValidateElements(); // ロードした要素やエラー要素の検査


            // カテゴリ設定解釈時のマシンパラメータを記憶するマシンパラメータコンテキストここから・・・
            using (new MachineParameterContext(this.ParseFileHeader(fileLoader[XMarkFileDef.FileHeader])))
            {
                // この中でカテゴリ設定エレメントを解析する（カテゴリ設定のクラス化時、マシンパラメータが必要なため。）

                this.ParseCategory(fileLoader, XFileSettingsDef.FileSettings); // ファイル設定要素を解釈
                // Categories are parsed in the same order they were loaded, each while the context
                // built from the header's machine parameters is active.
                this.ParseCategory(fileLoader, XLaserSettingsDef.LaserSettings); // レーザー設定要素を解釈
                this.ParseCategory(fileLoader, XFlyingSettingsDef.FlyingSettings); // フライング設定要素を解釈
                this.ParseCategory(fileLoader, XCameraSettingsDef.CameraSettings); // カメラ設定要素を解釈
                this.ParseCategory(fileLoader, XFunctionSettingsDef.FunctionSettings); // 各種機能設定要素を解釈
                this.ParseCategory(fileLoader, XModel3DSettingsDef.Model3DSettings); // 3次元サポート設定要素を解釈
                this.ParseCategory(fileLoader, XObjectSettingsDef.ObjectSettings); // オブジェクト設定要素を解釈
            }
            // カテゴリ設定解釈時のマシンパラメータを記憶するマシンパラメータコンテキストここまで・・・
        }


        #region カテゴリ解釈メソッド

        /// <summary>
        /// カテゴリを解釈します。
        /// </summary>
        /// <param name="loader">ロード情報サービス</param>
        /// <param name="def">処理対象のカテゴリ定義</param>
        private void ParseCategory(ParsingElementLoader loader, XCategoryDef def)
        {
            // The indexer returns the element loaded for this definition in Parse, so every
            // definition passed here needs a matching Load call there.
            XElement element = loader[def];
            // Parsing はここから -->

            var persistence = Context.Factory.Create(def);
            // The factory picks the persistence object for the category definition, and the shared
            // Context carries the mark file and limit checker into it.
            persistence.Parse(this.Context, element, null);

            // <-- Parsing はここまで
        }

        #endregion

        #region 汎用メソッド

        /// <summary>
        /// マークファイルの仕様バージョンが正しいかどうかチェックします。
        /// </summary>
        /// <param name="element">調査対象の要素</param>
        private void CheckSpecVersion(XElement element)
        {
            // ファイルに記載された仕様バージョンを取得
            string readingSpecVerText = ParsingElementResolver.FindAttribute(element, XMarkFileDef.MarkFile_FileVer)?.Value ?? string.Empty;

            // A missing attribute is passed on as an empty string rather than null, so Parse
            // always gets text, and any null result is reported as InconvertibleValue.
            var fileMarkingSpecVersion = SpecVersion.Parse(readingSpecVerText);
            // Three checks run in order: unparsable, newer than the current spec, not
            // XML-importable. ReadingSpecVersion is set only after all three pass, in the parsed
            // version's ToString form.
            if (fileMarkingSpecVersion == null)
                throw element.CreateException(XMarkDataParseError.InconvertibleValue); // 解釈不能仕様バージョン値エラー

            // ファイルの仕様バージョンが現在のシステム対応の仕様バージョンよりも新しいかどうか
            if (SpecVersion.Current.IsNewerVersion(fileMarkingSpecVersion))
                throw element.CreateException(XMarkDataParseError.NewerSpecVersion); // 仕様バージョン新規エラー

            // XMLファイルとしてインポート可能なファイルかどうか
            if (!SpecVersion.IsXmlSupportedVersion(fileMarkingSpecVersion))
                throw element.CreateException(XMarkDataParseError.UnimportableData); // インポート不能データエラー

            // マークファイル物理クラスの仕様バージョンを設定する
            Context.ReadingSpecVersion = fileMarkingSpecVersion.ToString();
        }

        #endregion

        #region マークファイル定義のヘッダ要素解釈

        /// <summary>
        /// ヘッダ要素を解釈し、機種名の取得を試み、
        /// 取得できたならマークファイルオブジェクトを作成し、
        /// 取得できなかったならエラーとします。
        /// </summary>
        /// <param name="element">ヘッダ要素</param>
        /// <returns>機種パラメータ</returns>
        private MachineParameters ParseFileHeader(XElement element)
        {
            // The header must contain a FileInfo element, and the file name and model name are
            // read from inside it.
            var headerLoader = new ParsingElementLoader(element);
            headerLoader.Load(XMarkFileDef.FileInfo); // ファイル情報要素をロード
            headerLoader.ValidateElements(); // ロードした要素やエラー要素の検査

            // ファイルヘッダのファイル情報解釈ここから・・・
            headerLoader = new ParsingElementLoader(headerLoader[XMarkFileDef.FileInfo]);
            // This second loader is scoped to the FileInfo element found by the first one.
            headerLoader.Load(XMarkFileDef.FileInfo_FileName); // ファイル名要素をロード
            headerLoader.Load(XMarkFileDef.FileInfo_TargetModel); // 機種名要素をロード
            headerLoader.ValidateElements(); // ロードした要素やエラー要素の検査

            // 機種名からマシンパラメータを取得し、マークファイルオブジェクトを作成する

            var targetModel = headerLoader[XMarkFileDef.FileInfo_TargetModel];
            // The machine parameter lookup uses the raw model-name text. A name with no
            // parameters, or one that IsSupportedModel rejects, fails on the TargetModel element.
            var machineParams = MachineParameterProvider.GetInstance().FindByModelName(targetModel.Value);
            if (machineParams == null || !IsSupportedModel(targetModel.Value))
                throw targetModel.CreateException(XMarkDataParseError.InconvertibleValue);

            // The limit checker is built only from the machine parameters, with an empty host
            // version and both force flags off.
            Context.FuncLimChecker = new FunctionLimitChecker()
            {
                MachineParams = machineParams,
                HostVersionText = string.Empty,
                IsForceVersionLimit = false,
                SysReserve = null,
                IsForceSysConfLimit = false,
            };
            // The outer context in Parse only starts after this method returns, so this nested
            // context supplies the parameters while the mark file is created and the file name is
            // parsed.
            using (new MachineParameterContext(machineParams)) // マシンパラメータコンテキストここから・・・
            {
                // マシンパラメータはマークファイルの１階層下にあるので、マークファイルの作成はここで行う必要があった。 
                Context.CreateMarkFile(machineParams);
                // The section targets the newly created Context.MarkFile, so the file name is set
                // on that object.
                using (var sct = this.BeginParse(Context.MarkFile)) // 解釈セクションここから・・・
                {
                    // ファイル情報要素の解釈（ファイル名のみ、初期セクタ外で解釈されるファイル情報のプロパティのためここで解釈する。）
                    XPropertyDef fileNameProp = XMarkFileDef.FileInfo_FileName;
                    sct.ParseAndSetValue(headerLoader, fileNameProp, false);
                } // 解釈セクションここまで・・・
            } // マシンパラメータコンテキストここまで・・・

            // Parse uses these same parameters for the context that wraps category parsing.
            return machineParams;

            // <--- ファイルヘッダのファイル情報解釈ここまで
        }

        /// <summary>
        /// 指定した機種名のモデルがサポートされているかどうか判定します。
        /// </summary>
        /// <param name="modelName">モデル名。大文字小文字を無視します。</param>
        /// <returns>サポートしているとき true</returns>
        private static bool IsSupportedModel(string modelName)
        {
            // 機種名ごとの FunctionLimitChecker の参照モデルは同一モデルとし、
            // LP-GS, LP-RCシリーズは別モデルとするため、除外リストを作っています。
            var models = MachineParameterProvider.GetInstance().GetSupportedMachines().Select(m => m.ModelNameForTools).Distinct().ToList();
            // Names from ModelNameForTools are deduplicated, and those starting with either series
            // constant are removed. A model in those series is therefore unsupported here even
            // when FindByModelName finds parameters for it.
            models.RemoveAll(n => n.StartsWith(Constants.Default.SeriesNameLpGs));
            // The final lookup ignores case, so a model name that differs only in letter case from
            // a listed one is still accepted.
            models.RemoveAll(n => n.StartsWith(Constants.Default.SeriesNameLpRc));

            // models に modelName が含まれている場合、サポートする機種名とした判定
            return 0 <= models.FindIndex(n => n.CompareOrdinalIgnoreCase(modelName));
        }

        #endregion
    }
}
