/*
 * Shared set of conversion targets that section converters fill in during one file's conversion.
 * It holds the owning data, the environment, single settings, and integer-keyed collections of
 * settings and objects. Which collections exist depends on the constructor: the root file form
 * creates counters, expiries, lots and font files, while the marking file form creates counters,
 * expiries, lots and all object and group dictionaries. Collections a constructor does not create
 * stay null, as does Env in the marking file form, so converters must touch only members valid for
 * their owner type.
 */
using LmCore.MarkingData;
using System.Collections.Generic;

namespace LmCore.Conversion
{
    internal class SectionConverterTargets
    {
        public SectionConverterTargets(RootFile owner, EnvironmentSetting env)
        {
            this.Counters = new Dictionary<int, FunctionCounterSetting>();
            this.Expiries = new Dictionary<int, FunctionLimitDateSetting>();
            this.Lots = new Dictionary<int, FunctionLotSetting>();
            this.FontFiles = new List<ResourceFile>();

            this.Owner = owner;
            this.Env = env;
        }

        public SectionConverterTargets(MarkingFile owner)
        {
            this.Counters = new Dictionary<int, FunctionCounterSetting>();
            this.Expiries = new Dictionary<int, FunctionLimitDateSetting>();
            this.Lots = new Dictionary<int, FunctionLotSetting>();
            this.Texts = new Dictionary<int, LookupTextObject>();
            this.Barcodes = new Dictionary<int, BarcodeObject>();
            this.Logos = new Dictionary<int, LogoObject>();
            this.PointRadObjects = new Dictionary<int, PointRadiationObject>();
            this.CustomShapeObjects = new Dictionary<int, CustomShapeObject>();
            this.CustomShapeElements = new Dictionary<int, CustomShapeElement>();
            this.ThreeDimShapes = new Dictionary<int, ThreeDimensionalShape>();
            this.StepAdjusts = new Dictionary<int, StepAdjustSetting>();
            this.Groups = new Dictionary<int, ObjectGroup>();
            this.MarkingObjects = new Dictionary<int, List<MarkingObjectBase>>();

            this.Owner = owner;
        }


        /// <summary>
        /// Typed as the common base, so it holds whichever root file or marking file was passed in.
        /// </summary>
        public MarkingDataBase Owner
        {
            get;
            private set;
        }

        public EnvironmentSetting Env
        {
            get;
            private set;
        }

        /// <summary>
        /// The collections have private setters, so their identity is fixed after construction
        /// while converters fill their contents.
        /// </summary>
        public IDictionary<int, FunctionCounterSetting> Counters
        {
            get;
            private set;
        }

        public IDictionary<int, FunctionLimitDateSetting> Expiries
        {
            get;
            private set;
        }

        public IDictionary<int, FunctionLotSetting> Lots
        {
            get;
            private set;
        }

        /// <summary>
        /// Single settings like this one are null until a converter assigns them through their
        /// public setters.
        /// </summary>
        public LaserBaseSetting Laser
        {
            get;
            set;
        }

        public FunctionRankSetting Rank
        {
            get;
            set;
        }

        public ExternalOffsetSetting External
        {
            get;
            set;
        }

        public GeneralSetting General
        {
            get;
            set;
        }

        public FlyingSettingBase Flying
        {
            get;
            set;
        }

        public ObjectGroup Group
        {
            get;
            set;
        }

        public IDictionary<int, ObjectGroup> Groups
        {
            get;
            private set;
        }

        public StepRepeatSetting StepRepeat
        {
            get;
            set;
        }

        public IDictionary<int, StepAdjustSetting> StepAdjusts
        {
            get;
            private set;
        }

        public IDictionary<int, LookupTextObject> Texts
        {
            get;
            private set;
        }

        public IDictionary<int, BarcodeObject> Barcodes
        {
            get;
            private set;
        }

        public IDictionary<int, LogoObject> Logos
        {
            get;
            private set;
        }

        public IDictionary<int, PointRadiationObject> PointRadObjects
        {
            get;
            private set;
        }

        public IDictionary<int, CustomShapeObject> CustomShapeObjects
        {
            get;
            private set;
        }

        public IDictionary<int, CustomShapeElement> CustomShapeElements
        {
            get;
            private set;
        }

        public IDictionary<int, ThreeDimensionalShape> ThreeDimShapes
        {
            get;
            private set;
        }

        /// <summary>
        /// Each id maps to a list, so one key can hold several marking objects.
        /// </summary>
        public IDictionary<int, List<MarkingObjectBase>> MarkingObjects
        {
            get;
            private set;
        }

        /// <summary>
        /// Null when built from a marking file; SysIniFileConverter.Read copies it to an array
        /// after conversion.
        /// </summary>
        public IList<ResourceFile> FontFiles
        {
            get;
            private set;
        }
    }
}
