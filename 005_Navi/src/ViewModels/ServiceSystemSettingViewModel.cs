/*
 * Backs a service screen for swapping units. It shows the board's current model name, serial
 * number and lot for the head, the controller and, on models that have one, the Lunit, and lets
 * the operator pick a model type and overwrite any of those unit records. Initialize loads the
 * model type options and copies every current value into both the read-only current fields and the
 * editable fields, with all write flags cleared. Changing ModelTypeIndex refreshes the Lunit
 * section and the expected model names, and the setters for serials, lots and write flags validate
 * lengths per field. InnerWriteSetting can reset head data, always sets the model type and its
 * timing value, and writes only the flagged units.
 */
using Livet;
using Livet.Commands;
using Livet.Messaging.Windows;
using static VeltaLor.SystemSettingUtility;
using LmCore.Session;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Input;

namespace Navi.ViewModels
{
    /// <summary>
    /// サービスメニュー・機器情報設定画面ビューモデル
    ///     装備交換利用向けの設定画面
    /// </summary>
    public class ServiceSystemSettingViewModel : ServiceSystemSettingViewModelBase
    {
        #region 定数

        /// <summary>
        /// ロット番号の文字列長
        /// </summary>
        public const uint LotNumberLength = 4;

        /// <summary>
        /// 製造番号の文字列長
        /// </summary>
        public const uint SerialNumberLength = 10;

        #endregion

        /// <summary>
        /// 初期化選択項目の選択状態
        /// </summary>
        private readonly bool[] _headInitSelection = new bool[2] { false, true };

        /// <summary>
        /// 現在のヘッド機種名編集状態
        /// </summary>
        private string _currentModelNameHead = string.Empty;

        /// <summary>
        /// 現在の励起装置機種名編集状態
        /// </summary>
        private string _currentModelNameLunit = string.Empty;

        /// <summary>
        /// 現在のコントローラ機種名編集状態
        /// </summary>
        private string _currentModelNameController = string.Empty;

        /// <summary>
        /// 現在のヘッド製造番号編集状態
        /// </summary>
        private string _currentSerialHead = string.Empty;

        /// <summary>
        /// 現在の励起装置製造番号編集状態
        /// </summary>
        private string _currentSerialLunit = string.Empty;

        /// <summary>
        /// 現在のコントローラ製造番号編集状態
        /// </summary>
        private string _currentSerialController = string.Empty;

        /// <summary>
        /// 現在のヘッドロット番号編集状態
        /// </summary>
        private string _currentLotHead = string.Empty;

        /// <summary>
        /// 現在の励起装置ロット番号編集状態
        /// </summary>
        private string _currentLotLunit = string.Empty;

        /// <summary>
        /// 現在のコントローラロット番号編集状態
        /// </summary>
        private string _currentLotController = string.Empty;

        /// <summary>
        /// ヘッド機種名編集状態
        /// </summary>
        private string _modelNameHead = string.Empty;

        /// <summary>
        /// 励起装置機種名編集状態
        /// </summary>
        private string _modelNameLaunit = string.Empty;

        /// <summary>
        /// コントローラ機種名編集状態
        /// </summary>
        private string _modelNameController = string.Empty;

        /// <summary>
        /// 現在のヘッド製造番号編集状態
        /// </summary>
        private string _serialHead = string.Empty;

        /// <summary>
        /// 現在の励起装置製造番号編集状態
        /// </summary>
        private string _serialLunit = string.Empty;

        /// <summary>
        /// 現在のコントローラ製造番号編集状態
        /// </summary>
        private string _serialController = string.Empty;

        /// <summary>
        /// 現在のヘッドロット番号編集状態
        /// </summary>
        private string _lotHead = string.Empty;

        /// <summary>
        /// 現在の励起装置ロット番号編集状態
        /// </summary>
        private string _lotLunit = string.Empty;

        /// <summary>
        /// 現在のコントローラロット番号編集状態
        /// </summary>
        private string _lotController = string.Empty;

