/*
 * Loads per-usage laser settings from an XML stream for the machine model currently being edited
 * and returns them keyed by usage and contrast level. ReadContrastLevels gets the model name from
 * the shared editing context. ReadContrastLevelsCore then keeps only the root children whose Model
 * element matches that name and turns each one's child texts into a ContrastLevelData through the
 * Convert helpers. One shared instance is created on the first GetInstance call and reused
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using LmCore.Utility;

namespace LmCore.MarkingData
{
    internal class SmartSettingsReader
    {
        [System.Diagnostics.DebuggerStepThrough]
        public static SmartSettingsReader GetInstance()
        {
            return instance ?? (instance = new SmartSettingsReader());
        }
        static SmartSettingsReader instance = null;
        [System.Diagnostics.DebuggerStepThrough]
        private SmartSettingsReader()
        {
        }

        public IDictionary<ContrastLevelKey, ContrastLevelData> ReadContrastLevels(Stream stream)
        {
            // A null stream yields null rather than an empty dictionary, so callers must tell a
            // missing file apart from a file with no matching rows.
            if(stream == null)
            {
                LogWriter.Write(System.Diagnostics.TraceEventType.Error, 0, "Smart settings file not found.");
                return null;
            }
            var currentContext = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>();
            var modelName = currentContext.GetCurrentMachineModelName();
            return this.ReadContrastLevelsCore(stream, modelName);
        }

        private IDictionary<ContrastLevelKey, ContrastLevelData> ReadContrastLevelsCore(Stream streamSmartFile, string modelName)
        {
            var output = new Dictionary<ContrastLevelKey, ContrastLevelData>();
            var root = XElement.Load(streamSmartFile);
            // Model is compared with string.Compare, which is case-sensitive, so a model name
            // written in different case gives no match. Other missing child elements become empty
            // strings, and the query runs only when the foreach enumerates it.
            var zoukelSettings = from setting in root.Elements()
                                 where string.Compare(setting.Element("Model").Value, modelName) == 0
                                 select new
                                 {
                                     Usage = GetChildElementValueByName(setting, "Usage"),
                                     Contrast = GetChildElementValueByName(setting, "Contrast"),
                                     LaserPower = GetChildElementValueByName(setting, "LaserPower"),
                                     ScanSpeed = GetChildElementValueByName(setting, "ScanSpeed"),
                                     PulseCycle = GetChildElementValueByName(setting, "PulseCycle"),
                                     PulseWidth = GetChildElementValueByName(setting, "PulseWidth")
                                 };

            // A parse failure in contrast, speed or cycle throws FormatException. A contrast value
            // not in ContrastLevelRange.Values, or two rows with the same usage and contrast,
            // throws ArgumentException. Either way one bad row aborts the whole read.
            foreach(var setting in zoukelSettings)
            {
                int contrast = this.ConvertContrastLevel(setting.Contrast);
                // Laser power text is parsed with the invariant culture and stored in tenths.
                // "12.34" becomes 123, and a midpoint such as "12.25" rounds to even, giving 122.
                int laserPower = this.ConvertLaserPower(setting.LaserPower);
                int scanSpeed = this.ConvertScanSpeed(setting.ScanSpeed);
                int cycle = this.ConvertPulseCycle(setting.PulseCycle);
                int? width = this.ConvertPulseWidth(setting.PulseWidth);
                var key = ContrastLevelKey.GetKey(setting.Usage, contrast);
                var data = new ContrastLevelData(laserPower, scanSpeed, cycle, width);
                output.Add(key, data);
            }
            return output;
        }

        private string GetChildElementValueByName(XElement parentElement, string name)
        {
            if (parentElement.Element(name) == null)
            {
                return string.Empty;
            }
            else
            {
                return parentElement.Element(name).Value;
            }
        }

        // Convert strings in smart file to proper types.
        private int ConvertContrastLevel(string contrastLevelName)
        {
            // The text must parse as an integer and also appear in ContrastLevelRange.Values.
            // Passing the first check is not enough.
            int result = int.Parse(contrastLevelName);
            if (!ContrastLevelRange.Values.Contains(result))
            {
                throw new ArgumentException(string.Format("Could not parse Smart setting(Contrast): {0}", contrastLevelName));
            }
            return result;
        }

        // Convert strings in smart file to proper types.
        private int ConvertLaserPower(string laserPowerName) { return Convert.ToInt32(Math.Round(double.Parse(laserPowerName, System.Globalization.CultureInfo.InvariantCulture) * 10));}

        // Convert strings in smart file to proper types.
        private int ConvertScanSpeed(string scanSpeedName) {return int.Parse(scanSpeedName);}
        private int ConvertPulseCycle(string cycle)
        {
            return int.Parse(cycle);

        }
        private int? ConvertPulseWidth(string width)
        {
            // Pulse width is optional. A missing element, which arrives as an empty string, or any
            // non-integer text gives null instead of an exception, unlike the other fields.
            if (string.IsNullOrEmpty(width) || !int.TryParse(width, out int result)) { return null; }
            return result;
        }
    }
}
