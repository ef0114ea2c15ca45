using LmCore.MarkingData;
using System;

namespace LmCore.Conversion
{
    internal static class Gs1GuardInfoExtensions
    {
        /// <summary>
        /// Returns the left quiet-zone width for a barcode type, and isGuard selects the wider
        /// value. Only the Expanded types look at info. An unlisted type throws ArgumentException.
        /// </summary>
        public static int GetLeftGuard(this Gs1GuardInfo info, GS1DataBarObject.GS1DataBarType type, bool isGuard)
        {
            switch (type) {
                case GS1DataBarObject.GS1DataBarType.RSExpanded:
                case GS1DataBarObject.GS1DataBarType.RSExpandedStacked:
                    // A null info falls back to the default Std2011 settings.
                    info = info ?? new Gs1GuardInfo();
                    switch (info.Gs1Ltd) {
                        // Std2006 and Std2011 give the same left widths. They differ only on the
                        // right side.
                        case Gs1GuardInfo.Gs1LtdTypes.Std2006:
                            if (!isGuard) {
                                return 10;
                            } else {
                                return 30;
                            }
                        case Gs1GuardInfo.Gs1LtdTypes.Std2011:
                            if (!isGuard) {
                                return 10;
                            } else {
                                return 30;
                            }
                        case Gs1GuardInfo.Gs1LtdTypes.Custom:
                            // A custom width is returned as stored, whatever isGuard is.
                            return info.LeftGuard;
                        default:
                            throw new ArgumentOutOfRangeException("info.Gs1Ltd");
                    }
                case GS1DataBarObject.GS1DataBarType.EANUCCComposite:
                case GS1DataBarObject.GS1DataBarType.CompositeEAN13:
                case GS1DataBarObject.GS1DataBarType.CompositeEAN8:
                case GS1DataBarObject.GS1DataBarType.CompositeUPCA:
                case GS1DataBarObject.GS1DataBarType.CompositeUPCE:
                case GS1DataBarObject.GS1DataBarType.GSI1128Composite:
                    if (!isGuard) {
                        return 10;
                    } else {
                        return 20;
                    }
                case GS1DataBarObject.GS1DataBarType.Ltd:
                case GS1DataBarObject.GS1DataBarType.TruncatedOmnidirectional:
                case GS1DataBarObject.GS1DataBarType.StackOmnidirectional:
                case GS1DataBarObject.GS1DataBarType.UnionEANUPC:
                    if (!isGuard) {
                        return 10;
                    } else {
                        return 30;
                    }
                default:
                    throw new ArgumentException("type");
            }
        }

        /// <summary>
        /// Grouping differs from the left side. Ltd and UnionEANUPC use 20 here with a guard,
        /// against 30 on the left.
        /// </summary>
        public static int GetRightGuard(this Gs1GuardInfo info, GS1DataBarObject.GS1DataBarType type, bool isGuard)
        {
            switch (type) {
                case GS1DataBarObject.GS1DataBarType.RSExpanded:
                case GS1DataBarObject.GS1DataBarType.RSExpandedStacked:
                    // A null info falls back to the default Std2011 settings.
                    info = info ?? new Gs1GuardInfo();
                    switch (info.Gs1Ltd) {
                        case Gs1GuardInfo.Gs1LtdTypes.Std2006:
                            if (!isGuard) {
                                return 10;
                            } else {
                                return 20;
                            }
                        case Gs1GuardInfo.Gs1LtdTypes.Std2011:
                            // Std2011 gives 60 whether or not isGuard is set.
                            return 60;
                        case Gs1GuardInfo.Gs1LtdTypes.Custom:
                            // A custom width is returned as stored, whatever isGuard is.
                            return info.RightGuard;
                        default:
                            throw new ArgumentOutOfRangeException("info.Gs1Ltd");
                    }
                case GS1DataBarObject.GS1DataBarType.Ltd:
                case GS1DataBarObject.GS1DataBarType.EANUCCComposite:
                case GS1DataBarObject.GS1DataBarType.CompositeEAN13:
                case GS1DataBarObject.GS1DataBarType.CompositeEAN8:
                case GS1DataBarObject.GS1DataBarType.CompositeUPCA:
                case GS1DataBarObject.GS1DataBarType.CompositeUPCE:
                case GS1DataBarObject.GS1DataBarType.GSI1128Composite:
                    if (!isGuard) {
                        return 10;
                    } else {
                        return 20;
                    }
                case GS1DataBarObject.GS1DataBarType.TruncatedOmnidirectional:
                case GS1DataBarObject.GS1DataBarType.StackOmnidirectional:
                    if (!isGuard) {
                        return 10;
                    } else {
                        return 30;
                    }
                case GS1DataBarObject.GS1DataBarType.UnionEANUPC:
                    if (!isGuard) {
                        return 10;
                    } else {
                        return 20;
                    }
                default:
                    throw new ArgumentException("type");
            }
        }
    }
}
