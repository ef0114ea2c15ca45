/*
 * Mirrors the machine clock reported in health-check data, with equality and hashing based on
 * MachineDateTime alone.
 */
using System;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// 動作状態を保持するクラスです。
    /// </summary>
    /// <remarks>
    /// ヘルスチェック情報のミラーです。ヘルスチェック情報が取得されるたびに更新されます。
    /// </remarks>
    [Serializable]
    public class MarkerUnitOperationalStatus : ICloneable
    {
        public MarkerUnitOperationalStatus()
        {
            // Without an argument the time is default(DateTime), which compares equal to any other
            // instance left at default.
            MachineDateTime = default;
        }


        public MarkerUnitOperationalStatus(DateTime dt)
        {
            MachineDateTime = dt;
        }


        /// <summary>
        /// 複製を作成します。
        /// </summary>
        /// <returns>複製</returns>
        public System.Object Clone()
        {
            // The only state is a DateTime, a value type, so MemberwiseClone gives an independent
            // copy.
            return MemberwiseClone();
        }


        /// <summary>
        /// 装置時刻
        /// </summary>
        public DateTime MachineDateTime
        {
            get;
            set;
        }


        public override bool Equals(System.Object obj)
        {
            if (obj is MarkerUnitOperationalStatus other) {
                return Equals(other);
            }

            return false;
        }


        public bool Equals(MarkerUnitOperationalStatus obj)
        {
            if (obj == null) {
                return false;
            }

            // DateTime.Equals compares ticks only, so times that differ just in Kind still count
            // as equal.
            return this.MachineDateTime.Equals(obj.MachineDateTime);
        }


        public override int GetHashCode()
        {
            return this.MachineDateTime.GetHashCode();
        }
    }
}
