/*
 * Writes one delimited row per step of a step-and-repeat setting under a five-column header, with
 * X, Y, Z and angle divided by 1000 and power divided by 10.
 */
using LmCore.MarkingData;
using System.IO;

namespace LmCore.Utility
{
    /// <summary>
    /// ステップ&リピートの送り量設定ファイルを出力する
    /// </summary>
    public class StepDefinitionFileWriter : CsvWriter
    {
        #region コンストラクタ
        public StepDefinitionFileWriter(TextWriter writer)
            : base(writer)
        {
            HeaderLine = "X movement"
                        + ", Y movement"
                        + ", Z movement"
                        + ", Rotation Angle"
                        + ", Laser Power Correction";                        
        }
        #endregion

        internal void WriteSettings(StepRepeatSetting repeat)
        {
            WriteHeader();

            //ステップリピートの送り量設定
            foreach (var step in repeat.StepSettings)
            {
                // Unlike the fine-adjustment file, every column is filled for every row; for
                // example, Angle 90000 prints 90 and Power -5 prints -0.5.
                WriteLine(
                    ((decimal)step.X / 1000).ToString(),   //X movement
                    ((decimal)step.Y / 1000).ToString(),   //Y movement
                    ((decimal)step.Z / 1000).ToString(),   //Z movemenet
                    ((decimal)step.Angle / 1000).ToString(), //Rotation Angle
                    ((decimal)step.Power / 10).ToString() //Laser power Correction
                    );
            }
        }
    }
}
