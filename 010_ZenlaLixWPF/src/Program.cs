/*
 * Process entry point. It checks launch state and exits with code 2 if the app is not marked
 * launched. It then parses the command line and lets the command-line provider choose console or
 * GUI mode, recording the mode in AppLaunchingState before running either one.
 */
using System;
using LmCore.CommandLine;
using LmCore.Utility;

namespace ZenlaLix.WPF
{
    internal class Program
    {
        /// <summary>
        /// WPF needs the main thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            AppLaunchingState.Initialize();

            if (!AppLaunchingState.IsLaunched)
            {
                AppLaunchingState.Abandon();
                Environment.Exit(2);
                return;
            }

            // GetCommandLineArgs includes the executable path as its first element, and it is
            // passed along with the rest.
            CommandLineOption option = InterpretArgs(Environment.GetCommandLineArgs());
            CommandLineProviderFactory factory = new CommandLineProviderFactory();
            ICommandLineProvider provider = factory.Create();

            if (provider.IsNeedConsoleMode(option))
            {
                AppLaunchingState.LaunchedType = AppLaunchedType.Console;

                ConsoleApp console = new ConsoleApp();
                console.Run(provider, option);
            }
            else
            {
                AppLaunchingState.LaunchedType = AppLaunchedType.Gui;

                App app = new App();
                // The parsed password reaches the infrastructure through App.Initialize, before
                // the message loop starts in Run.
                app.Initialize(option.Password);
                app.Run();
            }
        }

        /// <summary>
        /// Any exception from parsing is discarded, and a default CommandLineOption is returned
        /// instead, so callers never get null.
        /// </summary>
        private static CommandLineOption InterpretArgs(string[] args)
        {
            CommandLineOption option = null;

            if (args != null)
            {
                try
                {
                    CommandLineArgsInterpreter interpreter = new CommandLineArgsInterpreter();
                    option = interpreter.Interpret(new CommandLineArgs(args));
                }
                catch
                {
                }
            }

            return option ?? new CommandLineOption();
        }
    }
}
