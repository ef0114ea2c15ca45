using System.Collections.Generic;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// <see cref="PowerCorrectionParameterSetting" /> インスタンスの等値比較を行うクラス。
    /// </summary>
    /// <remarks>
    /// インスタンスで指定される設定では <see cref="System.Object.ReferenceEquals(object, object)" /> での比較できないため、
    /// <see cref="System.Collections.Generic.EqualityComparer{T}.Default" /> による比較判定ができない。
    /// そのため、各パワー補正値を使用した同値比較をこのクラスで実現し、
    /// コレクション内の重複確認に対して使用できるようにするために設ける。
    /// </remarks>
    public class PowerCorrectionParameterSettingEqualityComparer : IEqualityComparer<PowerCorrectionParameterSetting>
    {
        /// <summary>
        /// 既定の等値比較を実施するインスタンス。
        /// </summary>
        private static PowerCorrectionParameterSettingEqualityComparer defaultInstance;

        /// <summary>
        /// 新しいインスタンスを初期化する。
        /// </summary>
        private PowerCorrectionParameterSettingEqualityComparer()
        {
        }

        /// <summary>
        /// 既定の等値比較を実施するインスタンスを取得する。
        /// </summary>
        public static PowerCorrectionParameterSettingEqualityComparer Default
        {
            get
            {
                // The instance is created on first use without a lock, so two threads may each
                // build one. The comparer holds no state, so either instance works.
                return defaultInstance ?? (defaultInstance = new PowerCorrectionParameterSettingEqualityComparer());
            }
        }

        /// <summary>
        /// 指定したオブジェクトが等値であるかどうかを判断する。
        /// </summary>
        /// <param name="x">比較する最初のオブジェクト。</param>
        /// <param name="y">比較する2番目のオブジェクト。</param>
        /// <returns>true で等値であることを示す。</returns>
        public bool Equals(PowerCorrectionParameterSetting x, PowerCorrectionParameterSetting y)
        {
            // Both null count as equal and a single null as unequal, so the checks below never
            // receive null.
            if (x == null && y == null)
            {
                return true;
            }
            else if (x == null && y != null)
            {
                return false;
            }
            else if (x != null && y == null)
            {
                return false;
            }

            // The same instance ends the check as equal. Other pairs go on to the
            // field-by-field comparison.
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }

            // All twelve correction values must match, and the first difference returns false.
            if (EqualityComparer<int>.Default.Equals(x.RightEdgePowerCorrectionValue, y.RightEdgePowerCorrectionValue) == false
                || EqualityComparer<int>.Default.Equals(x.LeftEdgePowerCorrectionValue, y.LeftEdgePowerCorrectionValue) == false
                || EqualityComparer<int>.Default.Equals(x.TopEdgePowerCorrectionValue, y.TopEdgePowerCorrectionValue) == false
                || EqualityComparer<int>.Default.Equals(x.BottomEdgePowerCorrectionValue, y.BottomEdgePowerCorrectionValue) == false
                || EqualityComparer<int>.Default.Equals(x.LeftTopCornerPowerCorrectionValue, y.LeftTopCornerPowerCorrectionValue) == false
                || EqualityComparer<int>.Default.Equals(x.RightTopCornerPowerCorrectionValue, y.RightTopCornerPowerCorrectionValue) == false
                || EqualityComparer<int>.Default.Equals(x.LeftBottomCornerPowerCorrectionValue, y.LeftBottomCornerPowerCorrectionValue) == false
                || EqualityComparer<int>.Default.Equals(x.RightBottomCornerPowerCorrectionValue, y.RightBottomCornerPowerCorrectionValue) == false
                || EqualityComparer<int>.Default.Equals(x.XPosCurvePowerCorrectionValue, y.XPosCurvePowerCorrectionValue) == false
                || EqualityComparer<int>.Default.Equals(x.XNegCurvePowerCorrectionValue, y.XNegCurvePowerCorrectionValue) == false
                || EqualityComparer<int>.Default.Equals(x.YPosCurvePowerCorrectionValue, y.YPosCurvePowerCorrectionValue) == false
                || EqualityComparer<int>.Default.Equals(x.YNegCurvePowerCorrectionValue, y.YNegCurvePowerCorrectionValue) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定されたオブジェクトのハッシュ コード (存在する場合) を返す。
        /// </summary>
        /// <param name="obj">ハッシュ コードを判定するオブジェクト。</param>
        /// <returns>ハッシュ コード。</returns>
        public int GetHashCode(PowerCorrectionParameterSetting obj)
        {
            ThrowIf.Null(obj, nameof(obj));
            return obj.GetHashCode();
        }
    }
}
