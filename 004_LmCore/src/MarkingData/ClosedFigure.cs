/*
 * Holds the settings shared by closed figures, namely path offset, overlap length, fill flag, fill
 * direction, fill pitch and fill margin, on top of the base Figure. Each property stores its value
 * in a private field and then raises a change notification under the property's own name, with no
 * recalculation here. The attributes control how the properties pane shows and bounds them:
 * PropertyOrder follows the private DisplayOrder enum, and FixedPoint(3) with FixedPointConverter
 * applies to the integer lengths.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    // **************************************************************************
    /// <summary>
    /// Closed-type figure class.
    /// </summary>
    // **************************************************************************
    [Serializable]
    public class ClosedFigure : Figure
    {
        // ---------------------------------------------------
        // Display order in the properties pane
        // ---------------------------------------------------
        private enum DisplayOrder
        {
            // Pass offset value
            PathOffset = 0, 
            // Peripheral length
            Overlap,
            // Padding necessity flag
            Fill,
            // Padding direction
            FillDirection,
            // Pitch
            FillPitch,
            // The margin
            FillMargin
        }

        // ---------------------------------------------------
        // Data members
        // ---------------------------------------------------
        // Pass offset value
        private int passOffset;

        // Peripheral length
        private int overlap;

        // Padding necessity flag
        private bool fill = false;

        // padding direction
        private FillDirectionType direction;

        // Pitch
        private int fillPitch = 35;

        // Margin
        private int fillMargin = 0;

        /// <summary>
        /// Protected, so only derived figure classes construct it, and the name is handed to Figure
        /// unchanged. Fields left unset keep their initializers: fill off, pitch 35 and margin 0.
        /// </summary>
        protected ClosedFigure(string name)
            : base(name)
        {}

        /// <summary>
        /// ShiftableRange bounds this to -1000..1000, so the offset may be negative. The backing
        /// field is named passOffset, but notifications use "PathOffset".
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(-1000, 1000)]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.PathOffset)]
        public int PathOffset
        {
            get { return passOffset; }
            set
            {
                passOffset = value;
                // The string must match the property name, not the field name, for listeners that
                // bind by name.
                RaisePropertyChanged("PathOffset");
            }
        }

        /// <summary>
        /// Limited to 0..20000, so unlike PathOffset the overlap cannot go negative.
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(0, 20000)]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.Overlap)]
        public int Overlap
        {
            get { return overlap; }
            set
            {
                overlap = value;
                RaisePropertyChanged("Overlap");
            }
        }

        /// <summary>
        /// RefreshProperties.All makes the pane re-read every property after Fill changes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.Fill)]
        public bool Fill
        {
            get { return fill; }
            set
            {
                fill = value;
                RaisePropertyChanged("Fill");
            }
        }

        [PropertyOrder((int)DisplayOrder.FillDirection)]
        public FillDirectionType FillDirection
        {
            get { return direction; }
            set
            {
                direction = value;
                RaisePropertyChanged("FillDirection");
            }
        }

        /// <summary>
        /// FillPitch and FillMargin carry no ShiftableRange, so no range is declared for them here.
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.FillPitch)]
        public int FillPitch
        {
            get { return fillPitch; }
            set
            {
                fillPitch = value;
                RaisePropertyChanged("FillPitch");
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.FillMargin)]
        public int FillMargin
        {
            get { return fillMargin; }
            set
            {
                fillMargin = value;
                RaisePropertyChanged("FillMargin");
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals")]
        protected override void DoValidateInstance(Object changedObject,
            string propertyName)
        {
            // Adds no checks of its own, so validation is whatever the base Figure performs.
            base.DoValidateInstance(changedObject, propertyName);
        }
    }
}
