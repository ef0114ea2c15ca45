using LmData.Properties;
using System.Collections.Generic;

namespace Navi.ViewModels
{
    public class MachineListBySeries
    {
        private readonly string _seriesName;
        private readonly List<string> _machineList;

        public MachineListBySeries()
        {
            _seriesName = string.Empty;
            _machineList = new List<string>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="seriesName">Series display name</param>
        /// <param name="machines">List of machines in the series</param>
        public MachineListBySeries(string seriesName, List<string> machines) : this()
        {
            // With a null machine list this keeps the defaults from this(): an empty name and an
            // empty list, and seriesName is ignored.
            if (machines != null)
            {
                _seriesName = seriesName + " " + Resources.RES_Series;
                // The list is copied, so later changes to the caller's list do not show here.
                _machineList = new List<string>(machines);
            }            
        }

        public string SeriesName { get { return _seriesName; } }

        public List<string> MachineList { get { return _machineList; } }

        // Returns true when the series has multiple machines.
        public bool IsMultipleLineups { get { return (_machineList?.Count ?? 0) >= 2; } }
    }
}
