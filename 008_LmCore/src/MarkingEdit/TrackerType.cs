namespace LmCore.MarkingEdit {

    /// <summary>
    /// データ領域の操作可能な トラッカークラスの 基底クラスの情報を示す列挙型
    /// </summary>
    public enum TrackerType {

        /// <summary>
        /// なし
        /// </summary>
        None,

        /// <summary>
        /// 直線
        /// </summary>
        StraightLine,

        /// <summary>
        /// ビットマップ情報(ロゴマークなど)
        /// </summary>
        Logo,

        /// <summary>
        /// だ円
        /// </summary>
        Ellipse,

        /// <summary>
        /// 四角形
        /// </summary>
        Rectangle,

        /// <summary>
        /// 円弧
        /// </summary>
        CircularArc,

        /// <summary>
        /// ベジェ 曲線
        /// </summary>
        BezierCurve,

        /// <summary>
        /// 点照射
        /// </summary>
        PointIrradiation,

        /// <summary>
        /// 複合図形
        /// </summary>
        ObjectGroup,

        /// <summary>
        /// ベクトルテキスト
        /// </summary>
        Text,

        /// <summary>
        /// バーコード
        /// </summary>
        Barcode,

        /// <summary>
        /// スクリプト
        /// </summary>
        Script,

        /// <summary>
        /// 正多角形
        /// </summary>
        RegularPolygon,

        /// <summary>
        /// TrueTypeフォント配置
        /// </summary>
        TrueType,

        /// <summary>
        /// 変数文字列
        /// </summary>
        LookupText,

        /// <summary>
        /// 点照射（盛り上がり加工）
        /// </summary>
        PointRad,

        /// <summary>
        /// カスタムシェイプ配置
        /// </summary>
        CustomShape
    }
}