        /// <summary>
        /// ヘッド機種名書込可否
        /// </summary>
        private bool _isHeadDataWritten = false;
        /// <summary>
        /// The two choices are kept mutually exclusive: setting either one writes its own slot and
        /// the opposite value into the other slot, but only the property being set raises a change
        /// notification.
        /// </summary>
        public bool IsInitHeadDataSelected
        {
            get { return _headInitSelection[0]; }
            set 
            { 
                _headInitSelection[0] = value;
                _headInitSelection[1] = !value;
                RaisePropertyChanged(nameof(IsInitHeadDataSelected));
            }
        }

        /// <summary>
        /// 初期化選択項目の選択状態: 装置制御データの保持
        /// </summary>
        public bool IsKeepHeadDataSelected
        {
            get { return _headInitSelection[1]; }
            set
            {
                _headInitSelection[1] = value;
                _headInitSelection[0] = !value;
                RaisePropertyChanged(nameof(IsKeepHeadDataSelected));
            }
        }


        /// <summary>
        /// 現在のヘッド機種名編集状態
        /// </summary>
        public string CurrentModelNameHead
        {
            // InitializeTable writes these backing fields directly, bypassing the private setters,
            // and the values are only displayed.
            private set { SetPropertyValue(value, ref _currentModelNameHead); }
            get { return _currentModelNameHead; }
        }

        /// <summary>
        /// 現在の励起装置機種名編集状態
        /// </summary>
        public string CurrentModelNameLunit
        {
            private set { SetPropertyValue(value, ref _currentModelNameLunit); }
            get { return _currentModelNameLunit; }
        }

        /// <summary>
        /// 現在のコントローラ機種名編集状態
        /// </summary>
        public string CurrentModelNameController
        {
            private set { SetPropertyValue(value, ref _currentModelNameController); }
            get { return _currentModelNameController; }
        }

        /// <summary>
        /// 現在のヘッド製造番号編集状態
        /// </summary>
        public string CurrentSerialHead
        {
            private set { SetPropertyValue(value, ref _currentSerialHead); }
            get { return _currentSerialHead; }
        }

        /// <summary>
        /// 現在の励起装置製造番号編集状態
        /// </summary>
        public string CurrentSerialLunit
        {
            private set { SetPropertyValue(value, ref _currentSerialLunit); }
            get { return _currentSerialLunit; }
        }

        /// <summary>
        /// 現在のコントローラ製造番号編集状態
        /// </summary>
        public string CurrentSerialController
        {
            private set { SetPropertyValue(value, ref _currentSerialController); }
            get { return _currentSerialController; }
        }

        /// <summary>
        /// 現在のヘッドロット番号編集状態
        /// </summary>
        public string CurrentLotHead
        {
            private set { SetPropertyValue(value, ref _currentLotHead); }
            get { return _currentLotHead; }
        }

        /// <summary>
        /// 現在の励起装置ロット番号編集状態
        /// </summary>
        public string CurrentLotLunit
        {
            private set { SetPropertyValue(value, ref _currentLotLunit); }
            get { return _currentLotLunit; }
        }

        /// <summary>
        /// 現在のコントローラロット番号編集状態
        /// </summary>
        public string CurrentLotController
        {
            private set { SetPropertyValue(value, ref _currentLotController); }
            get { return _currentLotController; }
        }

        /// <summary>
        /// ヘッド機種名書込可否
        /// </summary>
        public bool IsHeadDataWritten
        {
            get { return _isHeadDataWritten; }
            set
            {
                // Toggling the flag revalidates this unit's serial and lot at once, so checking it
                // with short or empty values shows errors immediately and unchecking clears them.
                SetPropertyValue(value, ref _isHeadDataWritten);

                // Mark-yハード仕様ではヘッド/各情報は同時書込が必要なため
                // 全てのフィールドの検証を行う
                ValidateSerialNumber(value, _serialHead, nameof(SerialHead));
                ValidateLotNumber(value, _lotHead, nameof(LotHead));
            }
        }

