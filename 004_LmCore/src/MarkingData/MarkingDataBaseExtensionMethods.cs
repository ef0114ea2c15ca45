/*
 * Extension lookups that walk from a file, group or object to its enclosing MarkingFile via
 * GetParent and return that file's general or external-offset setting. Any other data type, or a
 * missing file, yields null.
 */
namespace LmCore.MarkingData
{
    public static class MarkingDataBaseExtensionMethods
    {
        public static GeneralSetting FindGeneralSetting(this MarkingDataBase data)
        {
            if (data is MarkingFile || data is ObjectGroup || data is MarkingObjectBase)
            {
                return data.GetParent<MarkingFile>()?.General;
            }
            return null;
        }

        public static ExternalOffsetSetting FindExternalOffset(this MarkingDataBase data)
        {
            if (data is MarkingFile || data is ObjectGroup || data is MarkingObjectBase)
            {
                var file = data.GetParent<MarkingFile>();
                return file?.ExternalOffset;
            }

            return null;
        }
    }
}
