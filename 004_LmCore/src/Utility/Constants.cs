using System;
using System.ComponentModel;
using System.Windows;
using LmCore.Utility;
using Microsoft.Win32;
using System.Security.AccessControl;

namespace LmCore.Utility
{
    /// <summary>
    /// Display names come from the resource keys below through EnumDisplayNameConverter. The
    /// explicit values keep each member's integer fixed if members are reordered.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum MonitorRefreshType
    {
        [LocalizedEnumDisplayName("RES_AutoRefreshName")]
        AutoRefresh = 0,
        [LocalizedEnumDisplayName("RES_ManualRefreshName")]
        ManualRefresh = 1
    };

#pragma warning disable 618


    /// <summary>
    /// オプション機能種類。
    /// </summary>
    [Obsolete("使うな", false)]
    public enum OptionalFeatureType
    {
        /// <summary> マーキング物体編集。 </summary>
        MarkingObject = 0,

        /// <summary> 初期設定 。</summary>
        Setting = 1,

        /// <summary> 加工写真。</summary>
        CooperationPhotos = 2,

        /// <summary> 多面体用枠線マーキング機能。</summary>
        MultiBoard = 3,

        /// <summary> 複合図形。</summary>
        CompositeFigure = 4
    }

    /// <summary>
    /// オプション機能提供モデル。
    /// </summary>
    [Obsolete("使うな", true)]
    public enum OptionalFeatureActivationType
    {
        /// <summary> 特に制限なくすべての機能を利用可能。</summary>
        Full = 0,

        /// <summary> 一部機能が制限されます。</summary>
        Jutze = 1,

        /// <summary> 最小機能限定。</summary>
        Minimum = 2
    }

#pragma warning restore 618
}
