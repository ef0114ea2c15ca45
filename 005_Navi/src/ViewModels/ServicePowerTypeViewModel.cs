/*
 * Backs a service screen that lists the board's power type options, records which one the operator
 * picks and whether device control data should be reset, and writes both through settingManager.
 * Initialize loads the options and the current power type. The bound list puts a prompt entry
 * first, so list index 0 means nothing chosen and index n maps to option n-1. The write command is
 * enabled only once a real option is chosen; InnerConfirm asks an extra question when the reset is
 * selected, and InnerWriteSetting performs the reset before setting the power type.
 */
using Livet;
using Livet.Commands;
using Livet.Messaging.Windows;
using static VeltaLor.SystemSettingUtility;
using LmCore.Session;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;

namespace Navi.ViewModels
{
    /// <summary>
    /// サービスメニュー・電源タイプ設定画面ビューモデル
    /// </summary>
    public class ServicePowerTypeViewModel : ServiceSystemSettingViewModelBase
    {
        #region 入力フィールド

        /// <summary>
        /// 初期化選択項目の選択状態
        /// </summary>
        private readonly bool[] _controlerInitSelection = new bool[2] { false, true };
        
        /// <summary>
        /// 設定値入力フィールド: 電源タイプ(オプション リスト インデックス)
        /// </summary>
        private int _powerTypeOptionIndex;

        /// <summary>
        /// 電源タイプ選択肢
        /// </summary>
        private VeltaLor.SystemSettingUtility.PowerTypeOption[] _powerTypeOptions;
        
        /// <summary>
        /// 電源タイプ選択肢リスト
        /// </summary>
        private IEnumerable<string> _powerTypeOptionList;

        /// <summary>
        /// 現在の電源タイプの表示名
        /// </summary>
        private string _currentPowerType = string.Empty;

        #endregion

        #region バインドプロパティ

        /// <summary>
        /// 初期化選択項目の選択状態: 装置制御データの初期化
        /// </summary>
        public bool IsInitControlerDataSelected
        {
            get { return _controlerInitSelection[0]; }
            set 
            { 
                // Index 0 holds the initialize choice and index 1 the keep choice; this setter
                // changes only its own slot and raises only its own change notification.
                _controlerInitSelection[0] = value;
                RaisePropertyChanged(nameof(IsInitControlerDataSelected));
            }
        }

        /// <summary>
        /// 初期化選択項目の選択状態: 装置制御データの保持
        /// </summary>
        public bool IsKeepControlerDataSelected
        {
            get { return _controlerInitSelection[1]; }
            set
            {
                _controlerInitSelection[1] = value;
                RaisePropertyChanged(nameof(IsKeepControlerDataSelected));
            }
        }

        /// <summary>
        /// 電源タイプ全リスト
        /// </summary>
        public IEnumerable<string> PowerTypeList
        {
            get { return _powerTypeOptionList; }
        }

        /// <summary>
        /// 設定値入力フィールド: 電源タイプ(オプション リスト インデックス)
        /// </summary>
        public int PowerTypeIndex
        {
            get { return _powerTypeOptionIndex; }
            set
            {
                // Stored without change notification or validation; CanWriteSetting reads the
                // field directly whenever the command is queried.
                _powerTypeOptionIndex = value;
            }
        }

        /// <summary>
        /// 修正前の電源タイプの表示名
        /// </summary>
        public string CurrentPowerType
        {
            get { return _currentPowerType; }
        }

        /// <summary>
        /// 修正前の電源タイプの番号
        /// </summary>
        private uint _currentPowerTypeNumber;
        public uint CurrentPowerTypeNumber
        {
            get { return _currentPowerTypeNumber; }
        }

        #endregion

        #region 設定項目

        #region 設定書込

        /// <summary>
        /// 設定を書き込む操作に使用されるコマンド。
        /// </summary>
        private ICommand _writeSettingCommand = null;

        #endregion

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ServicePowerTypeViewModel(BoardSystemSettingManager boardSystemSettingManager) : base(boardSystemSettingManager) { }

        /// <summary>
        /// 画面状態制御
        /// </summary>
        public override void Initialize()
        {
            try
            {
                base.Initialize();

                // 電源タイプを初期化
                _powerTypeOptions = settingManager.GetPowerTypeOptions();
                _powerTypeOptionList = CreatePowerTypeList(_powerTypeOptions);
                // Starts on the prompt entry, so no power type is preselected and the write
                // command stays disabled until the operator chooses one.
                _powerTypeOptionIndex = 0;

                // 初期表示
                _currentPowerType = settingManager.GetCurrentPowerType();
                _currentPowerTypeNumber = settingManager.GetCurrentPowerTypeNumber();
            }
            catch
            {
                settingManager.Disconnect();
                throw;
            }
        }

        /// <summary>
        /// 電源タイプ選択肢リストを生成する
        /// </summary>
        private IEnumerable<string> CreatePowerTypeList(VeltaLor.SystemSettingUtility.PowerTypeOption[] powerTypeOptions)
        {
            // The prompt string becomes element 0, shifting every option up by one; an empty
            // option array yields a list containing only the prompt.
            var result = new List<string>();

            // 未選択時のメッセージを初期値として加える
            result.Add(LmData.Properties.Resources.RES_SelectPowerType);
            foreach (var option in powerTypeOptions)
            {
                result.Add(option.DisplayName);
            }

            return result;
        }

        ~ServicePowerTypeViewModel()
        {
        }

        #region 設定書込

        /// <summary>
        /// 設定を書き込む操作に使用されるコマンド。
        /// </summary>
        public ICommand WriteSettingCommand
        {
            get
            {
                return CreateRelayCommand(ref _writeSettingCommand,
                    (p) => WriteSetting(),
                    (p) => CanWriteSetting());
            }
        }

        protected override void InnerWriteSetting()
        {
            // リンクキー：Null上書
            if (IsInitControlerDataSelected)
            {
                // Runs before the power type is checked and written, so the reset has already
                // happened if the else branch below throws.
                settingManager.InitControlerData();
            }

            // 電源タイプの値が変更されていたら書込
            if (0 < _powerTypeOptionIndex)
            {
                // Example: list index 2 selects _powerTypeOptions[1], the second option, because
                // index 0 is the prompt.
                var powerTypeOption = _powerTypeOptions[_powerTypeOptionIndex - 1];
                settingManager.SetPowerType(powerTypeOption.Type);
            }
            else
            {
                throw new Exception(LmData.Properties.Resources.RES_SelectPowerTypeError);
            }
        }

        protected override bool InnerConfirm()
        {
            // リンクキー初期化を行う場合の注意メッセージ。
            if (IsInitControlerDataSelected)
            {
                // When the reset is chosen, the operator confirms twice, first the reset warning
                // and then the power type write; cancelling the first skips the second.
                var isConfirmatedLinkKeyInit = ConfirmApplySetting(LmData.Properties.Resources.RES_ConfirmInitControler);
                if (!isConfirmatedLinkKeyInit)
                {
                    // 取消が選択された場合、処理を中断
                    return false;
                }
            }

            return ConfirmApplySetting(LmData.Properties.Resources.RES_ConfirmPowerTypeWriting);
        }
        #endregion

        #region 入力値チェック

        /// <summary>
        /// 設定書込操作を行えるかどうかを返す。
        /// </summary>
        /// <returns>設定書込操作を行えるかどうかを示す値。</returns>
        private bool CanWriteSetting()
        {
            // Only the prompt entry at index 0 disables the command.
            bool result = _powerTypeOptionIndex != 0;

            return result;
        }
        #endregion
    }
}