        /// <summary>
        /// 励起装置機種名書込可否
        /// </summary>
        private bool _isLunitDataWritten = false;
        public bool IsLunitDataWritten
        {
            get { return _isLunitDataWritten; }
            set
            {
                // Same immediate revalidation, applied to the Lunit serial and lot.
                SetPropertyValue(value, ref _isLunitDataWritten);

                // Mark-yハード仕様ではヘッド/各情報は同時書込が必要なため
                // 全てのフィールドの検証を行う
                ValidateSerialNumber(value, _serialLunit, nameof(SerialLunit));
                ValidateLotNumber(value, _lotLunit, nameof(LotLunit));
            }
        }

        /// <summary>
        /// コントローラ機種名書込可否
        /// </summary>
        private bool _isControllerDataWritten = false;
        public bool IsControllerDataWritten
        {
            get { return _isControllerDataWritten; }
            set
            {
                // Same immediate revalidation, applied to the controller serial and lot.
                SetPropertyValue(value, ref _isControllerDataWritten);

                // Mark-yハード仕様ではヘッド/各情報は同時書込が必要なため
                // 全てのフィールドの検証を行う
                ValidateSerialNumber(value, _serialController, nameof(SerialController));
                ValidateLotNumber(value, _lotController, nameof(LotController));
            }
        }

        /// <summary>
        /// ヘッド機種名設定値
        /// </summary>
        public string ModelNameHead
        {
            private set { SetPropertyValue(value, ref _modelNameHead); }
            get { return _modelNameHead; }
        }

        /// <summary>
        /// ヘッド機種名設定値: Lunit付帯モデルの場合の励起装置機種名
        /// </summary>
        public string ModelNameLunit
        {
            private set { SetPropertyValue(value, ref _modelNameLaunit); }
            get { return _modelNameLaunit; }
        }

        /// <summary>
        /// 表示専用項目: 機種タイプごとに想定されるコントローラ機種名
        /// </summary>
        public string ModelNameController
        {
            // Filled only by UpdateExpectedUnitModelName from the selected model type;
            // InnerWriteSetting does not write it.
            private set { SetPropertyValue(value, ref _modelNameController); }
            get { return _modelNameController; }
        }

        /// <summary>
        /// 設定値入力フィールド: ヘッド製造番号
        /// </summary>
        public string SerialHead
        {
            get { return _serialHead; }
            // Null becomes empty and text is uppercased before storing; the length check then uses
            // the unit's current write flag, so an unchecked unit never shows an error here.
            set
            {
                // 大文字に変換する。
                if (value != null)
                {
                    value = value.ToUpper();
                }
                else
                {
                    value = string.Empty;
                }

                SetPropertyValue(value, ref _serialHead);
                ValidateSerialNumber(_isHeadDataWritten, value, nameof(SerialHead));
            }
        }

        /// <summary>
        /// 設定値入力フィールド: 励起装置製造番号
        /// </summary>
        public string SerialLunit
        {
            get { return _serialLunit; }
            set
            {
                // 大文字に変換する。
                if (value != null)
                {
                    value = value.ToUpper();
                }
                else
                {
                    value = string.Empty;
                }

                SetPropertyValue(value, ref _serialLunit);
                ValidateSerialNumber(_isLunitDataWritten, value, nameof(SerialLunit));
            }
        }

        /// <summary>
        /// 設定値入力フィールド: コントローラ製造番号
        /// </summary>
        public string SerialController
        {
            get { return _serialController; }
            set
            {
                // 大文字に変換する。
                if (value != null)
                {
                    value = value.ToUpper();
                }
                else
                {
                    value = string.Empty;
                }

                SetPropertyValue(value, ref _serialController);
                ValidateSerialNumber(_isControllerDataWritten, value, nameof(SerialController));
            }
        }

        /// <summary>
        /// 設定値入力フィールド: ヘッドロット番号
        /// </summary>
        public string LotHead
        {
            get { return _lotHead; }
            // Lot fields follow the same pattern but must be exactly LotNumberLength (4)
            // characters when their unit's flag is set.
            set
            {
                // 大文字に変換する。
                if (value != null)
                {
                    value = value.ToUpper();
                }
                else
                {
                    value = string.Empty;
                }

                SetPropertyValue(value, ref _lotHead);
                ValidateLotNumber(_isHeadDataWritten, value, nameof(LotHead));
            }
        }

