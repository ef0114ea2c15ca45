/*
 * Holds the three user-editable auto-tuning inputs: verification mode, decode timeout and minimum
 * shutter speed. Each setter goes through SetPropertyValue from ObservableObject. The attributes
 * supply display order, localized names and, for the timeout, range keys to whatever grid or
 * converter reads them. The nested VerificationType enum lists the verification choices, and
 * EnumDisplayNameConverter shows each one under its localized display name.
 */
using LmData.Properties;
using System.ComponentModel;
using System.Windows;

namespace LmCore.Utility
{
    /// <summary>
    /// LPABR3.0 自動チューニング設定値を表すクラスです。
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class LPABR30AutoTuningSetting : ObservableObject
    {
        /// <summary>
        /// The member order here sets the PropertyOrder values below, so reordering members
        /// reorders the displayed properties.
        /// </summary>
        private enum DisplayOrder
        {
            Verification,
            DecodeTimeOut,
            MinShutterSpeed,
        }

        /// <summary>
        /// Starts at the enum default, which is None because it is the first VerificationType
        /// member.
        /// </summary>
        private VerificationType _verification;
        /// <summary>
        /// Only the timeout starts from a configured constant; the other two fields start at their
        /// enum defaults.
        /// </summary>
        private int _decodeTimeOut = Constants.Default.LPABR30DecodeTimeoutInitial;
        /// <summary>
        /// Starts at the ShutterSpeedType member whose value is 0.
        /// </summary>
        private ShutterSpeedType _minShutterSpeed;

        /// <summary>
        /// 規格の設定値を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Verification)]
        [LocalizedDisplayName("RES_LPABR30Verification")]
        [LocalizedDescription("")]
        public VerificationType Verification
        {
            get
            {
                return _verification;
            }
            set
            {
                // The property name is passed as a literal, so renaming a property means changing
                // this string as well; the same holds for the other two setters.
                SetPropertyValue(value, ref _verification, "Verification");
            }
        }

        /// <summary>
        /// デコードタイムアウトを取得/設定します。
        /// </summary>
        [ShiftableRange("LPABR30DecodeTimeOutMin", "LPABR30DecodeTimeOutMax")]
        [PropertyOrder((int)DisplayOrder.DecodeTimeOut)]
        [LocalizedDisplayName("RES_LPABR30DecodeTimeOut")]
        [LocalizedDescription("")]
        public int DecodeTimeOut
        {
            get
            {
                return _decodeTimeOut;
            }
            set
            {
                SetPropertyValue(value, ref _decodeTimeOut, "DecodeTimeOut");
            }
        }

        /// <summary>
        /// 最小シャッタースピードを取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.MinShutterSpeed)]
        [LocalizedDisplayName("RES_LPABR30MinShutterSpeed")]
        [LocalizedDescription("")]
        public ShutterSpeedType MinShutterSpeed
        {
            get
            {
                return _minShutterSpeed;
            }
            set
            {
                SetPropertyValue(value, ref _minShutterSpeed, "MinShutterSpeed");
            }
        }

        /// <summary>
        /// 検証方式
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum VerificationType
        {
            /// <summary>
            /// なし
            /// </summary>
            [LocalizedEnumDisplayName("RES_LPABR30VertificationTypeNone")]
            None,
            /// <summary>
            /// ISO/IEC 15415
            /// </summary>
            [LocalizedEnumDisplayName("RES_LPABR30VertificationTypeISO_IEC15415")]
            ISO_IEC_15415,
            /// <summary>
            /// ISO/IEC TR 29158
            /// </summary>
            [LocalizedEnumDisplayName("RES_LPABR30VertificationTypeISO_IEC_TR_29158")]
            ISO_IEC_TR_29158,
            /// <summary>
            /// ISO/IEC 15415_ALL
            /// </summary>
            [LocalizedEnumDisplayName("RES_LPABR30VertificationTypeISO_IEC_15415_ALL")]
            ISO_IEC_15415_ALL,
            /// <summary>
            /// ISO/IEC TR 29158 ALL
            /// </summary>
            [LocalizedEnumDisplayName("RES_LPABR30VertificationTypeISO_IEC_TR_29158_ALL")]
            ISO_IEC_TR_29158_ALL,
        }
    }
}
