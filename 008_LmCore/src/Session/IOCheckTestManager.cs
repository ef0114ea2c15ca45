/*
 * Starts and stops an I/O check on the device through INaviCommands and reports whether the device
 * acknowledged.
 */
using VeltaLor;

namespace LmCore.Session
{
    internal class IOCheckTestManager
    {
        private readonly INaviCommands _commands;

        internal IOCheckTestManager(INaviCommands commands)
        {
            _commands = commands;
        }

        internal bool StartIOCheck()
        {
            // Stays false unless the lambda has run by the time Execute returns and CheckStart
            // answered Acknowledge; any other response reads as failure.
            bool result = false;

            CommandExecuter.Execute(() =>
            {
                var response = _commands.CheckStart();
                result = (response == Response.Acknowledge);
            });

            return result;
        }

        internal bool StopIOCheck()
        {
            bool result = false;

            CommandExecuter.Execute(() =>
            {
                var response = _commands.CheckStop();
                result = (response == Response.Acknowledge);
            });

            return result;
        }
    }
}
