namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// レーザ出力測定記録出力用オプションクラス
    /// </summary>
    public class LaserPowerCheckLogExportOption
    {
        /// <summary>
        /// 完全備考出力を行うかどうかの取得と設定
        /// </summary>
        public bool IsFullRemarks { get; set; } = false;
    }
}
