/*
 * Writes rows of delimited text to a TextWriter supplied by the caller. WriteFields turns each
 * field into text, quotes it when needed and joins the results with the delimiter on one line.
 * Disposing only drops the reference and does not close the underlying writer, which stays with
 * its owner.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Utility = LmCore.Utility;

namespace LmCore.Packaging
{
  internal sealed class DelimitedTextWriter : IDelimitedTextWriter, IDisposable
  {
    private readonly string _delimiter = string.Empty;
    private TextWriter _writer;
    private bool _isDisposed = false;

    public DelimitedTextWriter(TextWriter writer,
                               string delimiter)
    {
      _writer = writer;
      _delimiter = delimiter;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
      if (!_isDisposed)
      {
        try
        {
          _writer = null;
        }
        catch
        {
          // Do nothing.
        }
        finally
        {
          _isDisposed = true;
        }
      }
    }

    public void WriteFields(IEnumerable<object> fields)
    {
      // After Dispose the reference is null, so this check makes WriteFields fail.
      Utility.ThrowIf.Null(_writer, nameof(_writer));
      Utility.ThrowIf.Null(fields, nameof(fields));
      var values = new List<string>();
      foreach (var field in fields)
      {
        values.Add(Enclose(field, _delimiter));
      }
      _writer.WriteLine(string.Join(_delimiter, values));
    }

    public void WriteLine()
    {
      _writer.WriteLine();
    }

    private static string Enclose(object value,
                                  string delimiter)
    {
      var valueText = value?.ToString() ?? string.Empty;
      string[] delimiters = { delimiter, "\r", "\n" }; // \r\n も含める。
      // A value is wrapped in double quotes when it contains the delimiter, CR or LF. For example,
      // with a comma delimiter the text a,b is written as "a,b", while ab is written unchanged. A
      // null field becomes an empty string.
      if (delimiters.Any((string t) => 0 <= valueText.IndexOf(t)))
        valueText = $"\"{valueText}\"";
      return valueText;
    }
  }
}
