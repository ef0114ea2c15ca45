using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 2次元コードのモデル番号を表現する列挙型です。
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum QRModel
    {
        /// <summary>モデル番号オリジナルのQRコード</summary>
        [LocalizedEnumDisplayName("RES_QRCodeModel1Name")]
        Model1,
        /// <summary>イチゴマーク付きのQRコード</summary>
        [LocalizedEnumDisplayName("RES_QRCodeModel2Name")]
        Model2,
    }

}
