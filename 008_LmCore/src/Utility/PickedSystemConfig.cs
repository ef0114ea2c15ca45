/*
 * Keeps a sparse map of 32-bit system configuration values keyed by ConfigAddr. Values are filled
 * in with SetValue or SetValueFrom and read back as raw numbers, flags or a date-time.
 */
using System;
using System.Collections.Generic;
using VeltaLor;
using LmConv;
using LmCore.MarkingData;

namespace LmCore.Utility {
    internal class PickedSystemConfig {
        #region internal

        internal PickedSystemConfig() {
        }

        /// <summary>
        /// The new config starts with orig's entries, and a null orig gives an empty config.
        /// </summary>
        internal PickedSystemConfig(PickedSystemConfig orig) {
            if (orig != null) {
                this._values.AddRange(orig._values);
            }
        }

        internal UInt32 GetValue(ConfigAddr addr) {
            // An address never set reads as 0, the same as a stored 0, so GetFlag reports false
            // for it and GetDateTime passes 0 in its place.
            if (!this._values.ContainsKey(addr)) { return 0; }
            return this._values[addr];
        }

        internal DateTime? GetDateTime(ConfigAddr addr0, ConfigAddr addr1) {
            var value0 = this.GetValue(addr0);
            var value1 = this.GetValue(addr1);
            return DateTimeHelper.SecondsToLocalTimeOrNull(value0, value1);
        }

        internal bool GetFlag(ConfigAddr addr) {
            var value = this.GetValue(addr);
            return value != 0;
        }

        internal void SetValue(ConfigAddr addr, UInt32 value) {
            // Overwrites any value already stored for the address.
            this._values[addr] = value;
        }

        internal void SetValueFrom(ConfigAddr addr, SystemReserveSetting setting) {
            this._values[addr] = SystemConfigHelper.GetValue(setting, addr);
        }

        #endregion

        #region private

        readonly IDictionary<ConfigAddr, UInt32> _values = new Dictionary<ConfigAddr, UInt32>();

        #endregion
    }
}
