/*
 * Wraps DetermineIsLimited so that a null checker means no limits: IsSupported is then true and
 * IsNotSupported false. For any checker, the two results are exact opposites.
 */
namespace LmCore.Utility
{
    public static class IFunctionLimitCheckerExtensionMethods
    {
        public static bool IsSupported(this IFunctionLimitChecker funcLimChecker, MarkingData.FunctionLimitKeys key)
        {
            return (null == funcLimChecker) || !funcLimChecker.DetermineIsLimited(key);
        }

        public static bool IsNotSupported(this IFunctionLimitChecker funcLimChecker, MarkingData.FunctionLimitKeys key)
        {
            return (null != funcLimChecker) && funcLimChecker.DetermineIsLimited(key);
        }
    }
}
