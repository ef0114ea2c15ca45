using System;
using System.ComponentModel;

using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// A class that defines script object data.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ScriptConverter))]
    public class ScriptObject : ResourcedObjectBase
    {
        /// <summary>
        /// Constructs an instance.
        /// </summary>
        public ScriptObject()
            : this(ScriptType.Custom)
        {
        }

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="type">Script object type.</param>
        public ScriptObject(ScriptType type)
            : base(MarkingObjectType.SCRIPT, string.Empty)
        {
            // The setter of Type is private, so a script object's type is fixed once it is
            // constructed.
            this.Type = type;
        }

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="key">Script key.</param>
        public ScriptObject(string key)
            : base(MarkingObjectType.SCRIPT, key)
        {
            // A script built from a key is always of Custom type.
            this.Type = ScriptType.Custom;
        }

        /// <summary>
        /// Members give the editor order of this class's visible properties; OutputTerminal is 0,
        /// so it comes first.
        /// </summary>
        private enum DisplayOrder
        {
            OutputTerminal,
        }

        #region Properties
        /// <summary>
        /// Font.
        /// </summary>
        [Browsable(false)]
        public override int Font
        {
            // A script has no font: reads always give 0 and assigned values are dropped.
            get { return 0; }
            set { }
        }

        /// <summary>
        /// X Position.
        /// </summary>
        [Browsable(false)]
        public override int PositionX
        {
            // These overrides only hide position, angle and offsets from the editor; the values
            // still live in the base class.
            get { return base.PositionX; }
            set { base.PositionX = value; }
        }


        /// <summary>
        /// Y Position.
        /// </summary>
        [Browsable(false)]
        public override int PositionY
        {
            get { return base.PositionY; }
            set { base.PositionY = value; }
        }

        /// <summary>
        /// Angle.
        /// </summary>
        [Browsable(false)]
        public override int Angle
        {
            get { return base.Angle; }
            set { base.Angle = value; }
        }

        /// <summary>
        /// Laser Power Offset.
        /// </summary>
        [Browsable(false)]
        public override int LaserPowerOffset
        {
            get { return base.LaserPowerOffset; }
        }

        /// <summary>
        /// Scan Speed Offset.
        /// </summary>
        [Browsable(false)]
        public override int ScanSpeedOffset
        {
            get { return base.ScanSpeedOffset; }
        }

        /// <summary>
        /// Script object type.
        /// </summary>
        [Browsable(false)]
        public ScriptType Type { get; private set; } 

        /// <summary>
        /// Output terminal no.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.OutputTerminal)]
        public int OutputTerminal { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Output and Custom scripts start with an empty Name; any other type keeps the Name set by
        /// the base constructor.
        /// </summary>
        internal static ScriptObject CreateNewScriptObject(ScriptType type)
        {
            var result = new ScriptObject(type);
            switch(type)
            {
                case ScriptType.Output:
                    result.Name = string.Empty;
                    break;
                case ScriptType.Custom:
                    result.Name = string.Empty;
                    break;
                default: break;
            }
            return result;
        }
    #endregion
    }
}
