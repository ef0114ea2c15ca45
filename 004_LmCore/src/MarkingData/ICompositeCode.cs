using System.Xml.Serialization;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>コンポジットのコードを表すインターフェースです。</summary>
    public interface ICompositeCode
    {
        /// <summary>分離パターンを除いたコンポジットで表現された画像データ (ADR-20170808-1) を取得または設定します。</summary>
        string CompositeData { get; set; }

        /// <summary>コンポジットを2次元コードとして生成する場合の水平方向の空白区間の比を取得または設定します。</summary>
        int CompositeHorizontalQuietNarrowRatio { get; set; }

        /// <summary>コンポジットを2次元コードとして生成する場合の行高さの比を取得または設定します。</summary>
        int CompositeRowHeightRatio { get; set; }

        /// <summary>コンポジットを生成する場合の行数を取得または設定します。</summary>
        int CompositeRows { get; set; }


        /// <summary>コンポジットのレーザーパワーオフセット値を取得または設定します。</summary>
        int CompositeLaserPowerOffset { get; set; }

        /// <summary>コンポジットのスキャン速度オフセット値を取得または設定します。</summary>
        int CompositeScanSpeedOffset { get; set; }
        /// <summary>コンポジットのパルス周期オフセット値を取得または設定します。</summary>
        int CompositePulseCycleOffset { get; set; }

        /// <summary>コンポジットの区切りコードの高さを取得または設定します。</summary>
        int CompositeSeparationPatternHeight { get; set; }

        /// <summary>コンポジットの区切りコードのレーザーパワーオフセット値を取得または設定します。</summary>
        int CompositeSeparationPatternLaserPowerOffset { get; set; }
        /// <summary>コンポジットの区切りコードのスキャン速度オフセット値を取得または設定します。</summary>
        int CompositeSeparationPatternScanSpeedOffset { get; set; }
        /// <summary>コンポジットの区切りコードのパルス周期オフセット値を取得または設定します。</summary>
        int CompositeSeparationPatternPulseCycleOffset { get; set; }

        /// <summary>コンポジットのText用のオフセットのXを取得または設定します</summary>
        int CompositeTextOffsetX { get; set; }
        /// <summary>コンポジットのText用のオフセットのYを取得または設定します</summary>
        int CompositeTextOffsetY { get; set; }

        /// <summary>文字列も含めて2次元コード化するか</summary>
        bool CompositeUseHumanReadable { get; set; }

    }

}
