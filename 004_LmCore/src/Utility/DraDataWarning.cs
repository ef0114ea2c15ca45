using System.ComponentModel;


namespace LmCore.Utility
{

    /// <summary>
    /// 図面データ取り込み時の警告の種類を表します。
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DraDataWarning
    {
        /// <summary> EntityのLayer属性に相当するLayerが見つからない場合の警告。 </summary>
        [LocalizedEnumDisplayName("RES_StyleNotFound")]
        StyleNotFound = 0,

        /// <summary> EntityのLineType属性に相当するLineTypeが見つからない場合の警告。 </summary>
        [LocalizedEnumDisplayName("RES_LineTypeNotFound")]
        LineTypeNotFound = 1,

        /// <summary> Entityに相当するBlockが見つからない場合の警告。 </summary>
        [LocalizedEnumDisplayName("RES_BlockNotFound")]
        BlockNotFound = 2,

        /// <summary> Lineの線種がサポートされていない場合に警告。(Arc/Cricle以外の特殊線の場合など) </summary>
        [LocalizedEnumDisplayName("RES_UnsupportedLineType")]
        UnsupportedLineType = 3,

        /// <summary> サポートされていないEntityを検出した場合の警告。 </summary>
        [LocalizedEnumDisplayName("RES_UnsupportedEntity")]
        UnsupportedEntity = 4,

        /// <summary> Layerの数が上限を超えた場合の警告。 </summary>
        [LocalizedEnumDisplayName("RES_TooManyLayers")]
        TooManyLayers = 5,

        /// <summary> Styleの数が上限を超えた場合の警告。 </summary>
        [LocalizedEnumDisplayName("RES_TooManyStyles")]
        TooManyStyles = 6,

        /// <summary> LineTypeの数が上限を超えた場合の警告。 </summary>
        [LocalizedEnumDisplayName("RES_TooManyLineTypes")]
        TooManyLineTypes = 7,

        /// <summary> Blockの数が上限を超えた場合の警告。 </summary>
        [LocalizedEnumDisplayName("RES_TooManyBlocks")]
        TooManyBlocks = 8,

        /// <summary> Layer名が長すぎる場合の警告。 </summary>
        [LocalizedEnumDisplayName("RES_TooLongLayerName")]
        TooLongLayerName = 9,

        /// <summary> LineType名が長すぎる場合の警告。 </summary>
        [LocalizedEnumDisplayName("RES_TooLongLineTypeName")]
        TooLongLineTypeName = 10,

        /// <summary> Style名が長すぎる場合の警告。 </summary>
        [LocalizedEnumDisplayName("RES_TooLongStyleName")]
        TooLongStyleName = 11,

        /// <summary> Block名が長すぎる場合の警告。 </summary>
        [LocalizedEnumDisplayName("RES_TooLongBlockName")]
        TooLongBlockName = 12,

        /// <summary> Entityに対応するLayerの種類が見つからない場合の警告。 </summary>
        [LocalizedEnumDisplayName("RES_LayerTypeNotFound")]
        LayerTypeNotFound = 13,
    }
}
