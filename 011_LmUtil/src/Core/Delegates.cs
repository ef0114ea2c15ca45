namespace LmUtil.Core {
    /// <summary>
    /// 省略可能な引数のマッチを判定するメソッドを示すデリゲート
    /// </summary>
    /// <param name="arg">引数</param>
    /// <returns>判定結果</returns>
    internal delegate bool OmittableCommandArgMatcher(string arg);

    /// <summary>
    /// 省略可能な引数のマッチ時メソッドを示すデリゲート
    /// </summary>
    /// <param name="arg">引数</param>
    /// <returns>ジョブ結果コード</returns>
    internal delegate ResultCode OmittableCommandArgSetter(string arg);
}
