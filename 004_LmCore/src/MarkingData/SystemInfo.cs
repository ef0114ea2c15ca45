/*
 * Holds identification data: model names for the whole machine, main unit, head and oscillator
 * unit; serial and lot strings; versions for the main unit, head, oscillator unit, front display
 * and console; and the state of an optional network. Most members are string fields behind setters
 * that raise change notifications, marked read-only for display and ordered by DisplayOrder.
 * NetworkOption is derived from two internal raw values, optionalNetwork and networkType, which
 * are set without notifications. OnDeserializing gives the optional fields defaults before a
 * stream is read. InitializeFieldsWithoutModelType clears the per-unit data but keeps the model
 * names.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// システム情報を表すクラスです.
    /// </summary>
    [LocalizedDisplayName("SystemInfoName")]
    [TypeConverter(typeof(SortedPropertyConverter))]
    [Serializable]
    public class SystemInfo : SettingBase
    {
        /// <summary>
        /// SystemInfoProperty 表示順位を表す列挙値です.
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// ModelTypeの表示順
            /// </summary>
            ModelType,

            /// <summary>
            /// HeadModelTypeの表示順
            /// </summary>
            HeadModelType,

            /// <summary>
            /// HeadProductSerialの表示順
            /// </summary>
            HeadProductSerial,

            /// <summary>
            /// HeadProductLotの表示順
            /// </summary>
            HeadProductLot,

            /// <summary>
            /// HeadVersionの表示順
            /// </summary>
            HeadVersion,

            /// <summary>
            /// OscillatorModelTypeの表示順
            /// </summary>
            OscillatorModelType,

            /// <summary>
            /// OscillatorProductSerialの表示順
            /// </summary>
            OscillatorProductSerial,

            /// <summary>
            /// OscillatorProductLotの表示順
            /// </summary>
            OscillatorProductLot,

            /// <summary>
            /// OscillatorVersionの表示順
            /// </summary>
            OscillatorVersion,

            /// <summary>
            /// MainModelTypeの表示順
            /// </summary>
            MainModelType,

            /// <summary>
            /// MainProductSerialの表示順
            /// </summary>
            MainProductSerial,

            /// <summary>
            /// MainProductLotの表示順
            /// </summary>
            MainProductLot,

            /// <summary>
            /// MainVersionの表示順
            /// </summary>
            MainVersion,

            /// <summary>
            /// POTVersionの表示順
            /// </summary>
            POTVersion,

            /// <summary>
            /// NetworkOptionの表示順
            /// </summary>
            NetworkOption,
        }

        /// <summary>
        /// オプション ネットワーク接続のオプションの種類を表すnull許容データ型です。
        /// </summary>
        [OptionalField]
        private int? optionalNetwork;

        /// <summary>
        /// ネットワークのタイプを表す値です。
        /// </summary>
        [OptionalField]
        private int networkType;

        /// <summary>
        /// 機種を表す文字列です。
        /// </summary>
        private string modelType = string.Empty;

        /// <summary>
        /// 本体の機種を表す文字列です.
        /// </summary>
        [OptionalField]
        private string mainModelType = string.Empty;

        /// <summary>
        /// ヘッドの機種を表す文字列です.
        /// </summary>
        private string headModelType = string.Empty;

        /// <summary>
        /// 発振器ユニットの機種を表す文字列です.
        /// </summary>
        [OptionalField]
        private string oscillatorModelType = string.Empty;

        /// <summary>
        /// 本体の製品イニシャルを表す文字列です.
        /// </summary>
        private string mainSerial = string.Empty;

        /// <summary>
        /// 本体の製品ロット番号を表す文字列で.
        /// </summary>
        private string mainLot = string.Empty;

        /// <summary>
        /// ヘッドの製品イニシャルを表す文字列です.
        /// </summary>
        private string headSerial = string.Empty;

        /// <summary>
        /// ヘッドの製品ロット番号を表す文字列で.
        /// </summary>
        private string headLot = string.Empty;

        /// <summary>
        /// 本体のバージョンを表す文字列です.
        /// </summary>
        private string mainVersion = string.Empty;

        /// <summary>
        /// ヘッドのバージョンを表す文字列です.
        /// </summary>
        private string headVersion = string.Empty;

        /// <summary>
        /// POTのバージョンを表す文字列です.
        /// </summary>
        [OptionalField]
        private string potVersion = string.Empty;

        /// <summary>
        /// 発振器ユニットの製品イニシャルを表す文字列です.
        /// </summary>
        [OptionalField]
        private string oscillatorUnitSerial = string.Empty;

        /// <summary>
        /// 発振器ユニットの製品ロット番号を表す文字列です.
        /// </summary>
        [OptionalField]
        private string oscillatorUnitLot = string.Empty;

        /// <summary>
        /// 発振器ユニットのバージョンを表す文字列です.
        /// </summary>
        [OptionalField]
        private string oscillatorUnitVersion = string.Empty;

        /// <summary>
        /// CCSコンソールのバージョンを表す文字列です。
        /// </summary>
        [OptionalField]
        private string consoleVersion = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemInfo"/> class.
        /// </summary>
        /// <param name="scope">スコープ.</param>
        public SystemInfo(MarkingDataBase scope)
            : base(scope, SettingType.SystemInfoSetting)
        {
        }

        /// <summary>
        /// Gets or sets 本体の機種.
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.MainModelType)]
        [LocalizedDisplayName("MainModelName")]
        public string MainModelType
        {
            // Assigns without a null check, so a stored null comes back from the getter unchanged.
            // Every string setter in this class behaves the same way.
            get { return this.mainModelType; }
            set { this.mainModelType = value; this.RaisePropertyChanged("MainModelType"); }
        }

        /// <summary>
        /// Gets or sets 機種.
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.ModelType)]
        [LocalizedDisplayName("ModelName")]
        public string ModelType
        {
            // InitializeFieldsWithoutModelType keeps this value, along with MainModelType,
            // HeadModelType, OscillatorModelType and ConsoleVersion.
            get { return this.modelType; }
            // The notification carries the property name, so a listener can tell which
            // identification field changed.
            set { this.modelType = value; this.RaisePropertyChanged("ModelType"); }
        }

        /// <summary>
        /// Gets or sets ヘッドの機種.
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.HeadModelType)]
        [LocalizedDisplayName("HeadModelName")]
        public string HeadModelType
        {
            // Has no OptionalField mark, unlike MainModelType and OscillatorModelType, so
            // OnDeserializing gives it no default.
            get { return this.headModelType; }
            set { this.headModelType = value; this.RaisePropertyChanged("HeadModelType"); }
        }

        /// <summary>
        /// Gets or sets 発振器ユニットの機種.
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.OscillatorModelType)]
        [LocalizedDisplayName("OscillatorModelName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_OSCILLATOR_UNIT_INFO)]
        public string OscillatorModelType
        {
            // Its field is among those OnDeserializing resets, so an older stream without it
            // yields an empty string rather than null.
            get
            {
                return this.oscillatorModelType;
            }

            set
            {
                this.oscillatorModelType = value;
                // Unlike the three oscillator serial, lot and version properties, this setter is
                // public.
                this.RaisePropertyChanged("OscillatorModelType");
            }
        }

        /// <summary>
        /// Gets or sets 本体の製品イニシャル.
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.MainProductSerial)]
        [LocalizedDisplayName("RES_MainProductSerialName")]
        public string MainSerial
        {
            // The main unit's serial, lot and version are cleared by
            // InitializeFieldsWithoutModelType, which writes the fields directly and raises no
            // notification.
            get { return this.mainSerial; }
            set { this.mainSerial = value; this.RaisePropertyChanged("MainSerial"); }
        }

        /// <summary>
        /// Gets or sets 本体の製品ロット番号.
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.MainProductLot)]
        [LocalizedDisplayName("RES_MainProductLotName")]
        public string MainLot
        {
            // Its field has no OptionalField mark, so a deserialized stream is expected to supply
            // it; OnDeserializing does not reset it.
            get { return this.mainLot; }
            set { this.mainLot = value; this.RaisePropertyChanged("MainLot"); }
        }

        /// <summary>
        /// Gets or sets ヘッドの製品イニシャル.
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.HeadProductSerial)]
        [LocalizedDisplayName("RES_HeadProductSerialName")]
        public string HeadSerial
        {
            // The head's serial, lot and version are also cleared by
            // InitializeFieldsWithoutModelType without any notification.
            get { return this.headSerial; }
            set { this.headSerial = value; this.RaisePropertyChanged("HeadSerial"); }
        }

        /// <summary>
        /// Gets or sets ヘッドの製品ロット番号.
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.HeadProductLot)]
        [LocalizedDisplayName("RES_HeadProductLotName")]
        public string HeadLot
        {
            get { return this.headLot; }
            set { this.headLot = value; this.RaisePropertyChanged("HeadLot"); }
        }

        /// <summary>
        /// Gets or sets 本体のバージョン.
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.MainVersion)]
        [LocalizedDisplayName("RES_MainVersionName")]
        public string MainVersion
        {
            // Stored as a plain string; this class does not parse or compare it.
            get { return this.mainVersion; }
            set { this.mainVersion = value; this.RaisePropertyChanged("MainVersion"); }
        }

        /// <summary>
        /// Gets or sets ヘッドのバージョン.
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.HeadVersion)]
        [LocalizedDisplayName("RES_HeadVersionName")]
        public string HeadVersion
        {
            get { return this.headVersion; }
            set { this.headVersion = value; this.RaisePropertyChanged("HeadVersion"); }
        }

        /// <summary>
        /// Gets or sets 発振器ユニットの製品イニシャル.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.OscillatorProductSerial)]
        [LocalizedDisplayName("RES_OscillatorProductSerialName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_OSCILLATOR_UNIT_INFO)]
        public string OscillatorUnitSerial
        {
            // Anyone can read it, but only code in the same assembly can set it. Unlike the
            // main-unit and head properties, it carries no ReadOnly attribute.
            get
            {
                return this.oscillatorUnitSerial;
            }

            internal set
            {
                // The field is also reset to empty both in OnDeserializing and in
                // InitializeFieldsWithoutModelType.
                this.oscillatorUnitSerial = value;
                this.RaisePropertyChanged("OscillatorUnitSerial");
            }
        }

        /// <summary>
        /// Gets or sets 発振器ユニットの製品ロット番号.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.OscillatorProductLot)]
        [LocalizedDisplayName("RES_OscillatorProductLotName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_OSCILLATOR_UNIT_INFO)]
        public string OscillatorUnitLot
        {
            get
            {
                return this.oscillatorUnitLot;
            }

            // Same access pattern as OscillatorUnitSerial: public read, assembly-only write, with
            // a notification on every set.
            internal set
            {
                this.oscillatorUnitLot = value;
                this.RaisePropertyChanged("OscillatorUnitLot");
            }
        }

        /// <summary>
        /// Gets or sets 発振器ユニットのバージョン.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.OscillatorVersion)]
        [LocalizedDisplayName("RES_OscillatorVersionName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_OSCILLATOR_UNIT_INFO)]
        public string OscillatorUnitVersion
        {
            get
            {
                return this.oscillatorUnitVersion;
            }

            // Like the serial and lot, this is cleared on deserialization and by
            // InitializeFieldsWithoutModelType.
            internal set
            {
                this.oscillatorUnitVersion = value;
                this.RaisePropertyChanged("OscillatorUnitVersion");
            }
        }

        /// <summary>
        /// Gets or sets 前面表示器のバージョン.
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.POTVersion)]
        [LocalizedDisplayName("RES_POTVersionName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FRONT_DISPLAY)]
        public string POTVersion
        {
            // The field is cleared both before deserialization and by
            // InitializeFieldsWithoutModelType, so it reads as empty until set again.
            get
            {
                return this.potVersion;
            }

            set
            {
                this.potVersion = value;
                this.RaisePropertyChanged("POTVersion");
            }
        }

        /// <summary>
        /// Gets オプション ネットワーク接続の状態.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.NetworkOption)]
        [LocalizedDisplayName("RES_NetworkOptionName")]
        [TypeConverter(typeof(ReadOnlyEnumTextConverter))]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_OPTIONAL_NETWORK)]
        public NetworkOptionState NetworkOption
        {
            // Checks in order: a missing optionalNetwork gives UnknownState, zero gives
            // NotAvailable whatever networkType holds, and any other value is resolved by
            // networkType.
            get
            {
                if (!this.optionalNetwork.HasValue)
                {
                    return NetworkOptionState.UnknownState;
                }

                // The null case has already returned above, so this lifted comparison always sees
                // a value.
                if (0 == this.optionalNetwork)
                {
                    return NetworkOptionState.NotAvailable;
                }
                else
                {
                    // For example, with optionalNetwork 1, networkType 0 gives NotInstalled, 1
                    // gives Profinet, 2 gives EtherNetIP, and 5 gives UnknownNetwork.
                    if (this.networkType == 0)
                    {
                        return NetworkOptionState.NotInstalled;
                    }
                    else if (this.networkType == 1)
                    {
                        return NetworkOptionState.Profinet;
                    }
                    else if (this.networkType == 2)
                    {
                        return NetworkOptionState.EtherNetIP;
                    }
                    else
                    {
                        // Any networkType outside 0 to 2, including negative values, falls here.
                        return NetworkOptionState.UnknownNetwork;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets オプション ネットワーク接続内部プロパティ.
        /// </summary>
        internal int? OptionalNetwork
        {
            get
            {
                return this.optionalNetwork;
            }

            // No notification is raised, so anything bound to NetworkOption is not told when this
            // raw value changes.
            set
            {
                this.optionalNetwork = value;
            }
        }

        /// <summary>
        /// Gets or sets ネットワークのタイプを表す内部プロパティ.
        /// </summary>
        internal int NetworkType
        {
            get
            {
                return this.networkType;
            }

            // NetworkOption reads this only when optionalNetwork holds a non-zero value, and no
            // notification is raised here.
            set
            {
                this.networkType = value;
            }
        }

        /// <summary>
        /// Gets or sets CCSコンソールのバージョン.
        /// </summary>
        public string ConsoleVersion
        {
            // Has no display attributes, and its setter raises no notification.
            get
            {
                return this.consoleVersion;
            }

            set
            {
                this.consoleVersion = value;
            }
        }

        /// <summary>
        /// 逆シリアル化 開始時の処理.
        /// </summary>
        /// <param name="context">ストリーミングコンテキスト構造体</param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // These are the OptionalField members except networkType. Deserialization runs no
            // field initializers, so setting them here first makes a stream without them leave
            // empty strings and a null optionalNetwork instead of nulls. Values present in the
            // stream overwrite these.
            this.potVersion = string.Empty;
            this.oscillatorUnitSerial = string.Empty;
            this.oscillatorUnitLot = string.Empty;
            this.oscillatorUnitVersion = string.Empty;
            // Null rather than 0, so a stream without this value makes NetworkOption report
            // UnknownState instead of NotAvailable.
            this.optionalNetwork = null;
            this.mainModelType = string.Empty;
            this.oscillatorModelType = string.Empty;
            // networkType is not reset here, so a stream without it leaves the zero that an
            // uninitialized object starts with.
            this.consoleVersion = string.Empty;
        }

        /// <summary>
        /// 機種以外のフィールドを初期化する
        /// </summary>
        internal void InitializeFieldsWithoutModelType()
        {
            // Clears serials, lots, versions and network data but keeps the four model type fields
            // and consoleVersion. The fields change without notifications, so bound displays are
            // not told of the reset.
            this.mainSerial = string.Empty;
            this.mainLot = string.Empty;
            this.headSerial = string.Empty;
            this.headLot = string.Empty;
            this.mainVersion = string.Empty;
            this.headVersion = string.Empty;
            this.oscillatorUnitSerial = string.Empty;
            this.oscillatorUnitLot = string.Empty;
            this.oscillatorUnitVersion = string.Empty;
            this.potVersion = string.Empty;
            // With optionalNetwork null, NetworkOption returns UnknownState no matter what
            // networkType holds.
            this.optionalNetwork = null;
            this.networkType = 0;
        }
    }
}
