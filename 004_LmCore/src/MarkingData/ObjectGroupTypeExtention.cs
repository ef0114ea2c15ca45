/*
 * Maps ObjectGroupType values to a compatibility flag and to a display name taken from resources.
 */
using LmData.Properties;

namespace LmCore.MarkingData
{
    public static class ObjectGroupTypeExtention
    {
        /// <summary>
        /// 旧製品
        /// </summary>
        public static bool IsCompatible(this ObjectGroupType type)
        {
            // Only Compatible_1 and Compatible_2 yield true; every other value falls through to
            // false.
            switch (type)
            {
                case ObjectGroupType.Compatible_1:
                case ObjectGroupType.Compatible_2:
                    return true;
            }
            return false;
        }

        public static string ToDisplayTypeName(this ObjectGroupType type)
        {
            switch (type)
            {
                case ObjectGroupType.Compatible_1:
                    return Resources.RES_NewCompatibleObjectGroupName1;
                case ObjectGroupType.Compatible_2:
                    return Resources.RES_NewCompatibleObjectGroupName2;
                // Any other type shows the generic object-group name.
                default:
                    return Resources.ObjectGroupClassName;
            }
        }
    }
}
