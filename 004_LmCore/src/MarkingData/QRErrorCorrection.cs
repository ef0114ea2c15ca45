namespace LmCore.MarkingData
{
    /// <summary>2次元コードのエラー訂正レベルを表現する列挙型です。</summary>
    public enum QRErrorCorrection
    {
        /// <summary>エラー訂正レベルL</summary>
        L,
        /// <summary>エラー訂正レベルM</summary>
        M,
        /// <summary>エラー訂正レベルQ</summary>
        Q,
        /// <summary>エラー訂正レベルH</summary>
        H,
        /// <summary>エラー訂正レベルS</summary>
        S,
    }
}
