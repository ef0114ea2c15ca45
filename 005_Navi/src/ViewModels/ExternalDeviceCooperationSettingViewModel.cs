/*
 * Backs the external device cooperation page of the environment settings. UpdateLimitations reads
 * the function-limit checker, and for search also the host's online state, into the Allow flags.
 * InternalRefreshContents then takes the image processor, code reader and displacement sensor
 * settings from the edited environment setting. Any section whose flag is false, or that has no
 * setting, gets null, so the flags must be updated before contents are refreshed. The search
 * command opens a device search dialog whose selection is written into the shown image processor
 * setting's code reader.
 */
using System;
using System.Windows;
using System.Windows.Input;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using Navi.Commands;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 環境設定 ⇒ 周辺機器連携設定ViewModel
    /// </summary>
    public class ExternalDeviceCooperationSettingViewModel : EnvironmentSettingViewModelBase
    {
        #region Property

        /// <summary>
        /// Null when the image processor option is not allowed or no environment setting is given.
        /// </summary>
        private ImageProcessorSetting imageProcessor = null;
        /// <summary>画像処理ユニット設定を取得、設定します。</summary>
        public ImageProcessorSetting ImageProcessor
        {
            get => this.imageProcessor;
            private set => this.SetPropertyValue(value, ref this.imageProcessor, "ImageProcessor");
        }
        private CodeReaderConnectionSetting codeReader = null;
        /// <summary>コードリーダー接続設定を取得、設定します。</summary>
        public CodeReaderConnectionSetting CodeReader
        {
            get => this.codeReader;
            private set => this.SetPropertyValue(value, ref this.codeReader, "CodeReader");
        }
        private ExternalDisplacementSensorSetting displacementSensor = null;
        /// <summary>変位センサー接続設定を取得、設定します。</summary>
        public ExternalDisplacementSensorSetting DisplacementSensor
        {
            get => this.displacementSensor;
            private set => this.SetPropertyValue(value, ref this.displacementSensor, "DisplacementSensor");
        }

        /// <summary>
        /// Defaults to false, so until UpdateLimitations runs the matching section refreshes to
        /// null.
        /// </summary>
        private bool allowImageProcessor = false;
        /// <summary>外部装置の標準オプションである画像処理ユニットが使用可能かどうかを示すフラグを取得または設定します。</summary>
        public bool AllowImageProcessor
        {
            get => this.allowImageProcessor;
            private set => this.SetPropertyValue(value, ref this.allowImageProcessor, "AllowImageProcessor");
        }
        private bool allowCodeReader = false;
        /// <summary>外部装置の標準オプションであるコードリーダー接続が使用可能かどうかを示すフラグを取得または設定します。</summary>
        public bool AllowCodeReader
        {
            get => this.allowCodeReader;
            private set => this.SetPropertyValue(value, ref this.allowCodeReader, "AllowCodeReader");
        }
        private bool allowDisplacementSensor = false;
        /// <summary>外部装置の標準オプションである変位センサー接続が使用可能かどうかを示すフラグを取得または設定します。</summary>
        public bool AllowDisplacementSensor
        {
            get => this.allowDisplacementSensor;
            private set => this.SetPropertyValue(value, ref this.allowDisplacementSensor, "AllowDisplacementSensor");
        }
        private bool allowSearchExternalDevice = false;
        /// <summary>
        /// 外部装置探索をサポートするかどうかを取得または設定します。
        /// </summary>
        public bool AllowSearchExternalDevice
        {
            get => this.allowSearchExternalDevice;
            private set => this.SetPropertyValue(value, ref this.allowSearchExternalDevice, "AllowSearchExternalDevice");
        }

        /// <summary>
        /// 外部装置探索コマンドを発行する。
        /// </summary>
        private ICommand searchExternalDeviceCommand;
        /// <summary>外部装置探索コマンドを取得する。</summary>
        public ICommand SearchExternalDeviceCommand
        {
            get
            {
                // SearchExternalDevice runs with no can-execute check; AllowSearchExternalDevice
                // is exposed separately for binding.
                return this.CreateRelayCommand(ref this.searchExternalDeviceCommand, p => this.SearchExternalDevice());
            }
        }

        #endregion
        #region Constructor

        /// <summary>
        ///     インスタンスを生成する。
        /// </summary>
        public ExternalDeviceCooperationSettingViewModel()
            : base()
        {
        }

        #endregion
        #region Method

        /// <summary>画面表示の初期化時に行う制限のチェックを行う。</summary>
        internal override void UpdateLimitations()
        {
            // 機能制限
            this.AllowImageProcessor = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_IMAGEPROCESSOR);
            this.AllowCodeReader = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_CODEREADER);
            // The displacement sensor needs both keys, the external sensor and the board-mounted
            // sensor type; if either is unsupported the flag is false.
            this.AllowDisplacementSensor = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.ExternalDisplacementSensor) &&
                                           FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.DisplacementSensorType); // ボード搭載の利用可否を示す拡張項目
            // Search also requires the selected host to be online; the value is taken when
            // UpdateLimitations runs.
            this.AllowSearchExternalDevice = SelectedHostHolder.IsOnline && FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.ExternalDeviceSearch);
        }

        /// <summary>表示内容を更新する。</summary>
        /// <param name="env">表示内容の更新対象の環境設定</param>
        protected override void InternalRefreshContents(EnvironmentSetting env)
        {
            // All three sections are refreshed on every call, each reading its own Allow flag.
            this.RefreshImageProcessor(env);
            this.RefreshCodeReader(env);
            this.RefreshExternalDisplacementSensor(env);
        }

        /// <summary>画像処理ユニット設定を更新する。</summary>
        /// <param name="env">更新対象の環境設定　※nullの場合は初期化</param>
        private void RefreshImageProcessor(EnvironmentSetting env)
        {
            // Example: with AllowImageProcessor false the result is null even when a setting
            // exists. With the flag true and env null the result is also null; with the flag true
            // and an env it is that env's combination setting.
            this.ImageProcessor = (this.AllowImageProcessor) ? (env?.ImageProcessorCombinationSetting) : (null);
        }

        /// <summary>コードリーダー接続設定を更新する。</summary>
        /// <param name="env">更新対象の環境設定　※nullの場合は初期化</param>
        private void RefreshCodeReader(EnvironmentSetting env)
        {
            this.CodeReader = (this.AllowCodeReader) ? (env?.CodeReaderConnectionSetting) : (null);
        }

        /// <summary>外部変位センサー接続設定を更新する。</summary>
        /// <param name="env">更新対象の環境設定　※nullの場合は初期化</param>
        private void RefreshExternalDisplacementSensor(EnvironmentSetting env)
        {
            this.DisplacementSensor = (this.AllowDisplacementSensor) ? (env?.ExternalDisplacementSensor) : (null);
        }

        #region サーバ探索
        /// <summary>
        /// サーバ探索を行います。
        /// </summary>
        private void SearchExternalDevice()
        {
            using (var viewModel = new ExternalDeviceSearchViewModel())
            {
                // The callback handles only selections made for the code reader type, compared by
                // display name; other processor types are ignored.
                viewModel.EditCommand = (ExternalDeviceViewModel selected, string processorType) =>
                {
                    if (processorType.Equals(ImageProcessorTargetType.CodeReader.GetDisplayName()))
                    {
                        // Model type, IP address and command port go into the current
                        // ImageProcessor's code reader, with the port cast to int.
                        this.ImageProcessor.CodeReader.ImageProcessorType = selected.ModelType;
                        this.ImageProcessor.CodeReader.IPAddress = selected.IpAddress;
                        this.ImageProcessor.CodeReader.PortAbr = (int)selected.CommandPort;
                    }
                };

                // The search view model is disposed when the using block ends, after RaiseMessage
                // returns.
                var message = new GenericInteractionMessage<object>(viewModel);
                this.RaiseMessage("MK_ShowExternalDeviceSearchDialog", message);
            }
        }

        #endregion サーバ探索
        #endregion
    }
}
