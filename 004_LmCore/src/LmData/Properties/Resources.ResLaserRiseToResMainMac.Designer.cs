namespace LmData.Properties {
    using System;
    
    
    public partial class Resources {

        /// <summary>
        ///   レーザー ライズ調整 (Laser Rise Adjustment) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserRiseAdjustmentName {
            get {
                return ResourceManager.GetString("RES_LaserRiseAdjustmentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レーザー起動時調整 (Laser Startup Tuning) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserStartupTuningName {
            get {
                return ResourceManager.GetString("RES_LaserStartupTuningName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レーザー 停止(Laser Stop) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserStopButton {
            get {
                return ResourceManager.GetString("RES_LaserStopButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レーザーロット名 (Laser Unit Lot)  に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserUnitLotName {
            get {
                return ResourceManager.GetString("RES_LaserUnitLotName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レーザー ユニット シリアル (Laser Unit Serial) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserUnitSerialName {
            get {
                return ResourceManager.GetString("RES_LaserUnitSerialName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レーザー温度 (Laser Temperature) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserUnitTemperature {
            get {
                return ResourceManager.GetString("RES_LaserUnitTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レーザーバージョン名 (Laser Unit Version) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LaserUnitVersionName {
            get {
                return ResourceManager.GetString("RES_LaserUnitVersionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定したレイヤーはありません。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LayerTypeNotFound {
            get {
                return ResourceManager.GetString("RES_LayerTypeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Lcp 差し替え (黒) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Lcp_Black {
            get {
                return ResourceManager.GetString("RES_Lcp_Black", resourceCulture);
            }
        }
        
        /// <summary>
        ///   左一重引用符 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LeftSingleQuotationMarkName {
            get {
                return ResourceManager.GetString("RES_LeftSingleQuotationMarkName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   大きさ に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Length {
            get {
                return ResourceManager.GetString("RES_Length", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライト1輝度 (Light1 Brightness) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Light1BrightnessName {
            get {
                return ResourceManager.GetString("RES_Light1BrightnessName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライト2輝度 (Light2 Brightness) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Light2BrightnessName {
            get {
                return ResourceManager.GetString("RES_Light2BrightnessName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   光り に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LightName {
            get {
                return ResourceManager.GetString("RES_LightName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オブジェクトを作成する に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LineElementName {
            get {
                return ResourceManager.GetString("RES_LineElementName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   は に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LineFirstRowFormat {
            get {
                return ResourceManager.GetString("RES_LineFirstRowFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定した直線のタイプはありません。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LineTypeNotFound {
            get {
                return ResourceManager.GetString("RES_LineTypeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   位置 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_Location {
            get {
                return ResourceManager.GetString("RES_Location", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ロゴ変換ダイアログ に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LogoConvertDialog {
            get {
                return ResourceManager.GetString("RES_LogoConvertDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ロゴ変換警告見出し に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LogoConvertWarningHeader {
            get {
                return ResourceManager.GetString("RES_LogoConvertWarningHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ロゴファイル に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LogoFile {
            get {
                return ResourceManager.GetString("RES_LogoFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ロゴフィル角度 (Logo Fill Angle) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LogoFillAngleName {
            get {
                return ResourceManager.GetString("RES_LogoFillAngleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ロゴ プリセットOFF (Logo Presets OFF) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LogoPresetsOFF {
            get {
                return ResourceManager.GetString("RES_LogoPresetsOFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルックアップ リスト に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LookupList {
            get {
                return ResourceManager.GetString("RES_LookupList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルックアップリスト品番 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LookupListItemNo {
            get {
                return ResourceManager.GetString("RES_LookupListItemNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   参照表オブジェクト に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LookupTextObjectName {
            get {
                return ResourceManager.GetString("RES_LookupTextObjectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   直径の下限 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LowerDiameter {
            get {
                return ResourceManager.GetString("RES_LowerDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   有効な変位の下限 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LowerValidDisplacementName {
            get {
                return ResourceManager.GetString("RES_LowerValidDisplacementName", resourceCulture);
            }
        }
        
        public static string RES_LPABR30AutoTuningFaildMessage {
            get {
                return ResourceManager.GetString("RES_LPABR30AutoTuningFaildMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   LPABR30 自動調整ヘルプ (LPABR30 Auto Tuning Help) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30AutoTurningHelp {
            get {
                return ResourceManager.GetString("RES_LPABR30AutoTurningHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 ブラックレベル (LPABR30 Black Level) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30BlackLevel {
            get {
                return ResourceManager.GetString("RES_LPABR30BlackLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 セル数XY (LPABR30 Cell Count : X   Y) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30CellCountXY {
            get {
                return ResourceManager.GetString("RES_LPABR30CellCountXY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 セルサイズ (LPABR30 Cell Size) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30CellSize {
            get {
                return ResourceManager.GetString("RES_LPABR30CellSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 コードサイズXY (LPABR30 Code Size : X   Y) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30CodeSizeXY {
            get {
                return ResourceManager.GetString("RES_LPABR30CodeSizeXY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 リーダーとの接続が切れました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ConnectionLostMessage {
            get {
                return ResourceManager.GetString("RES_LPABR30ConnectionLostMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 Contrast に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30Contrast {
            get {
                return ResourceManager.GetString("RES_LPABR30Contrast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 復号待ち時間 (LPABR30 Decode Time out) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30DecodeTimeOut {
            get {
                return ResourceManager.GetString("RES_LPABR30DecodeTimeOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 DPMオプション (LPABR30 DPM Option) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30DPMOption {
            get {
                return ResourceManager.GetString("RES_LPABR30DPMOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 黒地に白 (LPABR30 Dpm Option Type Black on White) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30DPMOptionTypeBlackOnWhite {
            get {
                return ResourceManager.GetString("RES_LPABR30DPMOptionTypeBlackOnWhite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 白地に黒ガンマ (LPABR30 Dpm Option Type Laser Chemical Etching) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30DPMOptionTypeLaserChemicalEtching {
            get {
                return ResourceManager.GetString("RES_LPABR30DPMOptionTypeLaserChemicalEtching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 指定なし (LPABR30 Dpm Option Type Spec None) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30DPMOptionTypeNone {
            get {
                return ResourceManager.GetString("RES_LPABR30DPMOptionTypeNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 白地に黒 (LPABR30 Dpm Option Type White on Black) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30DPMOptionTypeWhiteOnBlack {
            get {
                return ResourceManager.GetString("RES_LPABR30DPMOptionTypeWhiteOnBlack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 ON (LPABR30 External Flash) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ExternalFlash {
            get {
                return ResourceManager.GetString("RES_LPABR30ExternalFlash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 LED点灯状態 (LPABR30 Flush) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30Flash {
            get {
                return ResourceManager.GetString("RES_LPABR30Flash", resourceCulture);
            }
        }
        
        public static string RES_LPABR30FocusHelp {
            get {
                return ResourceManager.GetString("RES_LPABR30FocusHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フォーカス調整に失敗しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30FocusTuningFaildMessage {
            get {
                return ResourceManager.GetString("RES_LPABR30FocusTuningFaildMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 ゲイン (LPABR30 Gain) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30Gain {
            get {
                return ResourceManager.GetString("RES_LPABR30Gain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 一般 (LPABR30 General) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30General {
            get {
                return ResourceManager.GetString("RES_LPABR30General", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 ヘルプ (LPABR30 Help) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30Help {
            get {
                return ResourceManager.GetString("RES_LPABR30Help", resourceCulture);
            }
        }

        /// <summary>
        ///   LPABR30 フィルター (LPABR30 Image Filter) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilter {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター 1 (LPABR30 Image Filter 1) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilter1 {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilter1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター 2 (LPABR30 Image Filter 2) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilter2 {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilter2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター 3 (LPABR30 Image Filter 3) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilter3 {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilter3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター 4 (LPABR30 Image Filter 4) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilter4 {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilter4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター5 (LPABR30 Image Filter 5) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilter5 {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilter5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 読み取る種類 (白と黒の明度の差) (LPABR30 Image Filter Type Cont gamma) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeContGamma {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeContGamma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルタの種類 Cont-H12cut (LPABR30 Image Filter Type Cont H12cut) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeContH12cut {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeContH12cut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルターの タイプ (LPABR30 Image Filter Type Cont H25cut) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeContH25cut {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeContH25cut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Typeは、L25cutの (LPABR30 Image Filter Type Cont L25cut) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeContL25cut {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeContL25cut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Type Cont-LH12cut (LPABR30 Image Filter Type Cont LH12cut) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeContLH12cut {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeContLH12cut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Type Cont-LH25cut (LPABR30 Image Filter Type Cont LH25cut) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeContLH25cut {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeContLH25cut", resourceCulture);
            }
        }

        /// <summary>
        ///   LPABR30 フィルター Type Dilation1-h (LPABR30 Image Filter Type Dilation 1h) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeDilation1h {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeDilation1h", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Typeは、拡張により2に (LPABR30 Image Filter Type Dilation 2) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeDilation2 {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeDilation2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Typeは、2Wを拡張しています (LPABR30 Image Filter Type Dilation 2w) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeDilation2w {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeDilation2w", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Typeは、拡張機能により3に (LPABR30 Image Filter Type Dilation 3) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeDilation3 {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeDilation3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Typeは、5拡張するために (LPABR30 Image Filter Type Dilation 5) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeDilation5 {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeDilation5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Typeは、平均による縮小 (LPABR30 Image Filter Type Down Size Average) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeDownSizeAverage {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeDownSizeAverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Typeはクイック縮小 (LPABR30 Image Filter Type Down Size Quick) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeDownSizeQuick {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeDownSizeQuick", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Type Erosion-1h (LPABR30 Image Filter Type Erosion) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeErosion {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeErosion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Type Erosion1-h (LPABR30 Image Filter Type Erosion 1h) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeErosion1h {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeErosion1h", resourceCulture);
            }
        }

        /// <summary>
        ///   LPABR30 設定フィルター Type Erosion2 (LPABR30 Image Filter Type Erosion 2) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeErosion2 {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeErosion2", resourceCulture);
            }
        }

        /// <summary>
        ///   LPABR30 設定フィルター Type Erosion3 (LPABR30 Image Filter Type Erosion 3) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeErosion3 {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeErosion3", resourceCulture);
            }
        }

        /// <summary>
        ///   LPABR30 設定フィルター Type Erosion5 (LPABR30 Image Filter Type Erosion 5) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeErosion5 {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeErosion5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Type低域 (LPABR30 Image Filter Type Low pass) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeLowPass {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeLowPass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Typeの中央値フィルター (LPABR30 Image Filter Type Median Filter) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeMedianFilter {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeMedianFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 指定なし (LPABR30 Image Filter Type Filter None) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeNone {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルター Type WCont-L12cut (LPABR30 Image Filter Type W Cont L12cut) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeWContL12cut {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeWContL12cut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 フィルタ: Typeの白と黒の逆 (LPABR30 Image Filter Type White And Black Reverse) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImageFilterTypeWhiteAndBlackReverse {
            get {
                return ResourceManager.GetString("RES_LPABR30ImageFilterTypeWhiteAndBlackReverse", resourceCulture);
            }
        }

        /// <summary>
        ///   LPABR30 隣接するセルの画素数(画像フィルタにより1～3に補正) (LPABR30 Imaging Pixels) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImagingPixels {
            get {
                return ResourceManager.GetString("RES_LPABR30ImagingPixels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 セルのサイズに対する画素数:X, Y (LPABR30 Imaging Pixels XY) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ImagingPixelsXY {
            get {
                return ResourceManager.GetString("RES_LPABR30ImagingPixelsXY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 超高輝度 (8段階点灯) A (LPABR30 Internal Flash A) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30InternalFlashA {
            get {
                return ResourceManager.GetString("RES_LPABR30InternalFlashA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  超高輝度 (8段階点灯) B (LPABR30 Internal Flash B) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30InternalFlashB {
            get {
                return ResourceManager.GetString("RES_LPABR30InternalFlashB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 超高輝度 (8段階点灯) C (LPABR30 Internal Flash C) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30InternalFlashC {
            get {
                return ResourceManager.GetString("RES_LPABR30InternalFlashC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 標準輝度 (12段階点灯)(LPABR30 Internal Flash D) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30InternalFlashD {
            get {
                return ResourceManager.GetString("RES_LPABR30InternalFlashD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 台形補正 (LPABR30 Keystone Correction) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30KeystoneCorrection {
            get {
                return ResourceManager.GetString("RES_LPABR30KeystoneCorrection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 自動調整中 (LPABR30 Keystone Correction NG) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30KeystoneCorrectionNG {
            get {
                return ResourceManager.GetString("RES_LPABR30KeystoneCorrectionNG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 台形補正完了 (LPABR30 Keystone Correction OK) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30KeystoneCorrectionOK {
            get {
                return ResourceManager.GetString("RES_LPABR30KeystoneCorrectionOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 ライブヘルプ (LPABR30 Live Help) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30LiveHelp {
            get {
                return ResourceManager.GetString("RES_LPABR30LiveHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 ロード (LPABR30 Load Setup) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30LoadSetup {
            get {
                return ResourceManager.GetString("RES_LPABR30LoadSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 最低シャッタースピード (LPABR30 Min Shutter Speed) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30MinShutterSpeed {
            get {
                return ResourceManager.GetString("RES_LPABR30MinShutterSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 鏡像タイプ (LPABR30 Mirror Type) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30MirrorType {
            get {
                return ResourceManager.GetString("RES_LPABR30MirrorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 Mirror (LPABR30 Mirror Type Mirror) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30MirrorTypeMirror {
            get {
                return ResourceManager.GetString("RES_LPABR30MirrorTypeMirror", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 Normal (LPABR30 Mirror Type Normal) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30MirrorTypeNormal {
            get {
                return ResourceManager.GetString("RES_LPABR30MirrorTypeNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 Normal &amp; Mirror (LPABR30 Mirror Type Normal And Mirror) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30MirrorTypeNormalAndMirror {
            get {
                return ResourceManager.GetString("RES_LPABR30MirrorTypeNormalAndMirror", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 NoData に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30NoData {
            get {
                return ResourceManager.GetString("RES_LPABR30NoData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 用紙置き面から鏡までの距離を仮測定 (LPABR30 Quality) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30Quality {
            get {
                return ResourceManager.GetString("RES_LPABR30Quality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 試し読み距離 (LPABR30 Read Distance) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadDistance {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadDistance", resourceCulture);
            }
        }

        /// <summary>
        ///   LPABR30 距離範囲 (LPABR30 Read Distance Range) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadDistanceRange {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadDistanceRange", resourceCulture);
            }
        }
        
        public static string RES_LPABR30ReadInfo {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadInfo", resourceCulture);
            }
        }
        
        public static string RES_LPABR30ReadParameter {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 Read rate に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadRate {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 軸 Non-uniformity Error (LPABR30 Read Result ANU) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadResultANU {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadResultANU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 軸 Contrast (LPABR30 Read Result CON) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadResultCON {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadResultCON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 Clock データ (LPABR30 Read Result Data) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadResultData {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadResultData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 軸 Decode (LPABR30 Read Result DEC) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadResultDEC {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadResultDEC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 リーダーリーダー復号化 (LPABR30 Read Result Decode Time) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadResultDecodeTime {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadResultDecodeTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 軸 Fixed pattern (LPABR30 Read Result FPD) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadResultFPD {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadResultFPD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 軸 Grid Non-uniformity (LPABR30 Read Result GNU) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadResultGNU {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadResultGNU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 軸 変調度 (Modulation) (LPABR30 Read Result MOD) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadResultMOD {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadResultMOD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 シンボル番号 (LPABR30 Read Result Number) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadResultNumber {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadResultNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   LPABR30 全体判定 (LPABR30 Read Result Overall) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadResultOverall {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadResultOverall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 軸 Axial Nonuniformity(X) (LPABR30 Read Result PGX) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadResultPGX {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadResultPGX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 軸 Axial Nonuniformity(Y) (LPABR30 Read Result PGY) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadResultPGY {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadResultPGY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 軸 未使用誤り訂正 (LPABR30 Read Result UEC) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadResultUEC {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadResultUEC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 読み取りテストヘルプ (LPABR30 Read Test Help) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadTestHelp {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadTestHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 読み取り時間 (LPABR30 Read Time) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ReadTime {
            get {
                return ResourceManager.GetString("RES_LPABR30ReadTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 読取領域 (LPABR30 Region) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30Region {
            get {
                return ResourceManager.GetString("RES_LPABR30Region", resourceCulture);
            }
        }
        
        public static string RES_LPABR30RegionData {
            get {
                return ResourceManager.GetString("RES_LPABR30RegionData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 読取領域高さ (LPABR30 Region H) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30RegionH {
            get {
                return ResourceManager.GetString("RES_LPABR30RegionH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 リージョン設定 (LPABR30 Region Setting) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30RegionSetting {
            get {
                return ResourceManager.GetString("RES_LPABR30RegionSetting", resourceCulture);
            }
        }

        /// <summary>
        ///   LPABR30 リージョンタイムアウト (LPABR30 Region Time out) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30RegionTimeOut {
            get {
                return ResourceManager.GetString("RES_LPABR30RegionTimeOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 読取領域幅 (LPABR30 Region W) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30RegionW {
            get {
                return ResourceManager.GetString("RES_LPABR30RegionW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 読取領域X (LPABR30 Region X) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30RegionX {
            get {
                return ResourceManager.GetString("RES_LPABR30RegionX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 読取領域Y (LPABR30 Region Y) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30RegionY {
            get {
                return ResourceManager.GetString("RES_LPABR30RegionY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 ロードはフォーカス調整中に失敗しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SaveAutoTuningResultFaildMessage {
            get {
                return ResourceManager.GetString("RES_LPABR30SaveAutoTuningResultFaildMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 のロードで、成功しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SaveAutoTuningResultSucessMessage {
            get {
                return ResourceManager.GetString("RES_LPABR30SaveAutoTuningResultSucessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 設定番号 (LPABR30 Setup No) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SetupNo {
            get {
                return ResourceManager.GetString("RES_LPABR30SetupNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 シャッタースピード (LPABR30 Shutter Speed) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ShutterSpeed {
            get {
                return ResourceManager.GetString("RES_LPABR30ShutterSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 1→1/1000 (LPABR30 Shutter Speed Type 1on 1000) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ShutterSpeedType1on1000 {
            get {
                return ResourceManager.GetString("RES_LPABR30ShutterSpeedType1on1000", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 1→1/10000 (LPABR30 Shutter Speed Type 1on 10000) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ShutterSpeedType1on10000 {
            get {
                return ResourceManager.GetString("RES_LPABR30ShutterSpeedType1on10000", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 1→1/125 (LPABR30 Shutter Speed Type 1on 125) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ShutterSpeedType1on125 {
            get {
                return ResourceManager.GetString("RES_LPABR30ShutterSpeedType1on125", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 1→1/2000 (LPABR30 Shutter Speed Type 1on 2000) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ShutterSpeedType1on2000 {
            get {
                return ResourceManager.GetString("RES_LPABR30ShutterSpeedType1on2000", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  1→1/250 (LPABR30 Shutter Speed Type 1on 250) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ShutterSpeedType1on250 {
            get {
                return ResourceManager.GetString("RES_LPABR30ShutterSpeedType1on250", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 1→1/4000 (LPABR30 Shutter Speed Type 1on 4000) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ShutterSpeedType1on4000 {
            get {
                return ResourceManager.GetString("RES_LPABR30ShutterSpeedType1on4000", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 1→1/500 (LPABR30 Shutter Speed Type 1on 500) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ShutterSpeedType1on500 {
            get {
                return ResourceManager.GetString("RES_LPABR30ShutterSpeedType1on500", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 1→1/60 (LPABR30 Shutter Speed Type 1on 60) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ShutterSpeedType1on60 {
            get {
                return ResourceManager.GetString("RES_LPABR30ShutterSpeedType1on60", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 1→1/6000 (LPABR30 Shutter Speed Type 1on 6000) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ShutterSpeedType1on6000 {
            get {
                return ResourceManager.GetString("RES_LPABR30ShutterSpeedType1on6000", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 1→1/8000 (LPABR30 Shutter Speed Type 1on 8000) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30ShutterSpeedType1on8000 {
            get {
                return ResourceManager.GetString("RES_LPABR30ShutterSpeedType1on8000", resourceCulture);
            }
        }

        /// <summary>
        ///   LPABR30 シンボル (LPABR30 Symbol) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30Symbol {
            get {
                return ResourceManager.GetString("RES_LPABR30Symbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  AZ (LPABR30 Symbol Az) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolAz {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolAz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 C128 (LPABR30 Symbol C128) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolC128 {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolC128", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 C39 (LPABR30 Symbol C39) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolC39 {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolC39", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 C93 (LPABR30 Symbol C93) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolC93 {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolC93", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 Cb (LPABR30 Symbol Cb) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolCb {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolCb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 Cc (LPABR30 Symbol Cc) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolCc {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolCc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 Db (LPABR30 Symbol Db) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolDb {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolDb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  Dm (LPABR30 Symbol Dm) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolDm {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolDm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 情報 (LPABR30 Symbol Info) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolInfo {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  Itf (LPABR30 Symbol Itf) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolItf {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolItf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  Aztec Code (LPABR30 Symbol Kind Aztec Code) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolKindAztecCode {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolKindAztecCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  Codabar (LPABR30 Symbol Kind Codabar) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolKindCodabar {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolKindCodabar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  Code 128 (LPABR30 Symbol Kind Code128) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolKindCode128 {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolKindCode128", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  Code 39 (LPABR30 Symbol Kind Code39) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolKindCode39 {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolKindCode39", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  Code 93 (LPABR30 Symbol Kind Code93) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolKindCode93 {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolKindCode93", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 Data Matrix (LPABR30 Symbol Kind Data Matrix) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolKindDataMatrix {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolKindDataMatrix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  EAN/UPC (LPABR30 Symbol Kind EAN UPC) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolKindEANUPC {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolKindEANUPC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  GS1 Databar (LPABR30 Symbol Kind GS1 Databar) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolKindGS1Databar {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolKindGS1Databar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  Interleaved 2 of 5 (LPABR30 Symbol Kind Interleaved2 of 5) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolKindInterleaved2of5 {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolKindInterleaved2of5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 Micro QR (LPABR30 Symbol Kind Micro QR) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolKindMicroQR {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolKindMicroQR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 その他 (LPABR30 Symbol Kind Others) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolKindOthers {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolKindOthers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  PDF417 (LPABR30 Symbol Kind PDF417) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolKindPDF417 {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolKindPDF417", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  QR Code (LPABR30 Symbol Kind QR Code) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolKindQRCode {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolKindQRCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  PDF (LPABR30 Symbol Pdf) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolPdf {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolPdf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  QR (LPABR30 Symbol Qr) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolQr {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolQr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  Type (LPABR30 Symbol Type) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolType {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  UPC/EAN (LPABR30 Symbol Uje) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30SymbolUje {
            get {
                return ResourceManager.GetString("RES_LPABR30SymbolUje", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 テーブル名 (LPABR30 Table Name) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30TableName {
            get {
                return ResourceManager.GetString("RES_LPABR30TableName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 テーブル番号 (LPABR30 Table Number) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30TableNumber {
            get {
                return ResourceManager.GetString("RES_LPABR30TableNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 テーブル設定 (LPABR30 Table Setting) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30TableSetting {
            get {
                return ResourceManager.GetString("RES_LPABR30TableSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 テスト実施回数 (LPABR30 Test Count) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30TestCount {
            get {
                return ResourceManager.GetString("RES_LPABR30TestCount", resourceCulture);
            }
        }

        /// <summary>
        ///   LPABR30 試し読みタイムアウト (LPABR30 TimeOut) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30TimeOut {
            get {
                return ResourceManager.GetString("RES_LPABR30TimeOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 成績 (LPABR30 Tuning Grade) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30TuningGrade {
            get {
                return ResourceManager.GetString("RES_LPABR30TuningGrade", resourceCulture);
            }
        }

        /// <summary>
        ///   LPABR30 検証 (LPABR30 Verification) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30Verification {
            get {
                return ResourceManager.GetString("RES_LPABR30Verification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 照合用データ (LPABR30 Verify Data) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30VerifyData {
            get {
                return ResourceManager.GetString("RES_LPABR30VerifyData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 照合機能 (LPABR30 Verify Function) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30VerifyFunction {
            get {
                return ResourceManager.GetString("RES_LPABR30VerifyFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 内容検証データと他データ結果を比較して結果をする (LPABR30 Verify Function Type Mactch Width Other Result) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30VerifyFunctionTypeMactchWidthOtherResult {
            get {
                return ResourceManager.GetString("RES_LPABR30VerifyFunctionTypeMactchWidthOtherResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 検証データと登録データを比較して結果をする (LPABR30 Verify Function Type Match Width Registered Data) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30VerifyFunctionTypeMatchWidthRegisteredData {
            get {
                return ResourceManager.GetString("RES_LPABR30VerifyFunctionTypeMatchWidthRegisteredData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 指定なし (LPABR30 Verify Function Type None) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30VerifyFunctionTypeNone {
            get {
                return ResourceManager.GetString("RES_LPABR30VerifyFunctionTypeNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 Verify Mask (LPABR30 Verify Mask) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30VerifyMask {
            get {
                return ResourceManager.GetString("RES_LPABR30VerifyMask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30 検証コード (2Dのみ) (灰色/色: ISO/IEC 15415 Amd. 2)　(LPABR30 Verification Type ISO/IEC 15415 All) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30VertificationTypeISO_IEC_15415_ALL {
            get {
                return ResourceManager.GetString("RES_LPABR30VertificationTypeISO_IEC_15415_ALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  検証コード (2Dのみ) (ISO/IEC TR 29158) (LPABR30 Verification Type ISO/IEC TR 29158) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30VertificationTypeISO_IEC_TR_29158 {
            get {
                return ResourceManager.GetString("RES_LPABR30VertificationTypeISO_IEC_TR_29158", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  検証コード (2Dのみ) (ISO/IEC TR 29158) (LPABR30 Verification Type ISO/IEC TR 29158 All) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30VertificationTypeISO_IEC_TR_29158_ALL {
            get {
                return ResourceManager.GetString("RES_LPABR30VertificationTypeISO_IEC_TR_29158_ALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  検証コード (2Dのみ) (灰色/色: ISO/IEC 15415 Amd. 2)(LPABR30 Verification Type ISO/IEC15415) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30VertificationTypeISO_IEC15415 {
            get {
                return ResourceManager.GetString("RES_LPABR30VertificationTypeISO_IEC15415", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LPABR30  指定なし(LPABR30 Verification Type None) に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string RES_LPABR30VertificationTypeNone {
            get {
                return ResourceManager.GetString("RES_LPABR30VertificationTypeNone", resourceCulture);
            }
        }
        
        public static string RES_MainMacCanBeWritten {
            get {
                return ResourceManager.GetString("RES_MainMacCanBeWritten", resourceCulture);
            }
        }
    }
}
