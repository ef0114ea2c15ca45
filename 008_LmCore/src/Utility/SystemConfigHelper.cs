/*
 * Extension methods that reach SystemReserveSetting entries by ConfigAddr. Get and set use the
 * enum member's name as the key, while GetOverridedFlag passes the numeric value. ConfigAddr.NULL,
 * a null setting or a null Dict reads as 0 and turns writes into no-ops.
 */
using LmCore.MarkingData;
using VeltaLor;
using System;

namespace LmCore.Utility {
	public static class SystemConfigHelper {
		public static uint GetValue(this SystemReserveSetting setting, ConfigAddr addr) {
			if (ConfigAddr.NULL == addr) {
				return 0;
			}

			if (setting?.Dict is not null) {
				var name = Enum.GetName(typeof(ConfigAddr), addr);
				return (uint)setting.GetValue(name);
			}
			return 0;
		}

		public static void SetValue(this SystemReserveSetting setting, ConfigAddr addr, int value, bool markDirty = true) {
			// In an unchecked context, -1 becomes 4294967295 here and turns back into -1 at the
			// (int) cast inside the uint overload.
			SetValue(setting, addr, (uint)value, markDirty);
		}

		public static void SetValue(this SystemReserveSetting setting, ConfigAddr addr, uint value, bool markDirty = true) {
			if (ConfigAddr.NULL == addr) {
				return;
			}

			if (setting?.Dict is not null) {
				var name = Enum.GetName(typeof(ConfigAddr), addr);
				setting.SetValue((int)value, name, markDirty);
			}
		}

		public static int GetOverridedFlag(this SystemReserveSetting setting, ConfigAddr addr) {
			return setting.GetOverridedFlag((int)addr);
		}
	}
}
