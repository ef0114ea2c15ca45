using System;
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>マーキングの順序最適化の設定を表す列挙型です。</summary>
    [Serializable]
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum OptimumOrderType
    {
        /// <summary>順序最適化しない</summary>
        [LocalizedEnumDisplayName("OrderNoneName")]
        None,

        /// <summary>指定基準点から最も近いオブジェクトから順にマーキング</summary>
        [LocalizedEnumDisplayName("OrderStopName")]
        Stop,
        
        /// <summary>基準点より右側にあるオブジェクトを先にマーキング</summary>
        [LocalizedEnumDisplayName("OrderRightName")]
        Right,
        
        /// <summary>基準点より左側にあるオブジェクトを先にマーキング</summary>
        [LocalizedEnumDisplayName("OrderLeftName")]
        Left ,      

        /// <summary>上基準でマーキング</summary>
        [LocalizedEnumDisplayName("OrderTopName")]
        Top,

        /// <summary>下基準でマーキング</summary>
        [LocalizedEnumDisplayName("OrderBottomName")]
        Bottom,
    }

}
