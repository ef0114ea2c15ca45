/*
 * Runs the program in console mode between infrastructure setup and teardown, turns any exception
 * into exit code 1 (otherwise 0), then ends the process, so Run never returns.
 */
using System;
using System.Windows;
using LmCore.CommandLine;
using LmCore.Utility;

namespace ZenlaLix.WPF
{
    public class ConsoleApp
    {
        public void Run(ICommandLineProvider provider, CommandLineOption option)
        {
            AppInfrastructure.Initialize(option.Password);
            var exitCode = 0;
            try
            {
                provider.RunConsoleMode(option);
            }
            catch
            {
                exitCode = 1;
            }

            AppInfrastructure.Abandon();
            AppLaunchingState.Abandon();

            Environment.Exit(exitCode);
        }
    }
}