        /// <summary>
        /// 設定値入力フィールド: 励起装置ロット番号
        /// </summary>
        public string LotLunit
        {
            get { return _lotLunit; }
            set
            {
                // 大文字に変換する。
                if (value != null)
                {
                    value = value.ToUpper();
                }
                else
                {
                    value = string.Empty;
                }

                SetPropertyValue(value, ref _lotLunit);
                ValidateLotNumber(_isLunitDataWritten, value, nameof(LotLunit));
            }
        }

        /// <summary>
        /// 設定値入力フィールド: コントローラロット番号
        /// </summary>
        public string LotController
        {
            get { return _lotController; }
            set
            {
                // 大文字に変換する。
                if (value != null)
                {
                    value = value.ToUpper();
                }
                else
                {
                    value = string.Empty;
                }

                SetPropertyValue(value, ref _lotController);
                ValidateLotNumber(_isControllerDataWritten, value, nameof(LotController));
            }
        }

        /// <summary>
        /// 励起装置の入力有無（機種タイプが、Lunit付帯モデルかどうか）
        /// </summary>
        private bool _lunitEnable;
        public bool LunitEnable
        {
            get { return _lunitEnable; }
            private set
            {
                // Set from HasLunit, either in InitializeTable for the board's current model or in
                // UpdateLunitDisplay for the selected one.
                SetPropertyValue(value, ref _lunitEnable);
            }
        }

        /// <summary>
        /// 機種タイプ選択肢のインデックス
        /// </summary>
        private int _modelTypeOptionIndex;

        /// <summary>
        /// 機種タイプ選択肢
        /// </summary>
        private VeltaLor.SystemSettingUtility.ModelTypeOption[] _modelTypeOptions;

        /// <summary>
        /// 機種タイプ選択肢リスト
        /// </summary>
        private IEnumerable<string> _modelTypeOptionList;

        /// <summary>
        /// Holds the prompt entry followed by each option's display name, so list positions are one
        /// ahead of _modelTypeOptions.
        /// </summary>
        public IEnumerable<string> ModelTypeList
        {
            get { return _modelTypeOptionList; }
        }

        /// <summary>
        /// モデルオプションリストのインデックス値
        /// </summary>
        public int ModelTypeIndex
        {
            get
            {
                return _modelTypeOptionIndex;
            }

            set
            {
                // Order matters: UpdateLunitDisplay reads the new index together with the old
                // LunitEnable before changing it, and UpdateExpectedUnitModelName then fills model
                // names for the same selection. Both do nothing at index 0, so returning to the
                // prompt keeps the previous model names and Lunit state.
                _modelTypeOptionIndex = value;
                UpdateLunitDisplay();
                UpdateExpectedUnitModelName();
            }
        }

        /// <summary>
        /// 励起装置性能の入力欄の表示を更新
        /// </summary>
        private void UpdateLunitDisplay()
        {
            if (0 < _modelTypeOptionIndex)
            {
                // Index n maps to option n-1 because list entry 0 is the prompt.
                var modelType = _modelTypeOptions[_modelTypeOptionIndex - 1].Type;

                // Example: switching from a Lunit model to one without saves serial, lot and flag
                // into the _last fields, then clears the inputs; switching back restores them
                // because LunitEnable went from false to true. Moving between two Lunit models
                // leaves the inputs untouched.
                var lastLunitEnable = LunitEnable;
                if (lastLunitEnable)
                {
                    // 現在のLunit設定値を保存する
                    _lastSerialLunit = SerialLunit;
                    _lastLotLunit = LotLunit;
                    _lastIsLunitDataWritten = IsLunitDataWritten;
                }

                // 入力欄の表示を更新する
                LunitEnable = settingManager.HasLunit(modelType);

                // The setters revalidate as they go; the last assignment sets the write flag false
                // and revalidates both fields, which removes any Lunit errors the first two
                // assignments may have added.
                if (!LunitEnable)
                {
                    // 入力欄の値をクリア
                    SerialLunit = string.Empty;
                    LotLunit = string.Empty;
                    IsLunitDataWritten = false; // これはバインドしていない
                }
                else if (LunitEnable != lastLunitEnable)
                {
                    // ユーザの以前の入力値があれば復元する
                    SerialLunit = _lastSerialLunit;
                    LotLunit = _lastLotLunit;
                    // Restoring the write flag last revalidates the restored serial and lot
                    // against it.
                    IsLunitDataWritten = _lastIsLunitDataWritten; // これはバインドしていない
                }
            }
        }

