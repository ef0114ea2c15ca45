/*
 * Adapts a LookupTextObject to ITrackerRelatedTextWrapper so the text tracker can read its layout,
 * edit it and measure the tracker box. Most properties pass straight through to the wrapped
 * object, so setters change that object directly. The origins, layout, interval type, group
 * position and vector are read-only here. Height and creatability come from the object's
 * StartRowIndex..EndRowIndex row range, while width, row lengths and arc angles come from
 * VectorHelper. Clone and the three-argument arc method work on the object returned by CreateClone
 * rather than the wrapped one.
 */
using System;
using System.Linq;
using System.Drawing;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    internal class LookupTextWrapper : ITrackerRelatedTextWrapper, ICloneable
    {
        /// <summary>
        /// The wrapped object. Every property getter and setter reads or writes it without any
        /// copy.
        /// </summary>
        private LookupTextObject relatedObj;

        internal LookupTextWrapper(LookupTextObject obj)
        {
            this.relatedObj = obj;
        }

        /// <summary>
        /// Returns the same instance given to the constructor, typed as ItemBase.
        /// </summary>
        public ItemBase RelatedObj
        {
            get { return relatedObj; }
        }

        /// <summary>
        /// Fixed value. TextTracker copies it into its own Type when it builds the inner trackers.
        /// </summary>
        public TrackerType TrackerType
        {
            get { return TrackerType.LookupText; }
        }

        #region MarkingData.Text 系共通プロパティ

        /// <summary>
        /// Writable so a transform can switch the object between straight and arc shapes.
        /// </summary>
        public TextShape Shape
        {
            get { return this.relatedObj.Shape; }
            set { this.relatedObj.Shape = value; }
        }

        public TextOrigin HOrigin
        {
            get { return this.relatedObj.HOrigin; }
        }

        public TextVertOrigin VOrigin
        {
            get { return this.relatedObj.VOrigin; }
        }

        public TextLayout Layout
        {
            get { return this.relatedObj.Layout; }
        }

        public CharIntervalType IntervalType
        {
            get { return this.relatedObj.IntervalType; }
        }

        public int CharHeight
        {
            get { return this.relatedObj.CharHeight; }
            set { this.relatedObj.CharHeight = value; }
        }

        public int CharWidth
        {
            get { return this.relatedObj.CharWidth; }
            set { this.relatedObj.CharWidth = value; }
        }

        public int CharInterval
        {
            get { return this.relatedObj.CharInterval; }
            set { this.relatedObj.CharInterval = value; }
        }

        public int TextWidth
        {
            get { return this.relatedObj.TextWidth; }
            set { this.relatedObj.TextWidth = value; }
        }

        public int LineInterval
        {
            get { return this.relatedObj.LineInterval; }
            set { this.relatedObj.LineInterval = value; }
        }

        public int Radius
        {
            get { return this.relatedObj.Radius; }
            set { this.relatedObj.Radius = value; }
        }

        public int CharIntervalAngle
        {
            get { return this.relatedObj.CharIntervalAngle; }
            set { this.relatedObj.CharIntervalAngle = value; }
        }

        public int TextOpenAngle
        {
            get { return this.relatedObj.TextOpenAngle; }
            set { this.relatedObj.TextOpenAngle = value; }
        }

        public int TextCenterX
        {
            get { return this.relatedObj.TextCenterX; }
            set { this.relatedObj.TextCenterX = value; }
        }

        public int TextCenterY
        {
            get { return this.relatedObj.TextCenterY; }
            set { this.relatedObj.TextCenterY = value; }
        }

        public int BaseAngle
        {
            get { return this.relatedObj.BaseAngle; }
            set { this.relatedObj.BaseAngle = value; }
        }

        public int PositionX
        {
            get { return this.relatedObj.PositionX; }
            set { this.relatedObj.PositionX = value; }
        }

        public int PositionY
        {
            get { return this.relatedObj.PositionY; }
            set { this.relatedObj.PositionY = value; }
        }

        public int Angle
        {
            get { return this.relatedObj.Angle; }
            set { this.relatedObj.Angle = value; }
        }

        /// <summary>
        /// Offset of the containing group, which TextTrackerHelper adds to computed track
        /// positions.
        /// </summary>
        public Point ObjectGroupPos
        {
            get { return this.relatedObj.ObjectGroupPos; }
        }

        public TVVector[] Vector
        {
            get { return this.relatedObj.Vector; }
        }

        #endregion

        /// <summary>
        /// MemberwiseClone copies the reference to relatedObj, so it is replaced by the object
        /// returned by CreateClone. Without that, both wrappers would keep the same reference.
        /// </summary>
        public object Clone()
        {
            LookupTextWrapper clone = (LookupTextWrapper)this.MemberwiseClone();
            clone.relatedObj = relatedObj.CreateClone<LookupTextObject>();
            return clone;
        }

        /// <summary>
        /// A tracker area exists only when the row range is not reversed. For example, start 3 and
        /// end 2 give false, and TextTracker then creates no area.
        /// </summary>
        public bool CanCreateTrackerArea()
        {
            return relatedObj.EndRowIndex >= relatedObj.StartRowIndex;
        }

        public int CalcTrackerWidth()
        {
            return VectorHelper.GetStraightTextWidth(relatedObj);
        }

        public int CalcTrackerHeight()
        {
            // Abs counts the rows inclusively in either direction. For example, rows 2..4 give 3.
            int rowCount = Math.Abs(relatedObj.EndRowIndex - relatedObj.StartRowIndex) + 1;
            // One character height plus a line interval for each extra row. For example,
            // CharHeight 500, LineInterval 800 and 3 rows give 500 + 1600 = 2100.
            return relatedObj.CharHeight + relatedObj.LineInterval * (rowCount - 1);
        }

        public int[] GetTextCharCountOfEachRow()
        {
            return VectorHelper.GetTextCharCountOfEachRow(relatedObj);
        }

        public int CalcMaxLength()
        {
            var lengths = VectorHelper.GetTextCharCountOfEachRow(relatedObj);
            // A null or empty row list gives 0 instead of letting Max throw on an empty sequence.
            if (null == lengths || 0 == lengths.Length)
            {
                return 0;
            }

            // Longest row in characters. For example, counts {4, 7, 2} give 7.
            return lengths.Max();
        }

        public int[] GetArcTextOpenAngleEachRow()
        {
            return VectorHelper.GetArcTextOpenAngleEachRow(relatedObj);
        }

        /// <summary>
        /// Computes per-row arc angles for a shape, radius and line interval that are not applied
        /// yet. The values are set on the object from CreateClone, so the wrapped object's
        /// properties are not assigned.
        /// </summary>
        public int[] GetArcTextOpenAngleEachRow(TextShape shape, int radius, int lineInterval)
        {
            LookupTextObject clone = this.relatedObj.CreateClone<LookupTextObject>();
            clone.Shape = shape;
            clone.Radius = radius;
            clone.LineInterval = lineInterval;
            return VectorHelper.GetArcTextOpenAngleEachRow(clone);
        }
    }
}
