/*
 * Represents one power-correction entry as a bindable row. Every property notifies through
 * ObservableObject's SetPropertyValue and has an internal setter, so only the builder fills it.
 * The string properties take localized column headers from PowCorr resource keys, and the two
 * temperature columns share their keys with the power-measure record. IsProcessingPointAdgusterLog
 * is a bool with no header attribute, set from the sign check in the builder.
 */
using LmCore.Utility;
using Properties = LmData.Properties;

namespace LmCore.LoggingData
{
    public class RefinedLaserPowerCorrectionLogRecord : ObservableObject
    {
        /// <summary>
        /// Backs IsProcessingPointAdgusterLog and is false until the builder assigns it.
        /// </summary>
        bool _isProcessing = default;
        /// <summary>
        /// The string fields start empty rather than null, so an unfilled row binds to empty text.
        /// </summary>
        string _startedDate = string.Empty;
        string _correctionFactor = string.Empty;
        string _outputWithoutCorrection = string.Empty;
        string _outputWithCorrection = string.Empty;
        string _totalRadiationTime = string.Empty;
        string _laserInnerTemperature = string.Empty;
        string _laserUnitTemperature = string.Empty;

        /// <summary>
        /// The internal constructor means rows come only from
        /// RefinedLaserPowerCorrectionLogBuilder.
        /// </summary>
        internal RefinedLaserPowerCorrectionLogRecord()
        {
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_PowCorrStartedDate))]
        public string StartedDate
        {
            get => _startedDate;
            internal set => this.SetPropertyValue(value, ref _startedDate);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_PowCorrCorrectionFactor))]
        public string CorrectionFactor
        {
            get => _correctionFactor;
            internal set => this.SetPropertyValue(value, ref _correctionFactor);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_PowCorrOutputWithoutCorrection))]
        public string OutputWithoutCorrection
        {
            get => _outputWithoutCorrection;
            internal set => this.SetPropertyValue(value, ref _outputWithoutCorrection);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_PowCorrOutputWithCorrection))]
        public string OutputWithCorrection
        {
            get => _outputWithCorrection;
            internal set => this.SetPropertyValue(value, ref _outputWithCorrection);
        }

        /// <summary>
        /// Records which formatting mode the builder applied to both output columns, in case code
        /// reading the row needs to tell the two kinds of entry apart.
        /// </summary>
        public bool IsProcessingPointAdgusterLog
        {
            get => _isProcessing;
            internal set => this.SetPropertyValue(value, ref _isProcessing);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_PowCorrTotalRadiationTime))]
        public string TotalRadiationTime
        {
            get => _totalRadiationTime;
            internal set => this.SetPropertyValue(value, ref _totalRadiationTime);
        }

        /// <summary>
        /// The resource keys for the temperature headers are shared with
        /// RefinedLaserPowerMeasureLogRecord, so both views show the same header text.
        /// </summary>
        [LocalizedDisplayName(nameof(Properties.Resources.RES_LaserInnerTemperature))]
        public string LaserInnerTemperature
        {
            get => _laserInnerTemperature;
            internal set => this.SetPropertyValue(value, ref _laserInnerTemperature);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_LaserUnitTemperature))]
        public string LaserUnitTemperature
        {
            get => _laserUnitTemperature;
            internal set => this.SetPropertyValue(value, ref _laserUnitTemperature);
        }
    }
}
