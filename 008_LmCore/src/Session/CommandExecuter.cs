/*
 * Runs a device-command delegate, skipping a null one, and turns a NotImplementedException into a
 * LaserMarkerException with code E2048, while every other exception is rethrown unchanged.
 */
using System;

namespace LmCore.Session
{
    /// <summary>
    /// レーザーマーカーにコマンドを送信するクラスです。
    /// </summary>
    internal static class CommandExecuter
    {
        #region Internal Method

        internal static void Execute(Action method)
        {
            try
            {
                if (method != null) method();
            }
            catch (NotImplementedException)
            {
                throw new Exceptions.LaserMarkerException("E2048", Exceptions.LaserMarkerException.ErrorType.Error, true);
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
}
