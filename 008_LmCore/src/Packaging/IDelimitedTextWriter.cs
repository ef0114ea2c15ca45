/*
 * Contract for writing delimited text: fields written in groups, lines ended separately.
 */
using System.Collections.Generic;
namespace LmCore.Packaging {

    /// <summary>
    /// 区切り文字を挿入するIOを提供します。
    /// </summary>
    interface IDelimitedTextWriter {
        void WriteFields(IEnumerable<object> fields);

        void WriteLine();
    }
}
