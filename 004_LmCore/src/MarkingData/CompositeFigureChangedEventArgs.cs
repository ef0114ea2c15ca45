/*
 * Carries the figures passed to its constructor as the payload of a composite-figure change event,
 * and NewItems returns that same array.
 */
using System;

namespace LmCore.MarkingData
{
    // ***************************************************************
    /// <summary>
    /// CompositeFigureChangedEventHandler のイベント引数定義です。
    /// </summary>
    // ***************************************************************
    public class CompositeFigureChangedEventArgs : EventArgs
    {
        // ---------------------------------------------------
        // members
        // ---------------------------------------------------
        private readonly Figure[] newItems;

        // -----------------------------------------------
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        // -----------------------------------------------
        public CompositeFigureChangedEventArgs(params Figure[] newItems)
        {
            // The params array is stored as given, not copied, so if a caller passes its own array
            // and later changes it, NewItems changes too. A call with no arguments yields an empty
            // array.
            this.newItems = newItems;
        }

        // ***************************************************
        /// <summary>
        /// 図形のリストを返します。
        /// </summary>
        // ***************************************************
        public Figure[] NewItems
        {
            get { return newItems; }
        }
    }
}
