using LmCore.Utility;

namespace LmCore.Conversion
{
    /// <summary>
    /// SourceFilePath is read as INI values, TargetMachineParameters is required for both reads,
    /// and WorkingDir must name an existing directory.
    /// </summary>
    public class FileConversionRequestData
    {
        public FileConversionRequestData()
        {
        }

        /// <summary>
        /// 変換対象のファイル。
        /// </summary>
        public string SourceFilePath { get; set; }

        /// <summary>
        /// 変換元の機種名。
        /// </summary>
        public string SourceModelName { get; set; }

        /// <summary>
        /// 変換先のマシン パラメータ。
        /// </summary>
        public MarkingData.MachineParameters TargetMachineParameters { get; set; }

        /// <summary>
        /// 変換先の機種名。
        /// </summary>
        public string TargetModelName { get; set; }

        /// <summary>
        /// 外部センサー使用状態。<br/>
        /// ZV互換機で外部センサーを使用していたかどうか判定するために利用する。
        /// </summary>
        public bool UseExternalSensor { get; set; }

        /// <summary>
        /// 変換で利用するディレクトリのパス。
        /// </summary>
        public string WorkingDir { get; set; }
    }
}
