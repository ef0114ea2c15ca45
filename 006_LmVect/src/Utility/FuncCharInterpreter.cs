/*
 * Finds every '%' in the text and tries the lot (SFT:), AM/PM (APM:) and digit-specified forms on
 * what follows it, OR-ing a flag for each referenced ID into Lot, LimDate or Counter. Only counter
 * and date kinds set flags in the digit-specified form, and date IDs of 0 are skipped.
 */
using LmCore.Utility;

namespace LmVect.Utility
{
    /// <summary>
    /// 機能文字列を解釈し、参照している機能設定（カウンタ・ロット・有効期限）をフラグにします。
    /// 機能文字は「%」で始まり、書式は FuncCharConverter が作るものと同じです。
    /// <list type="bullet">
    /// <item>カウンタ: %[桁]:C{ID}[+加算値][/基数-1]</item>
    /// <item>日付: %[桁]:{Y|y|M|D|H|h|m|s|w|J|i}{ID}、%APM:{ID}（ID 0 はマーキング日時、1以上は有効期限）</item>
    /// <item>シリアル: %[桁]:S{ID}</item>
    /// <item>ロット: %SFT:{ID}</item>
    /// </list>
    /// ID は36進1桁です。
    /// </summary>
    internal class FuncCharInterpreter
    {
        /// <summary>日付の種類を表すプレフィックス</summary>
        private const string DatePrefixes = "YyMDHhmswJi";

        /// <summary>
        /// 文字列を解釈して、参照している機能設定のフラグを返します。
        /// </summary>
        internal void Interpret(string text, out ReferencedFuncSettingFlags flags)
        {
            flags = default(ReferencedFuncSettingFlags);
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // Every '%' starts a fresh attempt, so a failed match just moves on to the next '%'.
            for (int i = text.IndexOf('%'); i >= 0; i = text.IndexOf('%', i + 1))
            {
                int id;
                var rest = text.Substring(i + 1);
                if (rest.StartsWith("SFT:"))
                {
                    if (TryGetId(rest, 4, out id)) flags.Lot |= ReferencedFuncSettingFlags.ToFlag(id);
                    continue;
                }
                if (rest.StartsWith("APM:"))
                {
                    // ID 0 is the marking date and time, not an expiry setting, so it sets no
                    // LimDate flag.
                    if (TryGetId(rest, 4, out id) && id > 0) flags.LimDate |= ReferencedFuncSettingFlags.ToLimFlag(id);
                    continue;
                }
                // The digit specification: digits with one optional space or '-' around them.
                int colon = rest.IndexOf(':');
                // A colon at index 0 means an empty digit spec, and a colon at the end leaves no
                // kind character.
                if (colon <= 0 || !IsDigitSpec(rest.Substring(0, colon)) || colon + 1 >= rest.Length)
                {
                    continue;
                }
                char kind = rest[colon + 1];
                // The ID sits right after the kind; for "%4:C2+1", colon is 1, kind is 'C' and
                // index 3 gives ID 2.
                if (!TryGetId(rest, colon + 2, out id))
                {
                    continue;
                }
                if (kind == 'C')
                {
                    flags.Counter |= ReferencedFuncSettingFlags.ToFlag(id);
                }
                else if (DatePrefixes.IndexOf(kind) >= 0 && id > 0)
                {
                    flags.LimDate |= ReferencedFuncSettingFlags.ToLimFlag(id);
                }
            }
        }

        private static bool IsDigitSpec(string spec)
        {
            // At most one character may be trimmed: "3-" and " 3" pass, while "3- " loses two and
            // fails, and "-3" keeps its '-' and fails the digit check.
            var digits = spec.Trim(' ').TrimEnd('-');
            if (digits.Length == 0 || spec.Length - digits.Length > 1)
            {
                return false;
            }
            foreach (var c in digits)
            {
                if (c < '0' || '9' < c) return false;
            }
            return true;
        }

        private static bool TryGetId(string s, int index, out int id)
        {
            id = 0;
            if (index >= s.Length)
            {
                return false;
            }
            char c = s[index];
            // One base-36 digit: '0'–'9' give 0–9, and 'A' gives 10 up to 'Z' giving 35; lowercase
            // is rejected.
            if ('0' <= c && c <= '9') id = c - '0';
            else if ('A' <= c && c <= 'Z') id = c - 'A' + 10;
            else return false;
            return true;
        }
    }
}
