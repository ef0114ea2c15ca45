using System;

namespace LmCore.CommandLine
{
    /// <summary>
    /// The exception that is thrown to indicate the error on the command-line option.
    /// </summary>
    public class CommandLineException : Exception
    {
        /// <summary>
        /// The new instance of <see cref="CommandLineException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public CommandLineException(string message) : base(message)
        {
        }
    }
}
