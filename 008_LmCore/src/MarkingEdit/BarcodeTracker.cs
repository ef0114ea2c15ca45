/*
 * Lets the user resize a barcode through a rectangle of handles and turns the drag into a new
 * barcode object. TryCreateTrackerArea measures the barcode and lays out the handles around it,
 * and hit testing and the bounding-rectangle candidates reuse that rectangle. TransformCore
 * stretches the rectangle as the mouse moves, against the size stored in _size when the handles
 * were made. MakeUpdateData then reads the resulting ScaleX and ScaleY back into the barcode's own
 * size parameters, on a clone.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.Drawing;
using Size = System.Drawing.Size;

namespace LmCore.MarkingEdit
{
    internal class BarcodeTracker : RectTrackerBase
    {
        public BarcodeTracker(BarcodeObject barcode) : base(barcode)
        {
            _barcode = barcode;
            Type = TrackerType.Barcode;
        }
        private readonly BarcodeObject _barcode;
        /// <summary>
        /// Barcode size truncated to whole units by TryCreateTrackerArea and used as the base size
        /// that TransformCore stretches.
        /// </summary>
        private Size _size;

        #region tracker creation

        protected override bool TryCreateTrackerArea()
        {
            var barcode = _barcode;
            if (barcode == null || barcode.Vector == null)
            {
                return false;
            }

            // The size is truncated, not rounded, so 120.9 by 40.9 becomes 120 by 40.
            var size = VectorHelper.GetBarcodeSize(barcode);
            _size = new Size((int)size.Width, (int)size.Height);

            // The barcode position plus its group offset is the centre; x steps back half the
            // width and y steps forward half the height to give the corner passed to MakeHandles.
            // Example: PositionX 1000, group X 0 and width 400 give x = 800; PositionY 500, group
            // Y 0 and height 200 give y = 600. Integer division drops the odd unit, so a width of
            // 401 also steps back 200.
            int x = barcode.PositionX + barcode.ObjectGroupPos.X - _size.Width / 2;
            int y = barcode.PositionY + barcode.ObjectGroupPos.Y + _size.Height / 2;

            MakeHandles(x, y, _size.Width, _size.Height);

            // The centre handle cannot be dragged and serves as the rotation centre.
            Handles[CENTER, CENTER].Type = HandleType.NoAction;
            CenterHandle.IsRotateCenter = true;

            return true;
        }

        #endregion

        internal override bool IsHit(Point wcsMouse, double umPerPx)
        {
            var barcode = _barcode;
            if (barcode == null || barcode.Vector == null)
            {
                return false;
            }

            // Hit testing uses only the tracker rectangle; a barcode without a vector is never
            // hit.
            return ContainsRect(wcsMouse);
        }

        internal override IEnumerable<Point> GetMinimumBoundingRectangleCandidates(Func<Point, Point> funcTcsToWcs, bool isInvertX, bool isInvertY)
        {
            var barcode = _barcode;
            if (barcode != null)
            {
                // A missing vector gives an empty sequence, and so does a null barcode.
                if (barcode.Vector == null)
                {
                    yield break;
                }

                foreach (var p in GetMinimumBoundingRectangleCandidatesFromLTRB(funcTcsToWcs))
                {
                    yield return p;
                }
            }
        }

        protected override void TransformCore(Point wcsMouse, bool lockAspectRatio)
        {
            var rate = lockAspectRatio ? Rate.LockXYRate : Rate.LockNone;
            ExtendObject(WcsToTrackerCoord(wcsMouse), _size, rate);
        }

        protected override MarkingDataBase MakeUpdateData()
        {
            // The centre handle in local coordinates becomes the new position on each axis that
            // changed. In every branch, a ScaleX or ScaleY that is virtually zero leaves that
            // axis, position included, as it was, and every result is a clone, so the tracked
            // barcode itself is not modified here.
            var tcsCenter = TcsToLocalCoord(CenterHandle.Position);
            // Branch order matters: OneDimBarcodeObject is tested first, and PDF417Object and
            // GS1DataBarObject come before TwoDimBarcodeObject, so a type that matched more than
            // one test would get only the first branch; any other type yields null.
            if (_barcode is OneDimBarcodeObject oneDimBarcode)
            {
                if (_barcode is EANCodeObject ean && ean.IsComposite2d())
                {
                    var newBarcode = ean.CreateClone();
                    // The stored integers are scaled: widths and whole heights in thousandths, the
                    // row ratio in hundredths and the separator ratio in tenths. Results are
                    // converted back by the same factors.
                    var newUnit = ean.NarrowElementWidth / 1000.0;
                    var newRowHeightRatio = ean.CompositeRowHeightRatio / 100.0;
                    var newSepHeight = ean.CompositeSeparationPatternHeightRatio / 10.0;
                    var oldWholeHeight = ean.WholeHeight / 1000.0;

                    // A zero ScaleX keeps the old unit, so the height formula below still has a
                    // width to work with.
                    var newNarrowElementWidth = DoubleOperations.AreVirtuallyEqual(ScaleX, 0) ? newUnit : newUnit * ScaleX;
                    // The separator ratio is multiplied by 6 before use; its product with an
                    // element width is the part of the height that follows the width rather than
                    // ScaleY.
                    newSepHeight *= 6;
                    // newWholeHeight is a factor, not a height: the scaled height minus the
                    // width-bound separator part, divided by the old height minus the old
                    // separator part. Example: unit 0.5, ScaleX 1, ScaleY 2, separator 1.0 times 6
                    // = 6 and old height 10 give (20 - 3) / (10 - 3) = 17/7, about 2.43, so the
                    // rows grow by more than two to make up for the fixed separator.
                    var newWholeHeight = (oldWholeHeight * ScaleY - newSepHeight * newNarrowElementWidth) / (oldWholeHeight - newSepHeight * newUnit);
                    // The row ratio is counted in narrow-element widths, so it is turned into a
                    // height with the old unit, scaled by the factor and divided by the new width.
                    var newCompoRowHeightRatio = newRowHeightRatio * newUnit * newWholeHeight / newNarrowElementWidth;
                    if (!DoubleOperations.AreVirtuallyEqual(ScaleX, 0))
                    {
                        newBarcode.PositionX = tcsCenter.X;
                        newBarcode.NarrowElementWidth = (int)Math.Round(newNarrowElementWidth * 1000);
                    }
                    if (!DoubleOperations.AreVirtuallyEqual(ScaleY, 0))
                    {
                        newBarcode.PositionY = tcsCenter.Y;
                        newBarcode.Height = (int)Math.Round(ean.Height * ScaleY);
                        newBarcode.CompositeRowHeightRatio = (int)Math.Round(newCompoRowHeightRatio * 100);
                    }

                    return newBarcode;
                }
                else
                {
                    var newBarcode = oneDimBarcode.CreateClone();
                    if (!DoubleOperations.AreVirtuallyEqual(ScaleX, 0))
                    {
                        newBarcode.PositionX = tcsCenter.X;
                        // Rounded back to the stored integer: a narrow width of 330 at ScaleX 1.5
                        // becomes 495.
                        newBarcode.NarrowElementWidth = (int)Math.Round(oneDimBarcode.NarrowElementWidth * ScaleX);
                    }
                    if (!DoubleOperations.AreVirtuallyEqual(ScaleY, 0))
                    {
                        newBarcode.PositionY = tcsCenter.Y;
                        newBarcode.Height = (int)Math.Round(oneDimBarcode.Height * ScaleY);
                    }

                    return newBarcode;
                }
            }
            else if (_barcode is PDF417Object pdf417)
            {
                var newBarcode = pdf417.CreateClone();
                // The unrounded new width is kept for the height calculation below; when ScaleX is
                // virtually zero it is the old width.
                var newElementWidth = DoubleOperations.AreVirtuallyEqual(ScaleX, 0) ? pdf417.ElementWidth : pdf417.ElementWidth * ScaleX;
                if (!DoubleOperations.AreVirtuallyEqual(ScaleX, 0))
                {
                    newBarcode.PositionX = tcsCenter.X;
                    newBarcode.ElementWidth = (int)Math.Round(newElementWidth);
                }
                if (!DoubleOperations.AreVirtuallyEqual(ScaleY, 0))
                {
                    var wholeHeight = pdf417.WholeHeight * ScaleY;
                    var elementHeight = pdf417.ElementWidth * pdf417.RowHeightRatio;
                    // The vertical quiet zone is the element width times VerticalQuietNarrowRatio
                    // / 10, once at the top and once at the bottom, and only the part between them
                    // scales the rows. Example: width 10, ratio 20, row ratio 3, height 240,
                    // ScaleX 1 and ScaleY 2 give quiet zones of 40 and a central height of 480 -
                    // 40 = 440 against 200. The element height becomes 30 * 2.2 = 66, so
                    // RowHeightRatio is 6.6, rounded to 7.
                    var centralHeight = wholeHeight - newElementWidth * pdf417.VerticalQuietNarrowRatio / 10.0 * 2.0;
                    var oldHeight = pdf417.WholeHeight - (double)pdf417.ElementWidth * pdf417.VerticalQuietNarrowRatio / 10.0 * 2.0;
                    var newElementHeight = elementHeight * (centralHeight / oldHeight);
                    var newRatio = newElementHeight / newElementWidth;

                    newBarcode.PositionY = tcsCenter.Y;
                    newBarcode.RowHeightRatio = (int)Math.Round(newRatio);
                }

                return newBarcode;
            }
            else if (_barcode is GS1DataBarObject dataBar)
            {
                var newBarcode = dataBar.CreateClone();
                // The stored scales match the EAN branch: thousandths for width and whole height,
                // hundredths for ratios and tenths for separator heights.
                var oldWidth = dataBar.ElementWidth / 1000.0;
                var oldCompoRowHeightRatio = dataBar.CompositeRowHeightRatio / 100.0;
                var oldCompoSepHeight = dataBar.CompositeSeparationPatternHeight / 10.0;
                var oldRowHeightRatio = dataBar.HeightRatio / 100.0;
                var oldWholeHeight = dataBar.WholeHeight / 1000.0;
                var oldSepHeight = dataBar.SeparationPatternHeight / 10.0;
                // Stacked omnidirectional and expanded stacked forms triple the separator height,
                // and expanded stacked with three or more rows multiplies it again by rowCount -
                // 1; with 4 rows a separator of 1.0 becomes 9.0.
                if (dataBar.IsStackedOmnidirectional || dataBar.IsExpandedStacked)
                {
                    oldSepHeight *= 3;
                    if (dataBar.IsExpandedStacked)
                    {
                        var rowCount = VectorHelper.GetExpandedStackedRowCount(dataBar);
                        if (3 <= rowCount)
                        {
                            oldSepHeight *= rowCount - 1;
                        }
                    }
                }

                var newWidth = DoubleOperations.AreVirtuallyEqual(ScaleX, 0) ? oldWidth : oldWidth * ScaleX;
                if (!DoubleOperations.AreVirtuallyEqual(ScaleX, 0))
                {
                    newBarcode.PositionX = tcsCenter.X;
                    newBarcode.ElementWidth = (int)Math.Round(newWidth * 1000);
                }
                if (!DoubleOperations.AreVirtuallyEqual(ScaleY, 0))
                {
                    // Types not listed here keep their HeightRatio, though PositionY still moves.
                    switch (dataBar.Type)
                    {
                        case GS1DataBarObject.GS1DataBarType.Limited:
                        case GS1DataBarObject.GS1DataBarType.Expanded:
                        case GS1DataBarObject.GS1DataBarType.ExpandedStacked:
                            // These forms subtract no separator: the scaled whole height is simply
                            // expressed in new element widths. Example: height 10, ScaleY 1.5 and
                            // new width 0.5 give 30, stored as 3000.
                            newBarcode.HeightRatio = (int)Math.Round((oldWholeHeight * ScaleY / newWidth) * 100);
                            break;
                        case GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncated:
                        case GS1DataBarObject.GS1DataBarType.Stacked:
                        case GS1DataBarObject.GS1DataBarType.StackedOmnidirectional:
                            {
                                // This is the same factor as in the EAN composite branch, with the
                                // row separator as the width-bound part.
                                var newWholeHeight = (oldWholeHeight * ScaleY - oldSepHeight * newWidth) / (oldWholeHeight - oldSepHeight * oldWidth);
                                var newRowHeightRatio = oldRowHeightRatio * oldWidth * newWholeHeight / newWidth;
                                newBarcode.HeightRatio = (int)Math.Round(newRowHeightRatio * 100);
                            }
                            break;
                        case GS1DataBarObject.GS1DataBarType.LimitedCCACCB:
                        case GS1DataBarObject.GS1DataBarType.ExpandedCCACCB:
                        case GS1DataBarObject.GS1DataBarType.ExpandedStackedCCACCB:
                            {
                                // Composite forms subtract only the composite separator, then
                                // rescale both the composite row ratio and the row ratio by the
                                // same factor.
                                var newWholeHeight = (oldWholeHeight * ScaleY - oldCompoSepHeight * newWidth) / (oldWholeHeight - oldCompoSepHeight * oldWidth);
                                var newCompoRowHeightRatio = oldCompoRowHeightRatio * oldWidth * newWholeHeight / newWidth;
                                var newRowHeightRatio = oldRowHeightRatio * oldWidth * newWholeHeight / newWidth;
                                newBarcode.CompositeRowHeightRatio = (int)Math.Round(newCompoRowHeightRatio * 100);
                                newBarcode.HeightRatio = (int)Math.Round(newRowHeightRatio * 100);
                            }
                            break;
                        case GS1DataBarObject.GS1DataBarType.StackedCCACCB:
                        case GS1DataBarObject.GS1DataBarType.StackedOmnidirectionalCCACCB:
                        case GS1DataBarObject.GS1DataBarType.CompositeExpandedStacked_5_88mil:
                            {
                                // These forms subtract both the composite separator and the row
                                // separator before scaling.
                                var newWholeHeight = (oldWholeHeight * ScaleY - oldCompoSepHeight * newWidth - oldSepHeight * newWidth) / (oldWholeHeight - oldCompoSepHeight * oldWidth - oldSepHeight * oldWidth);
                                var newCompoRowHeightRatio = oldCompoRowHeightRatio * oldWidth * newWholeHeight / newWidth;
                                var newRowHeightRatio = oldRowHeightRatio * oldWidth * newWholeHeight / newWidth;
                                newBarcode.CompositeRowHeightRatio = (int)Math.Round(newCompoRowHeightRatio * 100);
                                newBarcode.HeightRatio = (int)Math.Round(newRowHeightRatio * 100);
                            }
                            break;
                    }

                    newBarcode.PositionY = tcsCenter.Y;
                }

                return newBarcode;
            }
            else if (_barcode is TwoDimBarcodeObject twoDimBarcode)
            {
                var newBarcode = twoDimBarcode.CreateClone();
                if (!DoubleOperations.AreVirtuallyEqual(ScaleX, 0))
                {
                    newBarcode.PositionX = tcsCenter.X;
                    // Pitch and module size are scaled together on each axis, so horizontal and
                    // vertical modules can stretch by different amounts.
                    newBarcode.ModulePitchH = (int)Math.Round(twoDimBarcode.ModulePitchH * ScaleX);
                    newBarcode.ModuleSizeH = (int)Math.Round(twoDimBarcode.ModuleSizeH * ScaleX);
                }
                if (!DoubleOperations.AreVirtuallyEqual(ScaleY, 0))
                {
                    newBarcode.PositionY = tcsCenter.Y;
                    newBarcode.ModulePitchV = (int)Math.Round(twoDimBarcode.ModulePitchV * ScaleY);
                    newBarcode.ModuleSizeV = (int)Math.Round(twoDimBarcode.ModuleSizeV * ScaleY);
                }

                return newBarcode;
            }

            return null;
        }
    }
}
