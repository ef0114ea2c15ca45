/*
 * Holds the machine model chosen for editing, with its parameters, for screens to share and
 * observe. Setting the name looks the parameters up through MachineParameterProvider and raises
 * notifications for both properties.
 */
using LmCore.MarkingData;



namespace LmCore.Utility
{
    /// <summary>
    /// 編集画面における共有データを提供します。
    /// </summary>
    /// <remarks>画面間で共有されるデータをまとめて型安全に提供するためのクラスです。</remarks>
    public class SharedEditingContext : ObservableObject
    {
        #region フィールド

        private MachineParameters _currentMachineParameters;
        /// <summary>
        /// Starts as an empty name with no parameters. The parameters field is assigned only by the
        /// name setter.
        /// </summary>
        private string _currentMachineModelName = string.Empty;

        #endregion フィールド

        #region 構築・破棄

        public SharedEditingContext()
        {
        }

        #endregion 構築・破棄

        #region CurrentMachineModelName プロパティ

        /// <summary>
        /// マーカーのモデル名。
        /// </summary>
        public string CurrentMachineModelName
        {
            get
            {
                return this._currentMachineModelName;
            }
            set
            {
                var oldValue = this._currentMachineModelName;
                // Names differing only in case count as equal, so the stored casing, the
                // parameters and the notifications all stay unchanged.
                if (!StringHelper.CompareOrdinalIgnoreCase(oldValue, value))
                {
                    this._currentMachineModelName = value;
                    var f = MachineParameterProvider.GetInstance();
                    // Parameters are replaced before either notification, so handlers of both see
                    // a matching name and parameters.
                    this._currentMachineParameters = f.FindByModelName(value);
                    this.RaisePropertyChanged("CurrentMachineModelName");
                    this.RaisePropertyChanged("CurrentMachineParameters");
                }
            }
        }

        #endregion CurrentMachineModelName プロパティ

        #region CurrentMachineParameters プロパティ

        /// <summary>
        /// マーカーの機種情報。
        /// </summary>
        public MachineParameters CurrentMachineParameters
        {
            get
            {
                return this._currentMachineParameters;
            }
        }

        #endregion CurrentMachineParameters プロパティ
    }
}
