using System.Text.RegularExpressions;

namespace LmCore.Utility
{
  /// <summary>
  /// LMPD名関連支援クラス
  /// </summary>
  public static class LmpdName
  {
    /// <summary>
    /// LMPD名よりシリーズ名を取得します。
    /// </summary>
    /// <param name="name">LMPD名</param>
    /// <returns>シリーズ名</returns>
    public static string ToSeriesName(string name)
    {
      // The series name is the first five characters; for example, "ABCDEFG(123)" gives "ABCDE".
      // Null or shorter names give empty.
      if (string.IsNullOrEmpty(name) || 5 > name.Length)
        return string.Empty;

      return name.Substring(0, 5);
    }
    /// <summary>
    /// LMPD名より機種名を取得します。
    /// </summary>
    /// <param name="name">LMPD名</param>
    /// <returns>機種名</returns>
    public static string ToModelName(string name)
    {
      // The model name is everything before the first '('. A name without one gives empty.
      if (!Regex.IsMatch(name, @"\("))
        return string.Empty;

      return name.Substring(0, name.IndexOf("("));
    }
    /// <summary>
    /// LMPD名より製造番号を取得します。
    /// </summary>
    /// <param name="name">LMPD名</param>
    /// <returns>製造番号</returns>
    public static string ToSerialNumber(string name)
    {
      // The greedy match spans the first '(' to the last ')'. For example, "AB(12)" gives "12".
      var match = Regex.Match(name, @"\(.+\)");
      if (!match.Success)
        return string.Empty;

      return match.Value.Trim('(', ')');
    }
  }
}
