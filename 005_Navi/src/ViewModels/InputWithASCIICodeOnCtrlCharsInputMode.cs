using System;

namespace Navi.ViewModels
{
    /// <summary>
    /// 入出力コマンドの制御文字入力モード (CtrlCharsInputOptions のビット、定義範囲は 0x03)
    /// </summary>
    [Flags]
    internal enum InputWithASCIICodeOnCtrlCharsInputMode
    {
        /// <summary>ASCII コードで入力する (FNC1 として扱う)</summary>
        FNC1 = 0x01,

        /// <summary>代替コードを制御文字のまま扱う (FNC1 に変換しない)</summary>
        ControlCharacter = 0x02,
    }
}
