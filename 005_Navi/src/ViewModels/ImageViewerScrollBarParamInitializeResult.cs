/*
 * Bit flags showing which scroll bar parameters were initialized; All combines Value, Visible and
 * Other, giving 7.
 */
using System;

namespace Navi.ViewModels
{
    [Flags]
    internal enum ImageViewerScrollBarParamInitializeResult
    {
        None = 0,
        Value = 1,
        Visible = 2,
        Other = 4,
        All = Value | Visible | Other,
    }
}
