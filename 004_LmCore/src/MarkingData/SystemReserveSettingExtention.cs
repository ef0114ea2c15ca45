/*
 * Extension methods that read capability flags and packed version words from a
 * SystemReserveSetting and turn them into true or false answers. Every method except the two
 * main-version checks first tests the setting for null and returns false for it; the version
 * checks read the setting directly. Single flags are read through Convert.ToBoolean or by masking
 * low bits. The Anybus checks combine a presence flag with a type code, and the version checks
 * take the upper 16 bits of a packed word.
 */
using System;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// SystemReserveSettingの拡張クラス
    /// </summary>
    public static class SystemReserveSettingExtention
    {
        #region internal method

        /// <summary>
        /// 指定機能の有効を取得
        /// </summary>
        /// <param name="setting">本インスタンス</param>
        /// <param name="mask">機能判定用フラグ</param>
        /// <returns>指定機能の有効時はtrue</returns>
        internal static bool IsFeatureEnabled(this SystemReserveSetting setting, int mask)
        {
            // The mask is ANDed with the feature word, and any nonzero result counts as enabled.
            // For example, a word of 0x06 with mask 0x04 gives 0x04, which is true; with mask 0x01
            // it gives 0, which is false. A mask with several bits is true when any one of them is
            // set.
            return setting != null && Convert.ToBoolean(setting.init_config_feature_enable & mask);
        }

        /// <summary>
        /// ユーザー向けオプションの有効を取得
        /// </summary>
        /// <param name="setting">本インスタンス</param>
        /// <returns>ユーザー向けオプションの有効ならtrue</returns>
        internal static bool IsAltpFeatureOptionEnabled(this SystemReserveSetting setting)
        {
            return setting != null && Convert.ToBoolean(setting.altp_config_option);
        }

        /// <summary>
        /// パワー補正 対応状態の取得
        /// </summary>
        /// <param name="setting">本インスタンス</param>
        /// <returns>パワー補正 対応ならtrue</returns>
        internal static bool IsPowerCorrectionEnabled(this SystemReserveSetting setting)
        {
            return setting != null && Convert.ToBoolean(setting.altp_config_power_supported);
        }

        /// <summary>
        /// 飛行対応の有無
        /// </summary>
        /// <param name="setting">本クラス</param>
        /// <returns>飛行対応</returns>
        internal static bool IsFlyingEnabled(this SystemReserveSetting setting)
        {
            return setting != null && Convert.ToBoolean(setting.flying_config_enable);
        }

        /// <summary>
        /// 指定された情報オプションフラグを持っているかどうかを返す
        /// </summary>
        /// <param name="setting">本クラス</param>
        /// <param name="flag">指定のフラグ</param>
        /// <returns>指定されたフラグを持っていればTrue、持っていなければFalse</returns>
        public static bool HasInfoOptionFlag(this SystemReserveSetting setting, InfoOptionFlags flag)
        {
            // info_option is cast to the flag enum, and Enum.HasFlag requires every bit of flag to
            // be set. A flag of zero therefore yields true for any non-null setting.
            return setting != null && ((InfoOptionFlags)setting.info_option).HasFlag(flag);
        }

        /// <summary>
        /// ファイユニット校正 対応状態の取得
        /// </summary>
        /// <param name="setting">本インスタンス</param>
        /// <returns>ファイユニット校正 対応ならtrue</returns>
        internal static bool IsFaybUnitCalibrationEnabled(this SystemReserveSetting setting)
        {
            // Both low bits must be set: 0x03 or 0x07 give true, while 0x01 or 0x02 give false.
            // Higher bits are ignored.
            return setting != null && 0x03 == (setting.area_correction_option & 0x03);
        }

        /// <summary>
        /// FEP LCD Display 対応状態の取得
        /// </summary>
        /// <param name="setting">本インスタンス</param>
        /// <returns>FEP LCD Display 対応ならtrue</returns>
        internal static bool IsDisplayConfigEnabled(this SystemReserveSetting setting)
        {
            // Only bit 0 is tested, so 0x01 and 0x03 give true and 0x02 gives false.
            return setting != null && (0x1 == (setting.display_config_enable & 0x1));
        }

        /// <summary>
        /// FEP LCD Display内で行う言語設定有無の取得
        /// </summary>
        /// <param name="setting">本インスタンス</param>
        /// <returns>FEP LCD Display内で言語設定 対応ならtrue</returns>
        internal static bool IsDisplayConfigLanguageEnabled(this SystemReserveSetting setting)
        {
            if (setting != null)
            {
                // The mask is a long, so the AND is done in 64 bits and the shift yields bits 16
                // to 31 as a non-negative number. For example, 0x00050000 gives 5, which is then
                // compared with the configured threshold.
                long upper = (setting.display_config_version & 0xFFFF0000L) >> 16;
                return (upper >= Constants.Default.POTLangSettingEnableVersion);
            }

            return false;
        }

        /// <summary>
        /// Bluetooth 対応状態の取得
        /// </summary>
        /// <param name="setting">本インスタンス</param>
        /// <returns>Bluetooth 対応ならtrue</returns>
        public static bool IsBluetoothEnabled(this SystemReserveSetting setting)
        {
            // Only the model-enable field decides the result; no version or other flag is
            // consulted.
            if (setting != null)
            {
                // Bluetooth Model
                return Convert.ToBoolean(setting.bluetooth_config_model_enable);
            }

            return false;
        }

        /// <summary>
        /// PROFINET対応かどうかチェック
        /// </summary>
        /// <param name="setting">本インスタンス</param>
        /// <returns>PROFINET対応 かつ 種別がPROFINETならtrue</returns>
        internal static bool IsProfinetEnabled(this SystemReserveSetting setting)
        {
            if (setting != null)
            {
                // Presence and type must both match. Here type 1 means PROFINET, and the next
                // method uses type 2 for EtherNet/IP, so a present module of type 2 gives false
                // here.
                bool anybusExist = Convert.ToBoolean(setting.hardware_config_anybus_enable);
                int anybusType = setting.anybus_config_type;

                return anybusExist && anybusType == 1;
            }

            return false;
        }

        /// <summary>
        /// EtherNet/IP対応かどうかチェック
        /// </summary>
        /// <param name="setting">本インスタンス</param>
        /// <returns>EtherNet/IP対応 かつ 種別がEtherNet/IPならtrue</returns>
        internal static bool IsEtherNetIpEnabled(this SystemReserveSetting setting)
        {
            if (setting != null)
            {
                bool anybusExist = Convert.ToBoolean(setting.hardware_config_anybus_enable);
                int anybusType = setting.anybus_config_type;

                // An absent module gives false even when the type field holds 2.
                return anybusExist && anybusType == 2;
            }

            return false;
        }

        /// <summary>
        /// 加工設定項目表示判定。プレビュー用 もしくはメーカー用 どちらかが有効である場合true。
        /// </summary>
        /// <param name="setting">SystemReserveSettingのインスタンス</param>
        /// <returns>いずれか一方でも1であればtrue</returns>
        internal static bool IsProcessingConfigEnabled(this SystemReserveSetting setting)
        {
            if (setting != null)
            {
                // Each flag is tested on bit 0 only, and either one is enough; for example,
                // preview 0x01 with machine 0x00 gives true.
                bool preview = 0x01 == (setting.kakou_config_preview & 0x01);
                bool machine = 0x01 == (setting.kakou_config_machine & 0x01);

                // preview or machine
                return preview | machine;
            }

            return false;
        }

        /// <summary>
        /// 発振器ユニット 対応状態の取得.
        /// </summary>
        /// <param name="setting">本インスタンス</param>
        /// <returns>発振器ユニット 対応ならtrue</returns>
        internal static bool IsOscillatorUnitEnabled(this SystemReserveSetting setting)
        {
            // Reports only the converted laser_group_laser_unit field; no other flag is combined
            // with it.
            return setting != null && Convert.ToBoolean(setting.laser_group_laser_unit);
        }

        /// <summary>
        /// 拡張ベースの有無を返します.
        /// </summary>
        /// <param name="setting">対象インスタンス</param>
        /// <returns>拡張ベースを有している場合はtrue</returns>
        internal static bool IsExtentionSubstrate(this SystemReserveSetting setting)
        {
            // Uses the same console_info_valid flag that IsExternalAutofocusEnabled also requires.
            return setting != null && Convert.ToBoolean(setting.console_info_valid);
        }

        /// <summary>
        /// 外部オートフォーカス機能の有効を取得
        /// </summary>
        /// <param name="setting">本インスタンス</param>
        /// <returns>外部オートフォーカス機能の有効ならtrue</returns>
        internal static bool IsExternalAutofocusEnabled(this SystemReserveSetting setting)
        {
            if (setting != null)
            {
                // Autofocus counts only when the console information is valid and the autofocus
                // flag is set; if either is false, the result is false.
                bool exist = Convert.ToBoolean(setting.console_info_valid);
                bool isEnable = Convert.ToBoolean(setting.external_autofocus_enable);

                return exist & isEnable;
            }

            return false;
        }

        /// <summary>
        /// メンテナンス通知機能の有効を取得.
        /// </summary>
        /// <param name="setting">SystemReserveSettingクラスのインスタンス.</param>
        /// <returns>メンテナンス通知機能の有効ならtrue.</returns>
        internal static bool IsMaintenanceNotificationEnabled(this SystemReserveSetting setting)
        {
            return setting != null && Convert.ToBoolean(setting.maintenance_config_enable);
        }

        /// <summary>
        /// 本体 機能用バージョン2100以降または3500以降 を返します
        /// </summary>
        /// <param name="setting">本インスタンス</param>
        /// <returns>機能用バージョン2100以降と3500以降はTrue。</returns>
        internal static bool IsMainVersionLaterThan2100OrLaterThan3500(this SystemReserveSetting setting)
        {
            int mainVersion = setting.info_version_main;
            // Casting to uint before the shift makes it a logical shift, so the upper 16 bits come
            // out as 0 to 65535 even when the int's top bit is set. For example, 0x08340000 gives
            // 0x834, which is 2100.
            uint productVersion = (uint)(mainVersion & unchecked((int)0xFFFF0000)) >> 16;

            // There are two accepted bands: 2100 to 2999, and 3500 and above. Values from 3000 to
            // 3499 and anything below 2100 give false.
            if (2100u <= productVersion && productVersion < 3000u)
            {
                return true;
            }
            else if (3500u <= productVersion)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 本体 機能用バージョン2033以降もしくは3402以降 を返します.
        /// </summary>
        /// <param name="setting">本インスタンス</param>
        /// <returns>機能用バージョン2033以降もしくは3402以降はTrue。</returns>
        internal static bool IsMainVersionLaterThan2033OrLaterThan3402(this SystemReserveSetting setting)
        {
            int mainVersion = setting.info_version_main;
            // The upper 16 bits are extracted the same way as in the method above.
            uint productVersion = (uint)(mainVersion & unchecked((int)0xFFFF0000)) >> 16;

            // The bands are 2033 to 2999, and 3402 and above; for example, 3401 gives false and
            // 3402 gives true.
            if (2033u <= productVersion && productVersion < 3000u)
            {
                return true;
            }
            else if (3402u <= productVersion)
            {
                return true;
            }

            return false;
        }
        #endregion internal method
    }
}
