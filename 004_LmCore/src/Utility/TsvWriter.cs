/*
 * Uses a tab delimiter, which replaces the base constructor's culture-based choice.
 */
using System.IO;

namespace LmCore.Utility
{
    /// <summary>
    /// TSVファイルを出力する
    /// </summary>
    public class TsvWriter : CsvWriter
    {
        protected TsvWriter(TextWriter writer)
            : base(writer)
        {
            Delimiter = "\t";
        }
    }
}
