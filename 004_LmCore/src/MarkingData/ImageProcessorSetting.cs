/*
 * Groups two image processor settings under one parent, one for position correction and one for
 * code reading, and keeps them registered as inner settings. Construction and deserialization both
 * run Initialize, which creates any missing child, and then AttachAllSettings, which registers
 * each child through EnvironmentSettingHelper. When writing external data, OnSerializing detaches
 * the children and OnSerialized attaches them again, so the two callbacks must stay paired. Clone
 * follows the base copy with RepairClonedSettings for children that are not among InnerSettings.
 */
using System;
using System.Linq;

using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// イメージプロセッサ設定。
    /// </summary>
    [Serializable]
    [LocalizedDisplayName("ImageProcessorCombinationSettingName")]
    public class ImageProcessorSetting : SettingBase
    {
        /// <summary>
        /// 位置補正分。
        /// </summary>
        private ImageProcessorCombinationSetting posCorrection;

        /// <summary>
        /// Created with canSelectMachineType true, unlike posCorrection.
        /// </summary>
        private ImageProcessorCombinationSetting codeReader;

        /// <summary>
        /// インスタンスの生成。
        /// </summary>
        /// <param name="scope">所属するオーナーのインスタンス。</param>
        public ImageProcessorSetting(MarkingDataBase scope) : base(scope, SettingType.ImageProcessor)
        {
            // Initialize runs first so that both children exist before they are attached.
            Initialize();
            AttachAllSettings();
        }

        /// <summary>
        /// 位置補正分。
        /// </summary>
        [PropertyOrder(0)]
        [LocalizedDisplayName("RES_ImageCheckBeforeMarking")]
        public ImageProcessorCombinationSetting PosCorrection
        {
            get
            {
                return posCorrection;
            }
            set
            {
                // Assigning a new child does not attach it. AttachAllSettings runs only in the
                // constructor, after deserialization and after an external-data write.
                posCorrection = value;
                this.RaisePropertyChanged("PosCorrection");
            }
        }

        /// <summary>
        /// コードリーダ設定。
        /// </summary>
        [PropertyOrder(1)]
        [LocalizedDisplayName("ImageProcessorCodeReaderName")]
        public ImageProcessorCombinationSetting CodeReader
        {
            get
            {
                return this.codeReader;
            }
            set
            {
                this.codeReader = value;
                this.RaisePropertyChanged("CodeReader");
            }
        }

        /// <summary>
        /// 複製を作る。
        /// </summary>
        /// <returns>複製。</returns>
        public override object Clone()
        {
            ImageProcessorSetting result = (ImageProcessorSetting)base.Clone();
            this.RepairClonedSettings(result);
            return result;
        }

        /// <summary>
        /// 逆シリアル化のコールバック。
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Data missing either child gets a fresh default one before both are attached; for
            // example, an absent codeReader becomes a new CODE_READER setting.
            this.Initialize();
            this.AttachAllSettings();
        }

        /// <summary>
        /// シリアル化のコールバック。
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnSerializing]
        protected void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
            if (SerializationUsage.ExternalData == context.ConvertToUsage())
            {
                // Only the ExternalData usage detaches the children; other serialization contexts
                // leave them attached.
                EnvironmentSettingHelper.DetachAllSettings(this, this.InnerSettings);
            }
        }

        /// <summary>
        /// Attaches the children again once an external-data write is done.
        /// </summary>
        /// <param name="context">The serialization context.</param>
        [System.Runtime.Serialization.OnSerialized]
        private void OnSerialized(System.Runtime.Serialization.StreamingContext context)
        {
            if (SerializationUsage.ExternalData == context.ConvertToUsage())
            {
                this.AttachAllSettings();
            }
        }

        /// <summary>
        /// 内容を初期化する。
        /// </summary>
        private void Initialize()
        {
            if(this.posCorrection == null)
            {
                this.posCorrection = new ImageProcessorCombinationSetting(this, ImageProcessorUse.POSITION, false);
            }

            if (this.codeReader == null)
            {
                this.codeReader = new ImageProcessorCombinationSetting(this, ImageProcessorUse.CODE_READER, true);
            }
        }

        /// <summary>
        /// インスタンスを InnerSetting として配置する。
        /// </summary>
        private void AttachAllSettings()
        {
            EnvironmentSettingHelper.AttachToSettings(this, this.InnerSettings, posCorrection);
            EnvironmentSettingHelper.AttachToSettings(this, this.InnerSettings, codeReader);
        }

        private void RepairClonedSettings(ImageProcessorSetting target)
        {
            // Nothing is repaired while InnerSettings is null.
            if (this.InnerSettings != null)
            {
                // A child not held in InnerSettings gets its own copy in the clone, re-parented to
                // the clone. A child that is listed there is left as base.Clone produced it.
                if(this.posCorrection != null && !this.InnerSettings.Contains(posCorrection))
                {
                    target.posCorrection = this.posCorrection.CreateClone<ImageProcessorCombinationSetting>();
                    target.posCorrection.SetParent(target);
                }

                if (this.codeReader != null && !this.InnerSettings.Contains(codeReader))
                {
                    target.codeReader = this.codeReader.CreateClone<ImageProcessorCombinationSetting>();
                    target.codeReader.SetParent(target);
                }
            }
        }
    }
}