        /// <summary>
        /// 機種タイプの選択肢にしたがって現在のタイプで有効となる型名を表示する。
        /// 参考情報として表示するのみで、編集は無効とする。
        /// </summary>
        private void UpdateExpectedUnitModelName()
        {
            if (0 < _modelTypeOptionIndex)
            {
                var modelType = _modelTypeOptions[_modelTypeOptionIndex - 1].Type;
                var unitModel = settingManager.GetModelNames(modelType);
                // A null result from GetModelNames, or a null name inside it, becomes an empty
                // string, so these assignments never store null.
                ModelNameController = unitModel?.ControllerName ?? string.Empty;
                ModelNameHead = unitModel?.HeadName ?? string.Empty;
                ModelNameLunit = unitModel?.LunitName ?? string.Empty;
            }
        }

        #region 設定項目

        /// <summary>
        /// 設定を書き込む操作に使用されるコマンド。
        /// </summary>
        private ICommand _writeSettingCommand = null;


        #endregion

        // Lunit入力欄非表示になった時の入力値を保管する
        private string _lastSerialLunit = string.Empty;
        /// <summary>
        /// These start empty, so enabling the Lunit section with no earlier Lunit entry restores
        /// blank inputs and a cleared write flag.
        /// </summary>
        private string _lastLotLunit = string.Empty;
        private bool _lastIsLunitDataWritten = false;

        #region コンストラクタ
        public ServiceSystemSettingViewModel(BoardSystemSettingManager boardSystemSettingManager) : base(boardSystemSettingManager) { }
        #endregion

        #region 画面状態制御

        public override void Initialize()
        {
            try
            {
                base.Initialize();

                // 機種タイプリストを初期化
                _modelTypeOptions = settingManager.GetModelTypeOptions();
                _modelTypeOptionList = CreateModelTypeList(_modelTypeOptions);
                // Starts on the prompt entry, so CanWriteSetting returns false until a model type
                // is chosen; until then LunitEnable reflects the board's current model, not a
                // selection.
                _modelTypeOptionIndex = 0;

                // 機器情報を読み込み初期化する
                InitializeTable();
            }
            catch
            {
                settingManager.Disconnect();
                throw;
            }
        }

        /// <summary>
        /// モデルオプションリストを生成する
        /// </summary>
        /// <returns>モデルオプションリスト</returns>
        private IEnumerable<string> CreateModelTypeList(VeltaLor.SystemSettingUtility.ModelTypeOption[] modelTypeOptions)
        {
            // An empty option array yields a list containing only the prompt, leaving no
            // selectable model type.
            var result = new List<string>();

            // 未選択時のメッセージを初期値として加える
            result.Add(LmData.Properties.Resources.RES_SelectModelType);
            foreach (var option in modelTypeOptions)
            {
                result.Add(option.DisplayName);
            }

            return result;
        }

