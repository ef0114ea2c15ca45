/*
 * Holds the state shared while one marking file's XML is parsed: the parser factory, the marking
 * file being built, the object group currently being filled, and a function limit checker.
 * Target-dependent settings such as flying mode come from an overriding context when one has been
 * assigned. Otherwise they come from the file read context given at construction, and the implicit
 * conversion follows the same rule. The marking file stays null until CreateMarkFile is called, so
 * properties that read it see null before then.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Parsers.Core
{
    internal class XMarkDataParseContext
    {
        private readonly XMarkFileReadContext _context;

        internal XMarkDataParseContext(XMarkDataParserFactory factory, XMarkFileReadContext context)
        {
            ThrowIf.Null(factory, nameof(factory));
            ThrowIf.Null(context, nameof(context));

            // Everything except the factory and read context starts unset. CurrentObjGroup,
            // FuncLimChecker and the override are assigned later by callers.
            this.MarkFile = null;
            this.CurrentObjGroup = null;
            this.FuncLimChecker = null;
            this.Factory = factory;
            this._context = context;
        }

        internal XMarkDataParserFactory Factory { get; private set; }

        internal MarkingFile MarkFile { get; private set; }

        internal ObjectGroup CurrentObjGroup { get; set; }

        /// <summary>
        /// Write-only from outside; its effect shows through the mode properties and the conversion
        /// below.
        /// </summary>
        internal TargetDependentContext OverridingTargetDependentContext { private get; set; }

        internal IFunctionLimitChecker FuncLimChecker { get; set; }

        /// <summary>
        /// Write-only; the value is passed straight through to the read context.
        /// </summary>
        internal string ReadingSpecVersion { set { this._context.ReadingSpecVersion = value; } }

        internal FlyingModeOptions FlyingMode
        {
            get
            {
                var ctxt = this.OverridingTargetDependentContext ?? this._context;
                return ctxt.ResolveFlyingMode(this.MarkFile);
            }
        }

        internal FlyingTriggerOptions FlyingTriggerMode
        {
            get
            {
                var ctxt = this.OverridingTargetDependentContext ?? this._context;
                return ctxt.ResolveFlyingTriggerMode(this.MarkFile);
            }
        }

        internal PlatformCompatibleMode PlatformCompatibleMode
        {
            get
            {
                var ctxt = this.OverridingTargetDependentContext ?? this._context;
                return ctxt.PlatformCompatibleMode;
            }
        }

        public static implicit operator TargetDependentContext(XMarkDataParseContext context)
        {
            return context.OverridingTargetDependentContext ?? context._context;
        }

        /// <summary>
        /// The checker held in FuncLimChecker at this moment is the one passed to
        /// ResolveDefaultSettings, so a later assignment does not affect these defaults. The new
        /// file replaces any earlier one.
        /// </summary>
        internal void CreateMarkFile(MachineParameters machineParameters)
        {
            MarkingFile markingFile = new MarkingFile(LmData.Properties.Constants.Default.DefaultFileName)
                                          {
                                              LaserGroup = machineParameters.LaserGroup
                                          };
            markingFile.ResolveDefaultSettings(FuncLimChecker);
            this.MarkFile = markingFile;
        }
    }
}
