using LmCore.CommandLine;
using Xunit;

namespace LmCore.Tests
{
    /// <summary>
    /// The value taken by "/p" is the password only, and "/p" as the last argument is accepted.
    /// </summary>
    public class CommandLineArgsInterpreterTests
    {
        [Fact]
        public void PasswordValueIsNotReadAsAnotherSwitch()
        {
            var option = Interpret("LaserMarkerNAVIsmart.exe", "/p", "-s:x");
            Assert.Equal("-s:x", option.Password);
            Assert.Null(option.SourceFilePath);

            var last = Interpret("LaserMarkerNAVIsmart.exe", "-o:out", "/p");
            Assert.Equal("out", last.OutputFilePath);
            Assert.Null(last.Password);
        }

        private static CommandLineOption Interpret(params string[] args)
        {
            return new CommandLineArgsInterpreter().Interpret(new CommandLineArgs(args));
        }
    }
}