        /// <summary>
        /// テーブルをボード値で初期化する
        /// </summary>
        private void InitializeTable()
        {
            // 現在値を読み込みます
            var modelType = settingManager.GetCurrentModelType();
            // Lunit values are read only when the current model has a Lunit; otherwise the Lunit
            // fields keep their initial empty strings.
            _lunitEnable = settingManager.HasLunit(modelType);
            _currentModelNameHead = settingManager.GetCurrentHeadModelName();
            _currentModelNameController = settingManager.GetCurentControllerModelName();
            if (_lunitEnable)
            {
                _currentModelNameLunit = settingManager.GetCurrentLunitModelName();
            }

            _currentSerialHead = settingManager.GetCurrentHeadSerialNumber();
            // The controller's serial and lot are the board's main values, the same ones
            // InnerWriteSetting writes with SetMainSerialNumber and SetMainLot.
            _currentSerialController = settingManager.GetCurrentMainSerialNumber();
            if (_lunitEnable)
            {
                _currentSerialLunit = settingManager.GetCurrentLunitSerialNumber();
            }

            _currentLotHead = settingManager.GetCurrentHeadLot();
            _currentLotController = settingManager.GetCurrentMainLot();
            if (_lunitEnable)
            {
                _currentLotLunit = settingManager.GetCurrentLunitLot();
            }

            // 画面の編集項目を初期化し、ボードから読み込んだ値を設定します。
            _modelNameHead = _currentModelNameHead;
            _modelNameController = _currentModelNameController;
            if (_lunitEnable)
            {
                _modelNameLaunit = _currentModelNameLunit;
            }

            // Serial and lot inputs start equal to the board values, so checking a unit without
            // editing writes its current serial and lot back.
            _serialHead = _currentSerialHead;
            _serialController = _currentSerialController;
            if (_lunitEnable)
            {
                _serialLunit = _currentSerialLunit;
            }

            _lotHead = _currentLotHead;
            _lotController = _currentLotController;
            if (_lunitEnable)
            {
                _lotLunit = _currentLotLunit;
            }

            // 初期化時には、すべての機器情報データを書込対象外とする
            _isControllerDataWritten = false;
            // Writing the fields directly skips the setters, so no validation runs and no errors
            // exist when the screen opens.
            _isHeadDataWritten = false;
            _isLunitDataWritten = false;
        }

        ~ServiceSystemSettingViewModel()
        {
        }

        #endregion

        #region 設定書込

        /// <summary>
        /// 設定を書き込む操作に使用されるコマンド。
        /// </summary>
        public ICommand WriteSettingCommand
        {
            get
            {
                // Execute calls WriteSetting and can-execute calls CanWriteSetting, which reruns
                // all six length checks each time it is queried.
                return CreateRelayCommand(ref _writeSettingCommand,
                    (p) => WriteSetting(),
                    (p) => CanWriteSetting());
            }
        }

        #endregion

        #region 入力値チェック

        /// <summary>
        /// 設定書込操作を行えるかどうかを返す。
        /// </summary>
        /// <returns>設定書込操作を行えるかどうかを示す値。</returns>
        private bool CanWriteSetting()
        {
            // ここは、重複して操作が可能としており、単純に各エリアが設定可能かどうかのみを検査しています。
            bool result = 0 < _modelTypeOptionIndex;
            // Running all six validations here keeps errors current even for changes that bypassed
            // the setters, such as the direct field writes in InitializeTable. Example: head
            // checked with a 9-character serial adds an error on SerialHead, so the method returns
            // false even with a model type chosen.
            ValidateSerialNumber(_isHeadDataWritten, _serialHead, nameof(SerialHead));
            ValidateLotNumber(_isHeadDataWritten, _lotHead, nameof(LotHead));
            ValidateSerialNumber(_isLunitDataWritten, _serialLunit, nameof(SerialLunit));
            ValidateLotNumber(_isLunitDataWritten, _lotLunit, nameof(LotLunit));
            ValidateSerialNumber(_isControllerDataWritten, _serialController, nameof(SerialController));
            ValidateLotNumber(_isControllerDataWritten, _lotController, nameof(LotController));

            return result && !HasErrors;
        }

