using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    public abstract partial  class MarkingDataBase
    {
        /// <summary>
        /// 設定のコレクション
        /// </summary>
        [Serializable]
        public class SettingCollection : MarkingDataCollection<SettingBase>
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            internal SettingCollection(MarkingDataBase scope) : base(scope)
            {
            }
        }

        /// <summary>
        /// 組込み検査機能の種類
        /// </summary>
        /// <remarks>組み込み検査機能と同じ項目を参照すること</remarks>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CombCheckFunctions
        {
            /// <summary> 3Dモード </summary>
            [LocalizedEnumDisplayName("RES_Is3DModeName")]
            THREE_D = 0,

            /// <summary >オーバーライト</summary>
            [LocalizedEnumDisplayName("FunctionOverWriteName")]
            OVERWRITING_SETTING,

            /// <summary >循環モード</summary>
            [LocalizedEnumDisplayName("FlyingModeName")]
            FLYING_SETTING,

            /// <summary >循環等間隔トリガー</summary>
            [LocalizedEnumDisplayName("FlyingTriggerEqualIntervalName")]
            FLYING_EQUAL_INTERVAL,

            /// <summary >循環複数トリガー</summary>
            [LocalizedEnumDisplayName("FlyingTriggerQueuingName")]
            FLYING_MULTI_TRIGGER,

            /// <summary >二点照射</summary>
            [LocalizedEnumDisplayName("FunctionIrradiationName")]
            POINT_IRRADIATION,

            /// <summary >日毎にリセットする項目</summary>
            [LocalizedEnumDisplayName("ResetEveryDayName")]
            RESET_BY_CHANGE_DATE,

            /// <summary >ステップアンドリピート</summary>
            [LocalizedEnumDisplayName("FunctionSandRName")]
            STEP_AND_REPEAT,

            /// <summary >ランク分け</summary>
            [LocalizedEnumDisplayName("FunctionRankName")]
            RANK,

            /// <summary >外部アドレス設定</summary>
            [LocalizedEnumDisplayName("FunctionExternOffsetName")]
            EXTERNAL_OFFSET,

            /// <summary >OCR連番</summary>
            [LocalizedEnumDisplayName("FunctionSerialName")]
            SERIAL,

            /// <summary >OCR折線</summary>
            [LocalizedEnumDisplayName("FunctionBrokenLineName")]
            BROKENLINE,

            /// <summary >OCR重ね打ち</summary>
            [LocalizedEnumDisplayName("FunctionOverlapName")]
            OVERLAP,

            /// <summary >折り返し打刻</summary>
            [LocalizedEnumDisplayName("FunctionLoopBackName")]
            LOOPBACK,

            /// <summary >画像処理装置コンビ名</summary>
            [LocalizedEnumDisplayName("ImageProcessorCombinationSettingName")]
            IMAGE_PROCESSOR,

            /// <summary >バーコード打刻スキップ</summary>
            [LocalizedEnumDisplayName("BarcodeSkipMarkingName")]
            SKIP_MARKING,

            /// <summary >多重打刻間隔</summary>
            [LocalizedEnumDisplayName("OverPrintIntervalName")]
            OVERWRITING_SETTING_INTERVAL,

            /// <summary >ワーク検知</summary>
            [LocalizedEnumDisplayName("WorkDetectionName")]
            WORK_DETECTION,

            /// <summary >トリガーモード(継続モード)</summary>
            [LocalizedEnumDisplayName("RES_TriggerModeContinuousTriggerName")]
            CONTINUOUS_TRIGGER,

            /// <summary >外部アドレス設定(Low10)</summary>
            [LocalizedEnumDisplayName("ExternOffsetLow10Name")]
            EXTERNAL_OFFSET_LOW10BIT,

            /// <summary >外部アドレス設定(Low8)</summary>
            [LocalizedEnumDisplayName("ExternOffsetLow8Name")]
            EXTERNAL_OFFSET_LOW8BIT,

            /// <summary >外部アドレス設定(Low4)</summary>
            [LocalizedEnumDisplayName("ExternOffsetLow4Name")]
            EXTERNAL_OFFSET_LOW4BIT,

            /// <summary >自動フォーカス</summary>
            [LocalizedEnumDisplayName("RES_AutoFocusName")]
            AUTO_FOCUS,

            /// <summary >デフォーカス</summary>
            [LocalizedEnumDisplayName("RES_WorkDefocusName")]
            DEFOCUS,

        }

    }
}
