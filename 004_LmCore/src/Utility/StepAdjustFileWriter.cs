/*
 * Writes the fine adjustments of a step-and-repeat setting as delimited rows under a fixed header.
 * For each adjustment, CheckEnabledData sets four fields that say which row and column cells are
 * filled, and WriteSettings reads them while building that row, so the order of calls inside the
 * loop matters. Numeric values are divided down before output and are filled in only for
 * adjustments of kind Adjust.
 */
using LmCore.MarkingData;
using System;
using System.IO;

namespace LmCore.Utility
{
    /// <summary>
    /// ステップ&リピート個別調整設定情報ファイルを出力する
    /// </summary>
    public class StepAdjustFileWriter : CsvWriter
    {
        /// <summary>
        /// Per-row state, set by CheckEnabledData for the current adjustment and read while its row
        /// is written.
        /// </summary>
        private bool startRowEnabled;
        private bool startColEnabled;
        private bool endRowEnabled;
        private bool endColEnabled;

        #region コンストラクタ
        public StepAdjustFileWriter(TextWriter writer)
            : base(writer)
        {
            HeaderLine = "Scope"
                        + ", Start row"
                        + ", Start column"
                        + ", End row"
                        + ", End column"
                        + ", Fine adjustment type"
                        + ", X movement"
                        + ", Y movement"
                        + ", Z movement"
                        + ", Rotation angle"
                        + ", Laser power correction";
        }
        #endregion

        internal void WriteSettings(StepRepeatSetting repeat)
        {
            // The header is written on every call, so calling WriteSettings twice on one writer
            // repeats it.
            WriteHeader();

            //ステップ&リピート個別調整設定の情報
            foreach (var adjust in repeat.FineAdjustment)
            {
                // Only ADJ rows carry movement, angle and power values; OFF rows leave those five
                // cells empty.
                bool flg = (adjust.AdjustKind == StepAdjustKind.Adjust) ? true : false;

                // Must run before WriteLine, because the conditional expressions below read the
                // fields it sets.
                CheckEnabledData(adjust.TargetKind);

                // X, Y, Z and angle are divided by 1000 and power by 10 as decimals, so X 1500
                // prints 1.5 and power 25 prints 2.5, using the current culture's decimal
                // separator.
                WriteLine(
                    GetTargetKindString(adjust.TargetKind),                        //Scope
                    startRowEnabled ? adjust.StartRow.ToString() : string.Empty,   //Start row
                    startColEnabled ? adjust.StartCol.ToString() : string.Empty,   //Start column
                    endRowEnabled ? adjust.EndRow.ToString() : string.Empty,       //End row
                    endColEnabled ? adjust.EndCol.ToString() : string.Empty,       //End column
                    GetAdjustKindString(adjust.AdjustKind),                        //Fine adjustment type
                    flg ? ((decimal)adjust.X / 1000).ToString() : string.Empty,    //X movement
                    flg ? ((decimal)adjust.Y / 1000).ToString() : string.Empty,    //Y movement
                    flg ? ((decimal)adjust.Z / 1000).ToString() : string.Empty,    //Z movement
                    flg ? ((decimal)adjust.Angle / 1000).ToString() : string.Empty,    //Rotation angle
                    flg ? ((decimal)adjust.Power / 10).ToString() : string.Empty   //Laser power correction
                    );
            }
        }

        /// <summary>
        /// 出力対象データの種別を返す
        /// </summary>
        /// <param name="kind"></param>
        /// <returns></returns>
        private static String GetTargetKindString(StepAdjustTargetKind kind)
        {
            // Maps the target kind to the text written in the Scope column; an unlisted kind gives
            // an empty cell.
            switch (kind)
            {
                case StepAdjustTargetKind.Single:

                    return "SINGLE";
                case StepAdjustTargetKind.Rows:

                    return "ROW";
                case StepAdjustTargetKind.Cols:

                    return "COL";
                case StepAdjustTargetKind.Rect:

                    return "RECT";
                default:

                    return string.Empty;
            }
        }

        /// <summary>
        /// ステップリピート設定情報のStep Correctionを返す
        /// </summary>
        /// <param name="kind"></param>
        /// <returns></returns>
        private static String GetAdjustKindString(StepAdjustKind kind)
        {
            // An unlisted kind returns null, which the TextWriter writes as an empty cell.
            switch (kind)
            {
                case StepAdjustKind.Adjust:

                    return "ADJ";
                case StepAdjustKind.MarkOff:

                    return "OFF";
                default:

                    return null;
            }
        }

        /// <summary>
        /// 引数で受け取ったKind情報に応じて出力する行・列の有無を設定する
        /// </summary>
        /// <param name="kind"></param>
        private void CheckEnabledData(StepAdjustTargetKind kind)
        {
            // Single fills start row and column, Rows fills start and end row, Cols fills start
            // and end column, and Rect fills all four.
            switch (kind)
            {
                case StepAdjustTargetKind.Single:
                    startColEnabled = true;
                    startRowEnabled = true;
                    endColEnabled = false;
                    endRowEnabled = false;
                    break;
                case StepAdjustTargetKind.Rows:
                    startColEnabled = false;
                    startRowEnabled = true;
                    endColEnabled = false;
                    endRowEnabled = true;
                    break;
                case StepAdjustTargetKind.Cols:
                    startColEnabled = true;
                    startRowEnabled = false;
                    endColEnabled = true;
                    endRowEnabled = false;
                    break;
                case StepAdjustTargetKind.Rect:
                    startColEnabled = true;
                    startRowEnabled = true;
                    endColEnabled = true;
                    endRowEnabled = true;
                    break;
            }
        }
    }
}
