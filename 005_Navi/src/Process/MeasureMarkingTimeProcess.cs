/*
 * Prepares a marking file for marking-time measurement in two steps: first the save-time data
 * checks, then TrueType object replacement with confirmation. A null file or a false from either
 * step means the measurement must not start. Both steps are delegated to new SaveProcess and
 * TrueTypeSaveProcess instances that share this process's messenger proxy.
 */
using LmCore.MarkingData;
using Navi.Utilities;

namespace Navi.Process
{
    /// <summary>
    /// マーキング時間測定を実行するためのプロセスです。
    /// </summary>
    internal class MeasureMarkingTimeProcess : ProcessBase
    {
        /// <summary>
        /// <see cref="MeasureMarkingTimeProcess"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="msgrProxy">メッセンジャー プロキシー。設定不可なら nullを設定してください。</param>
        internal MeasureMarkingTimeProcess(MessengerProxy msgrProxy) : base(msgrProxy)
        {
        }

        /// <summary>
        /// 測定中断の条件検査、truetype オブジェクトの入れ替えを行います。
        /// </summary>
        /// <param name="markingFile">マーキングファイル。</param>
        /// <returns>測定を開始できる場合は true。それ以外の場合は false。</returns>
        internal bool PreStartMeasure(MarkingFile markingFile)
        {
            if (null == markingFile)
            {
                return false;
            }

            // ファイルの条件検査
            SaveProcess saveProcess = new SaveProcess(_msgrProxy);
            // The replacement below runs only after these checks pass, so invalid data is rejected
            // before the replacement's confirmation step.
            if (!saveProcess.ValidateDataCondition(markingFile))
            {
                return false;
            }

            // 印字データオブジェクトのTrueTypeオブジェクトへの置き換え
            TrueTypeSaveProcess ttSaveProcess = new TrueTypeSaveProcess(_msgrProxy);
            if (!ttSaveProcess.ReplaceTrueTypeObjectsWithConfirm(markingFile))
            {
                return false;
            }

            return true;
        }
    }
}
