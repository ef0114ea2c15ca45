/*
 * Adapts a TextObject to ITrackerRelatedTextWrapper for the text tracker, with the same
 * pass-through properties and measuring methods as the lookup-text wrapper. It differs in two
 * places. A tracker area can always be created, and the height counts rows by decoding the text
 * data, including its function characters, and splitting the result into rows. Width, row
 * character counts and arc angles come from VectorHelper. Clone and the three-argument arc method
 * operate on the object returned by CreateClone so the wrapped object's properties are not
 * assigned.
 */
using System;
using System.Linq;
using System.Drawing;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// TextTracker生成用標準文字オブジェクトラップクラス
    /// 文字オブジェクトでくくっても生成出来るかチェックする
    /// </summary>
    internal class StandardTextWrapper : ITrackerRelatedTextWrapper, ICloneable
    {
        /// <summary>
        /// The wrapped text object. Setters below write to it directly.
        /// </summary>
        private TextObject relatedObj;

        internal StandardTextWrapper(TextObject obj)
        {
            this.relatedObj = obj;
        }
        public ItemBase RelatedObj { get { return relatedObj; } }
        public TrackerType TrackerType { get { return TrackerType.Text; } }
        /// <summary>
        /// Shape is writable so the tracker can turn straight text into arc text and back.
        /// </summary>
        public TextShape Shape { get { return relatedObj.Shape; } set { this.relatedObj.Shape = value; } }
        public TextOrigin HOrigin { get { return relatedObj.HOrigin; } }
        public TextVertOrigin VOrigin { get { return relatedObj.VOrigin; } }
        public int CharHeight { get { return relatedObj.CharHeight; } set { this.relatedObj.CharHeight = value; } }
        public int CharWidth { get { return this.relatedObj.CharWidth; } set { this.relatedObj.CharWidth = value; } }
        public CharIntervalType IntervalType { get { return this.relatedObj.IntervalType; } }
        public int CharInterval { get { return this.relatedObj.CharInterval; } set { this.relatedObj.CharInterval = value; } }
        public TextLayout Layout { get { return this.relatedObj.Layout; } }
        public int TextWidth { get { return this.relatedObj.TextWidth; } set { this.relatedObj.TextWidth = value; } }
        public int LineInterval { get { return relatedObj.LineInterval; } set { this.relatedObj.LineInterval = value; } }
        public int Radius { get { return this.relatedObj.Radius; } set { this.relatedObj.Radius = value; } }
        public int CharIntervalAngle { get { return this.relatedObj.CharIntervalAngle; } set { this.relatedObj.CharIntervalAngle = value; } }
        public int TextOpenAngle { get { return this.relatedObj.TextOpenAngle; } set { this.relatedObj.TextOpenAngle = value; } }
        public int TextCenterX { get { return this.relatedObj.TextCenterX; } set { this.relatedObj.TextCenterX = value; } }
        public int TextCenterY { get { return this.relatedObj.TextCenterY; } set { this.relatedObj.TextCenterY = value; } }
        public int BaseAngle { get { return this.relatedObj.BaseAngle; } set { this.relatedObj.BaseAngle = value; } }
        public int PositionX { get { return this.relatedObj.PositionX; } set { this.relatedObj.PositionX = value; } }
        public int PositionY { get { return this.relatedObj.PositionY; } set { this.relatedObj.PositionY = value; } }
        public int Angle { get { return this.relatedObj.Angle; } set { this.relatedObj.Angle = value; } }
        /// <summary>
        /// Group offset later added when track positions are computed.
        /// </summary>
        public Point ObjectGroupPos { get { return this.relatedObj.ObjectGroupPos; } }
        public TVVector[] Vector { get { return this.relatedObj.Vector; } }

        /// <summary>
        /// The copied reference is swapped for the object from CreateClone so the two wrappers do
        /// not hold the same reference.
        /// </summary>
        public object Clone()
        {
            StandardTextWrapper clone = (StandardTextWrapper)this.MemberwiseClone();
            clone.relatedObj = relatedObj.CreateClone<TextObject>();
            return clone;
        }

        /// <summary>
        /// Always true for standard text, unlike the lookup wrapper, which rejects a reversed row
        /// range.
        /// </summary>
        public bool CanCreateTrackerArea()
        {
            return true;
        }

        public int CalcTrackerWidth()
        {
            return VectorHelper.GetStraightTextWidth(relatedObj);
        }

        public int CalcTrackerHeight()
        {
            // The root file and marking file are looked up from the object's parents and passed to
            // the decoder.
            RootFile root = this.relatedObj.GetParent<RootFile>();
            MarkingFile markingFile = this.relatedObj.GetParent<MarkingFile>();
            // Function characters are expanded in text mode, limited by GetMaxDecodedDataLength,
            // so the row count reflects the text as it will be laid out rather than the raw data.
            string decoded = VectorHelper.DecodeFunctionCharacter(
                root,
                markingFile,
                this.relatedObj.Data,
                FunctionCharDecodeOption.Text,
                this.relatedObj.GetMaxDecodedDataLength());
            // The row count is the number of lines the decoded string splits into.
            int rowCount = TextEditHelper.SplitIntoRows(decoded, true).Length;

            // For example, 3 decoded rows with CharHeight 1000 and LineInterval 1500 give 1000 + 2
            // * 1500 = 4000.
            return relatedObj.CharHeight + relatedObj.LineInterval * (rowCount - 1);
        }

        public int[] GetTextCharCountOfEachRow()
        {
            return VectorHelper.GetTextCharCountOfEachRow(relatedObj);
        }

        public int CalcMaxLength()
        {
            var lengths = VectorHelper.GetTextCharCountOfEachRow(relatedObj);
            // Null or empty row counts give 0, avoiding Max on an empty array.
            if (null == lengths || 0 == lengths.Length)
            {
                return 0;
            }

            return lengths.Max();
        }

        public int[] GetArcTextOpenAngleEachRow()
        {
            return VectorHelper.GetArcTextOpenAngleEachRow(relatedObj);
        }

        /// <summary>
        /// Previews per-row arc angles for the given shape, radius and line interval by setting
        /// them on the CreateClone result instead of the wrapped text.
        /// </summary>
        public int[] GetArcTextOpenAngleEachRow(TextShape shape, int radius, int lineInterval)
        {
            TextObject clone = this.relatedObj.CreateClone<TextObject>();
            clone.Shape = shape;
            clone.Radius = radius;
            clone.LineInterval = lineInterval;
            return VectorHelper.GetArcTextOpenAngleEachRow(clone);
        }
    }
}
