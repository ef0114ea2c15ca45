/*
 * Looks up left and right guard values for each GS1 DataBar type, returning the smaller value when
 * isGuard is false and the larger one when it is true. Only Expanded and ExpandedStacked consult
 * the Gs1GuardInfo: the standard choice selects fixed values, and Custom returns the stored guard
 * as is. A null info is treated as a default instance, which is Std2011. All other listed types
 * use fixed pairs, and any unlisted type throws ArgumentException.
 */
using LmCore.MarkingData;
using System;

namespace LmCore.Conversion
{
    internal static class Gs1GuardInfoExtensions
    {
        /// <summary>
        /// Std2006 and Std2011 give the same left values, 10 or 30; for Custom, isGuard is ignored.
        /// </summary>
        public static int GetLeftGuard(this Gs1GuardInfo info, GS1DataBarObject.GS1DataBarType type, bool isGuard)
        {
            switch (type) {
                case GS1DataBarObject.GS1DataBarType.Expanded:
                case GS1DataBarObject.GS1DataBarType.ExpandedStacked:
                    info = info ?? new Gs1GuardInfo();
                    switch (info.Gs1Ltd) {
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
                            return info.LeftGuard;
                        default:
                            throw new ArgumentOutOfRangeException("info.Gs1Ltd");
                    }
                // The CCACCB variants use 10 or 20 on the left.
                case GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncatedCCACCB:
                case GS1DataBarObject.GS1DataBarType.StackedCCACCB:
                case GS1DataBarObject.GS1DataBarType.StackedOmnidirectionalCCACCB:
                case GS1DataBarObject.GS1DataBarType.LimitedCCACCB:
                case GS1DataBarObject.GS1DataBarType.ExpandedCCACCB:
                case GS1DataBarObject.GS1DataBarType.ExpandedStackedCCACCB:
                    if (!isGuard) {
                        return 10;
                    } else {
                        return 20;
                    }
                // Limited is grouped with the 30 values here but with the 20 values in
                // GetRightGuard.
                case GS1DataBarObject.GS1DataBarType.Limited:
                case GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncated:
                case GS1DataBarObject.GS1DataBarType.StackedOmnidirectional:
                case GS1DataBarObject.GS1DataBarType.Stacked:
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
        /// Right values differ from the left: Std2006 gives 10 or 20, while Std2011 returns 60
        /// whatever isGuard is, the same as the constructor default RightGuard.
        /// </summary>
        public static int GetRightGuard(this Gs1GuardInfo info, GS1DataBarObject.GS1DataBarType type, bool isGuard)
        {
            switch (type) {
                case GS1DataBarObject.GS1DataBarType.Expanded:
                case GS1DataBarObject.GS1DataBarType.ExpandedStacked:
                    info = info ?? new Gs1GuardInfo();
                    switch (info.Gs1Ltd) {
                        case Gs1GuardInfo.Gs1LtdTypes.Std2006:
                            if (!isGuard) {
                                return 10;
                            } else {
                                return 20;
                            }
                        case Gs1GuardInfo.Gs1LtdTypes.Std2011:
                            return 60;
                        case Gs1GuardInfo.Gs1LtdTypes.Custom:
                            return info.RightGuard;
                        default:
                            throw new ArgumentOutOfRangeException("info.Gs1Ltd");
                    }
                case GS1DataBarObject.GS1DataBarType.Limited:
                case GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncatedCCACCB:
                case GS1DataBarObject.GS1DataBarType.StackedCCACCB:
                case GS1DataBarObject.GS1DataBarType.StackedOmnidirectionalCCACCB:
                case GS1DataBarObject.GS1DataBarType.LimitedCCACCB:
                case GS1DataBarObject.GS1DataBarType.ExpandedCCACCB:
                case GS1DataBarObject.GS1DataBarType.ExpandedStackedCCACCB:
                    if (!isGuard) {
                        return 10;
                    } else {
                        return 20;
                    }
                // Only these two types use 30 on the right; Stacked with isGuard true, for
                // example, gets 30 on the left but 20 on the right.
                case GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncated:
                case GS1DataBarObject.GS1DataBarType.StackedOmnidirectional:
                    if (!isGuard) {
                        return 10;
                    } else {
                        return 30;
                    }
                case GS1DataBarObject.GS1DataBarType.Stacked:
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
