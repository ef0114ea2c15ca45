using System;

namespace LmCore.MarkingData
{
    /// <summary>
    /// インフォオプションタイプを表すフラグ インフォメーションオプションへの指定ビットを定義します
    /// </summary>
    [Flags]
    public enum InfoOptionFlags
    {
        /// <summary>ZMO使用</summary>                                    
        zmo = 0x00000001,
        /// <summary>F-Θ使用</summary>                                    
        ftheta = 0x00000002,
        /// <summary>ガイド未使用</summary>                                
        no_guide = 0x00000004,
        /// <summary>I/O(直接パターン)拡張</summary>                        
        io_extended = 0x00000008,
        /// <summary>エラー発生時強制LaserStop1処理※1</summary>            
        dual_laser_stop1_forced_and_remote_interlock = 0x00000010,
        /// <summary>エラー表示後クローズ状態</summary>                    
        shutter_closed_mode = 0x00000020,
        /// <summary>I/Oタイプ（中タイプ）</summary>                        
        intermode = 0x00000040,
        /// <summary>FANセンサ使用不可</summary>                            
        fan_sensor_not_available = 0x00000080,
        /// <summary>LOGOファイルの拡大・縮小可能</summary>
        logo_scale_enable = 0x00000100,
        /// <summary>旧ジャッキング関連を使わない</summary>
        jacking_disable = 0x00000200,
        /// <summary>リソース確保モード変更</summary>
        jackdown_mode = 0x00000400,
        /// <summary>中機対応</summary>
        intermach = 0x00000800,
        /// <summary>The main board is not the owner.</summary>
        MbIsNotOwner = 0x00004000,
    }
}
