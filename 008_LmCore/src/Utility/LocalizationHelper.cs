/*
 * Supports switching languages. It reads and saves the current culture through an optional
 * ISettingsService and lists six supported languages. It maps a culture to a supported neutral
 * one, with English as fallback, and builds the restart confirmation texts from resources in the
 * chosen culture. Cultures are compared by IETF language tag, ignoring case. The supported list is
 * rebuilt on each use by looking up each tag among all cultures that .NET knows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.Utility {
    /// <summary>
    /// 言語切替ヘルパー
    /// WEB版用に一部修正
    /// </summary>
    public class LocalizationHelper {
        /// <summary>
        /// Created on the first GetInstance call; the class holds no other per-instance state.
        /// </summary>
        private static LocalizationHelper instance = null;
        /// <summary>
        /// The neutral English culture, used as the fallback and for the fixed second half of the
        /// confirmation message.
        /// </summary>
        private static readonly CultureInfo _enu = new CultureInfo("en");

        /// <summary>
        /// 英語カルチャ情報を取得します
        /// </summary>
        public static CultureInfo ENU
        {
            get { return _enu; }
        }

        private LocalizationHelper() {
        }

        public static LocalizationHelper GetInstance() {
            return instance ?? ( instance = new LocalizationHelper() );
        }

        /// <summary>
        ///  現在のカルチャ情報を返却します
        ///  サポート対象言語以外が設定されている場合、Null返します
        /// </summary>
        /// <returns></returns>
        public CultureInfo GetCurrentCultureInfo() {
            var sl = ServiceLocator.Instance;
            
            // WebPage版など設定サービスが登録されていない場合はnullを返す
            if (!sl.IsRegistered<LmData.Properties.ISettingsService>() ) {
                // Without a settings service, callers get null and must handle a missing culture.
                return null;
            }
            
            return sl.GetService<ISettingsService>().CurrentCultureInfo;
        }

        /// <summary>
        /// 現在のカルチャ情報を保存します
        /// </summary>
        /// <param name="info"></param>
        public void SetCurrentCultureInfo(CultureInfo info) {
            var sl = ServiceLocator.Instance;
            // Without a settings service the culture is neither stored nor saved; with one, Save
            // persists it at once.
            if (sl.IsRegistered<LmData.Properties.ISettingsService>()) {
                var ss = sl.GetService<ISettingsService>();
                ss.CurrentCultureInfo = info;
                ss.Save();
            }
        }

        /// <summary>
        /// サポート対象言語情報を取得します
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Tuple<CultureInfo, string>> GetSupportedLanguage() {
            // Keys are IETF tags and values are menu names; after sorting by key the order is de,
            // en, ja, ko, zh-Hans, zh-Hant.
            var Languages = new Dictionary<string, string>() {
                { "ja", Constants.Default.LanguageMenuNameJPN},
                { "en", Constants.Default.LanguageMenuNameENU},
                { "de", Constants.Default.LanguageMenuNameDEU},
                { "ko", Constants.Default.LanguageMenuNameKOR},
                { "zh-Hans", Constants.Default.LanguageMenuNameCHS},
                { "zh-Hant", Constants.Default.LanguageMenuNameCHT},
            };
            
            // キー（言語のIetfLanguageTag）でソートした結果
            var res = Languages.OrderBy(i => i.Key)
                               .Select(i => GenerateItem(i.Key, i.Value))
                               .Where(i => i != null);
            // The query is lazy, so each enumeration, including every IsSupportedCulture call,
            // scans all cultures again; tags that match no culture are dropped by the Where.
            return res;
        }

        /// <summary>
        /// 言語切替確認用のメッセージを生成します
        /// </summary>
        /// <param name="newCulture"></param>
        /// <returns></returns>
        public string BuildConfirmationMessage(CultureInfo newCulture) {
            // 新カルチャでの言語切替確認用のメッセージ、及び固定の英語メッセージを取得します
            var newCultureMessage = LmData.Properties.Resources.ResourceManager.GetString("RES_AskToRestartAppToApplyChanges", newCulture);
            // The same resource in English; the case-insensitive comparison below shows identical
            // texts, such as when the new culture is English, only once.
            var defaultMessage = LmData.Properties.Resources.ResourceManager.GetString("RES_AskToRestartAppToApplyChanges", ENU);

            // 文字列を組み立て、返却します
            // NOTE: 新カルチャでのメッセージと英語メッセージが同じ場合、2重で表示しません。
            var buf = new StringBuilder();
            buf = buf.Append(newCultureMessage);
            if (!StringHelper.CompareOrdinalIgnoreCase(newCultureMessage, defaultMessage)) {
                // Otherwise two line breaks separate the localized text from the English one.
                buf = buf.AppendLine()
                         .AppendLine()
                         .Append(defaultMessage);
            }

            return buf.ToString();
        }

        /// <summary>
        /// 言語切替確認用のキャプションを生成します
        /// </summary>
        /// <param name="newCulture"></param>
        /// <returns></returns>
        public string BuildConfirmationCaption(CultureInfo newCulture) {
            // The culture argument picks the resource set; ResourceManager falls back through
            // parent cultures to the neutral resources.
            return LmData.Properties.Resources.ResourceManager.GetString("RES_Confirmation", newCulture);
        }

        /// <summary>
        /// 確認ダイアログの肯定ボタンのテキスト情報を生成します
        /// </summary>
        /// <param name="newCulture"></param>
        /// <remarks>Question.xaml用</remarks>
        /// <returns></returns>
        public string BuildAcceptActionText(CultureInfo newCulture) {
            return LmData.Properties.Resources.ResourceManager.GetString("RES_YesButtonContent", newCulture);
        }

        /// <summary>
        /// 確認ダイアログの否定ボタンのテキスト情報を生成します
        /// </summary>
        /// <param name="newCulture"></param>
        /// <remarks>Question.xaml用</remarks>
        /// <returns></returns>
        public string BuildRejectActionText(CultureInfo newCulture) {
            return LmData.Properties.Resources.ResourceManager.GetString("RES_NoButtonContent", newCulture);
        }

        /// <summary>
        /// カルチャ情報が同等かを判定します
        /// NOTE: 大小区別しない比較
        /// </summary>
        /// <param name="culture1"></param>
        /// <param name="culture2"></param>
        /// <returns></returns>
        public bool IsSameCulture(CultureInfo culture1, CultureInfo culture2) {
            // カルチャ情報が同じか判定します
            var tag1 = GetLanguageTag(culture1);
            // Null cultures become empty tags, so two nulls compare as equal.
            var tag2 = GetLanguageTag(culture2);
            return IsSameCulture(tag1, tag2);
        }

        /// <summary>
        /// カルチャ情報から、新しいカルチャ情報を返却します
        /// ゲッターなんですが引数によってサポートしていない場合やInvariant系などは
        /// デフォ値を入れて返したいため
        /// </summary>
        /// <param name="culture"></param>
        public CultureInfo GetSupportedNeutralCulture(CultureInfo culture) {
            // Invariant（空白）系の情報の場合は、現在のカルチャ情報で初期化
            var seedCulture = culture;
            // Only a null or invariant culture is replaced, by the neutral form of the current
            // culture. For example, with current culture de-DE, null gives de. A specific culture
            // is not reduced: ja-JP has tag ja-JP, which matches no entry, so English is returned.
            if (IsInvariantCulture(seedCulture)) {
                seedCulture = FindNeutralCulture(CultureInfo.CurrentCulture);
            }

            // サポートしている言語の場合は返却
            if (IsSupportedCulture(seedCulture)) {
                return seedCulture;
            }

            // 上記の項目に合致しない場合は英語を返却
            return ENU;
        }

        /// <summary>
        /// カルチャ情報からニュートラルなカルチャ情報を検索します
        /// </summary>
        /// <param name="culture"></param>
        /// <remarks>初期化時専用</remarks>
        /// <returns></returns>
        private CultureInfo FindNeutralCulture(CultureInfo culture) {
            // Walks up the Parent chain until a neutral culture is found, for example en-US to en.
            // Reaching the invariant root, or a null parent, leaves null.
            CultureInfo neutralCulture = null;
            if (culture != null) {
                var target = culture;

                while (true) {

                    // 末端なので取得できない場合はnull返却
                    if (IsInvariantCulture(target)) {
                        break;
                    }

                    // また、ニュートラルな言語かつ、Invariantでない文字列ならば終了
                    if (target.IsNeutralCulture ) {
                        neutralCulture = target;
                        break;
                    }

                    // 親が取得できない場合も終了
                    if (target.Parent == null) {
                        break;
                    }

                    // 再生成は重いが、カルチャを再構築しないと
                    // ご先祖が取得できないらしい
                    target = new CultureInfo(target.Parent.Name);
                }
            }

            return neutralCulture;
        }

        /// <summary>
        /// Invariantかどうかを判定する
        /// </summary>
        /// <param name="culture"></param>
        /// <returns></returns>
        private bool IsInvariantCulture(CultureInfo culture) {
            // True for null, for the invariant culture, or for any culture whose two-letter ISO
            // name is "iv", which is what the invariant culture reports.
            return culture == null
                || CultureInfo.InvariantCulture.Equals(culture)
                || StringHelper.CompareOrdinalIgnoreCase("iv", culture.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// 言語が、サポート対象言語であるか判定する
        /// わざわざメソッドにしているのは、利用箇所での記述がいちいち冗長になってくるから
        /// 本来は、サポート対象言語情報のベースは一箇所だけに集中させてほしいのだが、、、
        /// (サポート中の言語情報が複数箇所に分散しているので・・・うーん・・・)
        /// </summary>
        /// <param name="culture"></param>
        /// <returns></returns>
        private bool IsSupportedCulture(CultureInfo culture) {
            var isExpected = false;
            if (culture != null) {
                var support = GetSupportedLanguage();
                // Matches by tag, so zh-Hans is supported but zh-CN is not.
                isExpected = support.Any(lang => IsSameCulture(lang.Item1, culture));
            }
            return isExpected;
        }

        private Tuple<CultureInfo, string> GenerateItem(string tag, string displayName) {
            // 言語取得
            var culture = GetCulture(tag);
            if (culture == null) {
                // A tag no culture matches yields null, which GetSupportedLanguage filters out.
                return null;
            }

            return Tuple.Create(
                culture,                                            // 元に対応する言語
                displayName ?? culture.NativeName); // 表示言語情報(デフォルトは言語名)
        }

        private CultureInfo GetCulture(string tag) {
            // IetfLanguageTagが同じ言語を取得して返す
            var cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
            // Each call scans every culture from CultureInfo.GetCultures for the first
            // case-insensitive tag match.
            return cultures.FirstOrDefault(c => IsSameCulture(GetLanguageTag(c), tag));
        }

        private bool IsSameCulture(string tag1, string tag2) {
            return StringHelper.CompareOrdinalIgnoreCase(tag1, tag2);
        }

        private string GetLanguageTag(CultureInfo info) {
            // Null maps to an empty tag instead of throwing.
            if (info == null) {
                return string.Empty;
            }

            return info.IetfLanguageTag;            
        }
    }
}
