/*
 * Represents one power-measurement entry as a bindable row of preformatted strings. Every property
 * notifies through ObservableObject's SetPropertyValue and has an internal setter, so only the
 * builder in this assembly fills it. Column headers come from PowMeas resource keys, except the
 * two temperatures, which share their keys with the power-correction record. Compared with that
 * record, this row adds InitialRatio and has no flag for the processing point.
 */
using LmCore.Utility;
using Properties = LmData.Properties;

namespace LmCore.LoggingData
{
    public class RefinedLaserPowerMeasureLogRecord : ObservableObject
    {
        /// <summary>
        /// Every field starts empty rather than null, so a row that is never filled binds to empty
        /// text in each column.
        /// </summary>
        string _startedDate = string.Empty;
        string _initialRatio = string.Empty;
        string _correctionFactor = string.Empty;
        string _outputWithoutCorrection = string.Empty;
        string _outputWithCorrection = string.Empty;
        string _totalRadiationTime = string.Empty;
        string _laserInnerTemperature = string.Empty;
        string _laserUnitTemperature = string.Empty;

        /// <summary>
        /// The internal constructor means rows come only from RefinedLaserPowerMeasureLogBuilder.
        /// </summary>
        internal RefinedLaserPowerMeasureLogRecord()
        {
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_PowMeasStartedDate))]
        public string StartedDate
        {
            get => _startedDate;
            internal set => this.SetPropertyValue(value, ref _startedDate);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_PowMeasOutputWithoutCorrection))]
        public string OutputWithoutCorrection
        {
            get => _outputWithoutCorrection;
            internal set => this.SetPropertyValue(value, ref _outputWithoutCorrection);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_PowMeasOutputWithCorrection))]
        public string OutputWithCorrection
        {
            get => _outputWithCorrection;
            internal set => this.SetPropertyValue(value, ref _outputWithCorrection);
        }

        /// <summary>
        /// This column holds the power compared against the wattage the builder was constructed
        /// with, and it exists only on measure rows.
        /// </summary>
        [LocalizedDisplayName(nameof(Properties.Resources.RES_PowMeasInitialRatio))]
        public string InitialRatio
        {
            get => _initialRatio;
            internal set => this.SetPropertyValue(value, ref _initialRatio);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_PowMeasCorrectionFactor))]
        public string CorrectionFactor
        {
            get => _correctionFactor;
            internal set => this.SetPropertyValue(value, ref _correctionFactor);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_PowMeasTotalRadiationTime))]
        public string TotalRadiationTime
        {
            get => _totalRadiationTime;
            internal set => this.SetPropertyValue(value, ref _totalRadiationTime);
        }

        /// <summary>
        /// This header key and the one below are shared with the correction record, so both views
        /// show the same temperature headings.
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
