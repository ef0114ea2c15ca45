/*
 * Mirrors the laser pump state from a health-check status word as a LaserPumpType. The int
 * constructor decodes the word once through JudgeStatus, and the parameterless one yields None.
 * Equality and hashing depend only on the pump type, and Clone returns a memberwise copy.
 */
namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// レーザーポンプ状態を保持するクラスです。
    /// </summary>
    /// <remarks>
    /// ヘルスチェック情報のミラーです。ヘルスチェック情報が取得されるたびに更新されます。
    /// </remarks>
    [System.Serializable]
    public class LaserPumpStatus : System.ICloneable
    {
        public LaserPumpStatus()
        {
            this.LaserPumpType = LaserPumpType.None;
        }


        public LaserPumpStatus(int status)
        {
            JudgeStatus(status);
        }


        /// <summary>
        /// 複製を作成します。
        /// </summary>
        /// <returns>複製</returns>
        public System.Object Clone()
        {
            return MemberwiseClone();
        }


        /// <summary>
        /// レーザーポンプ種別
        /// </summary>
        public LaserPumpType LaserPumpType
        {
            get;
            // Only constructors or derived classes can change the type after creation.
            protected set;
        }


        public override bool Equals(System.Object obj)
        {
            if (obj is LaserPumpStatus other) {
                return Equals(other);
            }

            return false;
        }


        public bool Equals(LaserPumpStatus obj)
        {
            if (obj == null) {
                return false;
            }

            return this.LaserPumpType.Equals(obj.LaserPumpType);
        }


        public override int GetHashCode()
        {
            return this.LaserPumpType.GetHashCode();
        }

        
        /// <summary>
        /// ステータスを判定し、レーザー種別を決定する
        /// </summary>
        private void JudgeStatus(int status)
        {
            // The pumped bit 0x04 is tested first, so a status with both bits set, such as 0x05,
            // counts as Pumped. 0x01 alone gives Pumping, and 0x02 gives None.
            if ((status & PUMPED_BIT) != 0) {
                this.LaserPumpType = LaserPumpType.Pumped;
                return;
            }

            if ((status & PUMPING_BIT) != 0) {
                this.LaserPumpType = LaserPumpType.Pumping;
                return;
            }

            this.LaserPumpType = LaserPumpType.None;
        }


        private const int PUMPED_BIT = 0x04;
        private const int PUMPING_BIT = 0x01;
    }
}
