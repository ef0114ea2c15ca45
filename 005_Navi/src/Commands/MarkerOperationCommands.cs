/*
 * Serves as the single registry for marker operation commands. GetCommand builds parameterless
 * commands lazily and caches one per type. CreateCommand builds delegate-based commands fresh on
 * each call. Abandon empties the cache and abandons each command that was cached, so later
 * requests get new instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using LmCore.MarkingData;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using static LmCore.CommonFeatures;

using Navi.Utilities;
using Navi.Process;
using Navi.Messaging;
using LmCore.Exceptions;

namespace Navi.Commands
{
	/// <summary>
	/// マーカオペレーションコマンド群
	/// </summary>
	public class MarkerOperationCommands
	{
		#region メンバフィールド

		/// <summary>
		/// インタスタンス
		/// </summary>
		private static MarkerOperationCommands instance = null;

		/// <summary>
		/// コマンドリスト
		/// </summary>
		private readonly Dictionary<Type, ICommand> commands = new Dictionary<Type, ICommand>();

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ（非公開）
		/// </summary>
		private MarkerOperationCommands() { }

		/// <summary>
		/// インスタンス取得
		/// </summary>
		public static MarkerOperationCommands GetInstance()
		{
			return (instance ?? (instance = new MarkerOperationCommands()));
		}

		#endregion

		#region メンバメソッド

		/// <summary>
		/// マーカオペレーションコマンド破棄
		/// </summary>
		public void Abandon()
		{
			try
			{
				// The values are copied to an array first, because the dictionary is cleared
				// before they are abandoned.
				var values = commands?.Values?.ToArray();

				this.commands?.Clear();

				if (null != values)
				{
					foreach (var value in values)
					{
						// Only entries deriving from MarkerOperationCommandBase are abandoned. Any
						// other ICommand values are simply dropped.
						if (value is MarkerOperationCommandBase commandBase)
						{
							// An exception here is swallowed by the catch below, and the commands
							// after it are not abandoned.
							commandBase.Abandon();
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// マーカオペレーションコマンド取得
		/// </summary>
		/// <typeparam name="TCommand">指定コマンド型</typeparam>
		/// <returns>指定コマンド</returns>
		public TCommand GetCommand<TCommand>()
			where TCommand : MarkerOperationCommandBase
		{
			var commandType = typeof(TCommand);

			// 型が指定されていないコマンドは生成不可
			if (typeof(DelegatableMarkerOperationCommand).IsAssignableFrom(commandType))
			{
				// Delegatable commands need execute and can-execute delegates, so they are never
				// cached here and the caller gets null. CreateCommand builds them instead.
				return default(TCommand);
			}

			return (TCommand)commands.GetOrAdd(commandType, (s) =>
			{
				// Passing true lets Activator use non-public parameterless constructors, such as
				// the internal one on ApplyEnergyFactorValueCommand.
				return (ICommand)Activator.CreateInstance(commandType, true);
			});
		}

		/// <summary>
		/// マーカオペレーションコマンド生成
		/// </summary>
		/// <param name="execute">実行処理</param>
		/// <param name="canExecute">可実行処理</param>
		/// <typeparam name="TCommand">生成対象のコマンド形式</typeparam>
		/// <returns>指定のコマンド</returns>
		public TCommand CreateCommand<TCommand>(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
			where TCommand : DelegatableMarkerOperationCommand
		{
			var commandType = typeof(TCommand);
			// Returns a new, uncached instance on each call. This Activator overload binds only a
			// public constructor that takes the two delegates.
			return (TCommand)Activator.CreateInstance(commandType, execute, canExecute);
		}

		#endregion
	}
}
