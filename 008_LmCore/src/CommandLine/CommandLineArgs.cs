using System;
using System.Collections;
using System.Collections.Generic;

namespace LmCore.CommandLine
{
    /// <summary>
    /// コマンドライン引数を操作するためのユーティリティです。
    /// </summary>
    public class CommandLineArgs : IEnumerator
    {
        private readonly string[] _source;

        /// <summary>
        /// The position starts at -1 so that the first MoveNext lands on index 0.
        /// </summary>
        private int _position = -1;

        /// <summary>
        /// The new instance of <see cref="CommandLineArgs"/> class.
        /// </summary>
        /// <param name="source">The command line arguments.</param>
        public CommandLineArgs(string[] source)
        {
            _source = source;
        }

        object IEnumerator.Current => Current;

        /// <summary>
        /// The current command line argument.
        /// </summary>
        public string Current
        {
            get
            {
                try
                {
                    // Null entries read as an empty string. Reading before the first MoveNext or
                    // past the end throws InvalidOperationException wrapping the index error.
                    return _source[_position] ?? string.Empty;
                }
                catch (IndexOutOfRangeException e)
                {
                    var message = string.Format("source position '{0}' is out of range.", _position);
                    throw new InvalidOperationException(message, e);
                }
            }
        }

        /// <summary>
        /// Step to next argument.
        /// </summary>
        /// <returns>True if successful, otherwise false means it reached the end of the collection.</returns>
        public bool MoveNext()
        {
            _position++;
            // The position keeps advancing past the end, so Current throws after MoveNext has
            // returned false.
            return (_position < _source.Length);
        }

        /// <summary>
        /// Reset the position.
        /// </summary>
        public void Reset()
        {
            _position = -1;
        }
    }
}
