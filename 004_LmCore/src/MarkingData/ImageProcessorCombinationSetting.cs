/*
 * Describes one image processor connection: the model, an IP address and the ports each model
 * uses. ImageProcessorSetting creates one instance per role, and the role and whether the model
 * may be chosen are fixed at construction. The model lives in the optional nullable
 * imageProcessorModel field. A second field, imageProcessorType, is written only during
 * serialization and is consulted on load when the stream has no model value. Choosing a model
 * through ImageProcessorType resets the ports that model uses before raising its own notification.
 * Change names are recorded through InternalRaisePropertyChanged and ResistName once CanResist is
 * on.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System;
using LmCore.Utility;
using LmData.Properties;
using System.Net;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace LmCore.MarkingData
{
    /// <summary>
    /// イメージプロセッサの設定。
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ImageProcessorCombinationConverter))]
    [LocalizedDisplayName("ImageProcessorCombinationSettingName")]
    public class ImageProcessorCombinationSetting : SettingBase, IChagedProperty
    {
        /// <summary>
        /// 表示順
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// PropertyOrder positions: ImageProcessorType (0) is listed first and PortAbr (5)
            /// last.
            /// </summary>
            ImageProcessorType,
            IPAddress,
            PortA,
            PortB,
            PortDataMan,
            PortAbr
        }

        /// <summary>
        /// イメージプロセッサの種別。
        /// </summary>
        private ImageProcessorType imageProcessorType;

        /// <summary>
        /// IPアドレス。
        /// </summary>
        private IPAddress ip;

        /// <summary>
        /// ポートA。
        /// </summary>
        private int portA;

        /// <summary>
        /// ポートB。
        /// </summary>
        private int portB;

        /// <summary>
        /// DataManポート
        /// </summary>
        private int portDataMan;

        /// <summary>
        /// 機種選択可能な場合はtrue。
        /// </summary>
        private bool canSelectMachineType;

        /// <summary>
        /// イメージプロセッサの用途。
        /// </summary>
        private ImageProcessorUse use;

        /// <summary>
        /// Not serialized. A new instance keeps it false until a caller sets CanResist, and a
        /// loaded one gets it only at the end of OnDeserialized.
        /// </summary>
        [NonSerialized]
        private bool canResist;

        /// <summary>
        /// 追加プロパティ。
        /// </summary>
        [OptionalField]
        private int? imageProcessorModel;

        /// <summary>
        /// 追加のポート
        /// </summary>
        [OptionalField]
        private int portAbr = Constants.Default.ABRPortInital;

        /// <summary>
        /// 変更されているプロパティの一覧。
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty = new List<string>();

        /// <summary>
        /// インスタンスの生成。
        /// </summary>
        /// <param name="scope">所属するオーナーのインスタンス。</param>
        /// <param name="use">イメージプロセッサの用途。</param>
        /// <param name="canSelectMachineType">機種選択が可能な場合は true。</param>
        public ImageProcessorCombinationSetting(MarkingDataBase scope, ImageProcessorUse use, bool canSelectMachineType = true)
            : base(scope, SettingType.ImageProcessor)
        {
            // Defaults: a zero address, the PV230 data and command ports for A and B, and the
            // DataMan port, each parsed from resource strings; portAbr keeps its field
            // initializer.
            this.ip = IPAddress.Parse("0.0.0.0");
            this.portA = int.Parse(Resources.PV200DataPort);
            this.portB = int.Parse(Resources.PV200CommandPort);
            this.canSelectMachineType = canSelectMachineType;
            this.portDataMan = int.Parse(Resources.DataManPort);
            this.use = use;

            // 未指定の場合 PV230
            this.imageProcessorModel = (int)ImageProcessorType.PV230;
        }

        #region IChagedProperty

        /// <summary>
        /// 値に変更があるか？
        /// </summary>
        [Browsable(false)]
        public bool Overrided
        {
            get { return changedProperty.Count > 0; }
        }

        /// <summary>
        /// 変更されたプロパティ名一覧
        /// </summary>
        [Browsable(false)]
        public List<string> ChangedProperty
        {
            get { return changedProperty; }
        }

        /// <summary>
        /// 変更された要素の記録を行の有無
        /// </summary>
        [Browsable(false)]
        public bool CanResist
        {
            get { return canResist; }
            set { canResist = value; }
        }

        /// <summary>
        /// 機種選択が可能か。
        /// </summary>
        [Browsable(false)]
        public bool CanSelectMachineType
        {
            // Fixed at construction with no setter. ImageProcessorSetting passes false for the
            // position-correction child and true for the code reader.
            get { return canSelectMachineType; }
        }

        /// <summary>
        /// 用途。
        /// </summary>
        [Browsable(false)]
        public ImageProcessorUse Use
        {
            get { return use; }
        }
        #endregion

        /// <summary>
        /// イメージプロセッサの種別。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.ImageProcessorType)]
        [LocalizedDisplayName("ImageProcessorTypeName")]
        [TypeConverter(typeof(ImageProcessorTypeConverter))]
        public ImageProcessorType ImageProcessorType
        {
            get
            {
                // A null model, which exists after loading data without one until OnDeserialized
                // fills it, gives PV230. Otherwise the stored int goes through ConvertToEnum with
                // PV230 passed as the fallback.
                return this.imageProcessorModel.HasValue ? this.imageProcessorModel.Value.ConvertToEnum(ImageProcessorType.PV230) : ImageProcessorType.PV230;
            }

            set
            {
                // The model is stored before the port resets, so the notifications raised by those
                // setters already see the new type.
                this.imageProcessorModel = (int)value;
                // Each branch goes through the port property setters, so every reset port raises
                // and records its own change. A value not listed in this switch leaves all ports
                // as they are.
                switch (value)
                {
                    case ImageProcessorType.PV230:
                        this.PortA = int.Parse(Resources.PV200DataPort);
                        this.PortB = int.Parse(Resources.PV200CommandPort);
                        break;
                    case ImageProcessorType.DataMan:
                        this.PortDataMan = int.Parse(Resources.DataManPort);
                        break;
                    case ImageProcessorType.ABR10:
                        this.PortAbr = Constants.Default.ABRPortInital;
                        break;
                    case ImageProcessorType.ABR30:
                        this.PortAbr = Constants.Default.ABRPortInital;
                        break;
                }

                // Raised last, after the port resets. RefreshProperties.All on this property makes
                // the grid re-read every property, so the new port values appear.
                this.RaisePropertyChanged("ImageProcessorType");
            }
        }

        /// <summary>
        /// IPアドレス。
        /// </summary>
        [TypeConverter(typeof(IpAddressConverter))]
        [PropertyOrder((int)DisplayOrder.IPAddress)]
        [LocalizedDisplayName("ConstIPAddressName")]
        [IPAddressValidation(DenyReservedAddress = false)]
        public IPAddress IPAddress
        {
            get { return ip; }
            set
            {
                ip = value;
                RaisePropertyChanged("IPAddress");
            }
        }

        /// <summary>
        /// イメージプロセッサのポートA。
        /// </summary>
        /// <remarks>画像データ通信に使用されます。</remarks>
        [PropertyOrder((int)DisplayOrder.PortA)]
        [LocalizedDisplayName("ImageProcessorPortAName")]
        [ShiftableRange(typeof(int), "PortMin", "PortMax",
            ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        public int PortA
        {
            get { return portA; }
            set
            {
                portA = value;
                RaisePropertyChanged("PortA");
            }
        }

        /// <summary>
        /// イメージプロセッサのポートB。
        /// </summary>
        /// <remarks>ユーザーが登録した画像１～７枚をデフォルトに戻す場合等に使われます。</remarks>
        [PropertyOrder((int)DisplayOrder.PortB)]
        [LocalizedDisplayName("ImageProcessorPortBName")]
        [ShiftableRange(typeof(int), "PortMin", "PortMax",
            ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        public int PortB
        {
            get { return portB; }
            set
            {
                portB = value;
                RaisePropertyChanged("PortB");
            }
        }

        /// <summary>
        /// DataManのポート。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.PortDataMan)]
        [LocalizedDisplayName("ImageProcessorPortBName")]
        [ShiftableRange(typeof(int), "DataManPortMin", "DataManPortMax",
            ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        public int PortDataMan
        {
            get { return this.portDataMan; }
            set
            {
                this.portDataMan = value;
                RaisePropertyChanged("PortDataMan");
            }
        }


        /// <summary>
        /// ポートのABRポート。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.PortAbr)]
        [LocalizedDisplayName("ImageProcessorPortBName")]
        [ShiftableRange("ABRPortMin", "ABRPortMax")]
        public int PortAbr
        {
            // Unlike the other port ranges, this one names no error message resource.
            get { return this.portAbr; }
            set
            {
                this.portAbr = value;
                RaisePropertyChanged("PortAbr");
            }
        }

        /// <summary>
        /// テキスト表現を返す。
        /// </summary>
        /// <returns>テキスト表現。</returns>
        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// プロパティの変更に伴う動作を定義する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void InternalRaisePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Records the name before the base handling, the same order the other settings use.
            this.ResistName(e.PropertyName);
            base.InternalRaisePropertyChanged(sender, e);
        }

        /// <summary>
        /// Resistフラグがtrueであり、変更されたプロパティの一覧に、追加したいプロパティが含まれていなければ、
        /// 変更されたプロパティの一覧に、追加したいプロパティを追加する。
        /// </summary>
        /// <param name="name">追加したいプロパティ名</param>
        private void ResistName(string name)
        {
            if (canResist && !changedProperty.Contains(name))
            {
                changedProperty.Add(name);
            }
        }

        /// <summary>
        /// シリアル化時の処理。
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnSerializing]
        protected void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Copies the model into imageProcessorType for storage, except that ABR10, ABR30 or a
            // null model are written as PV230. For example, a model of ABR30 leaves
            // imageProcessorType at PV230, while imageProcessorModel itself still carries ABR30
            // into the stream.
            this.imageProcessorType = this.imageProcessorModel.HasValue &&
                this.imageProcessorModel != (int)ImageProcessorType.ABR10 &&
                this.imageProcessorModel != (int)ImageProcessorType.ABR30 ?
                this.imageProcessorModel.Value.ConvertToEnum(ImageProcessorType.PV230) : ImageProcessorType.PV230;
        }

        /// <summary>
        /// 逆シリアル化の前に呼び出されるコールバック。
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserializing]
        protected void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Runs before the fields are read. Optional fields missing from the stream keep the
            // values set here, so a stream without imageProcessorModel leaves it null and one
            // without portAbr gets the default ABR port.
            this.imageProcessorModel = null;
            this.portAbr = Constants.Default.ABRPortInital;
        }

        /// <summary>
        /// 逆シリアル化完了時のコールバック。
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Null means the stream had no model value, so the model is taken from
            // imageProcessorType.
            if (this.imageProcessorModel == null)
            {
                this.imageProcessorModel = (int)this.imageProcessorType;
            }

            // A stored number that matches no defined ImageProcessorType member is replaced by 0
            // rather than kept.
            if (!Enum.IsDefined(typeof(ImageProcessorType), this.imageProcessorModel))
            {
                this.imageProcessorModel = 0;
            }

            // The non-serialized list is not restored on load, so it is recreated empty here.
            changedProperty = new List<string>();
            // Ports A and B are set from the resource values only when no value was loaded. Recording is still off
            // here, so these assignments do not appear in ChangedProperty.
            if (portA == 0)
            {
                PortA = int.Parse(Resources.PV200DataPort);
            }

            if (portB == 0)
            {
                PortB = int.Parse(Resources.PV200CommandPort);
            }
            // Enabled last, so only edits made after loading are recorded.
            this.CanResist = true;
        }
    }

}