        protected override void InnerWriteSetting()
        {
            // Refuses to write while the prompt entry is selected, independent of CanWriteSetting.
            if (0 >= _modelTypeOptionIndex)
            {
                throw new Exception(LmData.Properties.Resources.RES_SelectModelTypeError);
            }

            var modelType = _modelTypeOptions[_modelTypeOptionIndex - 1];
            // hasLunit comes from the selected model type, not LunitEnable, so a Lunit reset or
            // write happens only when the model being written has a Lunit.
            var hasLunit = settingManager.HasLunit(modelType.Type);

            if (IsInitHeadDataSelected)
            {
                // The head reset, and the Lunit reset for Lunit models, run before the model type
                // or any unit record is written.
                settingManager.InitHeadData();
                if(hasLunit)
                {
                    settingManager.InitLunitData();
                }
            }

            // Mark-yのハードからは、型名の指定になっているので、機種タイプから逆引きする
            settingManager.SetModelType(modelType.Type);

            // チェックが入っている項目の場合のみ、書き込みを行います。(強制上書き)
            if (IsControllerDataWritten)
            {
                // Serial and lot are written as a pair for each flagged unit; both were
                // length-checked by CanWriteSetting before the command could run.
                settingManager.SetMainSerialNumber(SerialController);
                settingManager.SetMainLot(LotController);
            }

            if (IsHeadDataWritten)
            {
                settingManager.SetHeadSerialNumber(SerialHead);
                settingManager.SetHeadLot(LotHead);
            }

            // Lunit values are skipped when the selected model has no Lunit even if the flag is
            // set; UpdateLunitDisplay clears the flag in that case when the selection changes.
            if (hasLunit && IsLunitDataWritten)
            {
                settingManager.SetLunitSerialNumber(SerialLunit);
                settingManager.SetLunitLot(LotLunit);
            }

            // Galvanoバージョンは機種タイプに1対1で割り当てられている制御情報(制御可能ゲイン上書き用情報)
            settingManager.SetGalvanoVersion(modelType.TimingFix);
        }

        /// <summary>
        /// With a head reset selected, the warning text depends on LunitEnable, which follows the
        /// selected model type once one is chosen; cancelling that warning skips the final
        /// confirmation.
        /// </summary>
        protected override bool InnerConfirm()
        {
            // ヘッド内蔵モデルの場合のヘッド初期化確認
            if (IsInitHeadDataSelected)
            {
                // ヘッド内蔵モデルの場合
                string resource = LunitEnable ?
                    LmData.Properties.Resources.RES_ConfirmInitHeadLunit :
                    LmData.Properties.Resources.RES_ConfirmInitHead;

                var isHeadConfirmatedLinkKeyInit = ConfirmApplySetting(resource);
                if (!isHeadConfirmatedLinkKeyInit)
                {
                    // 取消が選択された場合、処理を中断
                    return false;
                }
            }

            // 設定情報書込の確認メッセージを表示
            return ConfirmApplySetting(LmData.Properties.Resources.RES_ConfirmSystemSettingWriting);
        }

        /// <summary>
        /// An unchecked unit always has its error cleared whatever the text; a checked one needs
        /// exactly 4 characters, so "A1B2" passes while "A1B" or an empty string fails. Only the
        /// length is checked, not which characters are used.
        /// </summary>
        private void ValidateLotNumber(bool isWritable, string value, string propertyName)
        {
            // 書込入力の確認でロット番号の文字列長チェック
            if (isWritable && LotNumberLength != Math.Max(0, value?.Length ?? 0))
            {
                // エラー設定
                AddError(propertyName, LmData.Properties.Resources.RES_InvalidSerialOrLotNumber);
            }
            else
            {
                // エラー解除
                RemoveError(propertyName);
            }
        }

        /// <summary>
        /// Same rule as ValidateLotNumber but with SerialNumberLength (10); both use the same error
        /// message resource, so the message does not say which of the two fields failed.
        /// </summary>
        private void ValidateSerialNumber(bool isWritable, string value, string propertyName)
        {
            // 書込入力の確認で製造番号の文字列長チェック
            if (isWritable && SerialNumberLength != Math.Max(0, value?.Length ?? 0))
            {
                // エラー設定
                AddError(propertyName, LmData.Properties.Resources.RES_InvalidSerialOrLotNumber);
            }
            else
            {
                // エラー解除
                RemoveError(propertyName);
            }
        }
        #endregion
    }
}
