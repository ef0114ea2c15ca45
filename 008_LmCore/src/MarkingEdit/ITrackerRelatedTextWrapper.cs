using LmCore.MarkingData;
using System;
using System.Drawing;

namespace LmCore.MarkingEdit {

    /// <summary>
    /// <see cref="PipeSamplingLaser.MarkingEdit.TextTracker"/>情報を保持するインターフェース
    /// </summary>
    internal interface ITrackerRelatedTextWrapper : ICloneable {

        /// <summary>
        /// 対象文字列オブジェクトを取得
        /// </summary>
        ItemBase RelatedObj { get; }

        /// <summary>
        /// トラッカ種別を取得する
        /// </summary>
        TrackerType TrackerType { get; }

        /// <summary>
        /// 文字の形状を取得または設定する
        /// </summary>
        TextShape Shape { get; set; }

        /// <summary>
        /// ベクトルテキスト水平基準位置を取得する
        /// </summary>
        TextOrigin HOrigin { get; }

        /// <summary>
        /// ベクトルテキスト垂直基準位置を取得する
        /// </summary>
        TextVertOrigin VOrigin { get; }

        /// <summary>
        /// 文字列の配置形式を取得する
        /// </summary>
        TextLayout Layout { get; }

        /// <summary>
        /// 点配置の際の各文字の配置方法を取得する
        /// </summary>
        CharIntervalType IntervalType { get; }

        /// <summary>
        /// 直線配置及び 点配置の高さを取得または設定する
        /// </summary>
        Int32 CharHeight { get; set; }

        /// <summary>
        /// 直線配置及び 点配置の幅を取得または設定する
        /// </summary>
        Int32 CharWidth { get; set; }

        /// <summary>
        /// 直線配置の 文字間隔を取得または設定する
        /// </summary>
        Int32 CharInterval { get; set; }

        /// <summary>
        /// 直線配置の(センタリング配置も含む) 文字列の幅を取得または設定する
        /// </summary>
        Int32 TextWidth { get; set; }

        /// <summary>
        /// 直線配置の 行間隔を取得または設定する
        /// </summary>
        Int32 LineInterval { get; set; }

        /// <summary>
        /// 円弧配置の 半径を取得または設定する
        /// </summary>
        Int32 Radius { get; set; }

        /// <summary>
        /// 円弧配置の 文字間隔を取得または設定する
        /// </summary>
        Int32 CharIntervalAngle { get; set; }

        /// <summary>
        /// 円弧配置の 円弧を取得または設定する
        /// </summary>
        Int32 TextOpenAngle { get; set; }

        /// <summary>
        /// 円弧配置の センタリング時の文字列配置におけるセンタリング中心を取得または設定する
        /// </summary>
        Int32 TextCenterX { get; set; }

        /// <summary>
        /// 円弧配置の センタリング時の文字列配置におけるセンタリング中心を取得または設定する
        /// </summary>
        Int32 TextCenterY { get; set; }

        /// <summary>
        /// 円弧配置の センタリング時の文字列配置における開始点を取得または設定する
        /// </summary>
        Int32 BaseAngle { get; set; }

        /// <summary>
        /// 部分移動の 実体の基点X座標を取得または設定する
        /// </summary>
        Int32 PositionX { get; set; }

        /// <summary>
        /// 部分移動の 実体の基点Y座標を取得または設定する
        /// </summary>
        Int32 PositionY { get; set; }

        /// <summary>
        /// 部分移動の　回転角度を取得または設定する
        /// </summary>
        Int32 Angle { get; set; }

        /// <summary>
        /// 複合図形に含まれる場合にグループの中の位置を取得する
        /// </summary>
        Point ObjectGroupPos { get; }

        /// <summary>
        /// ベクトルを取得する
        /// </summary>
        TVVector[] Vector { get; }

        /// <summary>
        /// 自身の各プロパティから、矩形領域を作成可能か判定する。
        /// </summary>
        /// <returns>
        /// true: 矩形領域作成可能
        /// false：矩形領域を作成できない
        /// </returns>
        Boolean CanCreateTrackerArea();

        /// <summary>
        /// トラッカー幅を算出する
        /// </summary>
        /// <returns>トラッカー幅</returns>
        Int32 CalcTrackerWidth();

        /// <summary>
        /// トラッカー高さを算出する。
        /// </summary>
        Int32 CalcTrackerHeight();

        /// <summary>
        /// 各行の文字数を算出する。
        /// </summary>
        /// <returns>対象トラッカーの補正用文字配列</returns>
        Int32[] GetTextCharCountOfEachRow();

        /// <summary>
        /// 最大文字数を算出する
        /// </summary>
        /// <returns>最大文字数</returns>
        Int32 CalcMaxLength();

        /// <summary>
        /// 各行の円弧を格納した配列を取得する。
        /// </summary>
        /// <returns>円弧を格納した配列</returns>
        Int32[] GetArcTextOpenAngleEachRow();

        /// <summary>
        /// 各行の円弧を格納した配列を取得する。
        /// </summary>
        /// <param name="shape">文字形状(プロパティ)</param>
        /// <param name="radius">半径(プロパティ)</param>
        /// <param name="lineInterval">行間隔(プロパティ)</param>
        /// <returns>円弧を格納した配列</returns>
        Int32[] GetArcTextOpenAngleEachRow(TextShape shape, Int32 radius, Int32 lineInterval);

    }
}
