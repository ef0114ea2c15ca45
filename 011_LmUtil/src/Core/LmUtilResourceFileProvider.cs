/*
 * Stub IResourceFileProvider for this utility: font and logo lookups always return null, no
 * convert parameter is ever cached, and both clear methods do nothing.
 */
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmUtil.Core
{
    internal class LmUtilResourceFileProvider : IResourceFileProvider
    {
        #region IResourceFileProvider member

        public ResourceFile GetFontResource(string key)
        {
            return null;
        }
        public ResourceFile GetLogoResource(string key)
        {
            return null;
        }
        public VecConvertParameter GetCachedVecConvertParameter(string key) { return null; }
        public void ClearCachedVecConvertParameter(string key) { }
        public void ClearAllCachedVecConvertParameters() { }
        #endregion
    }
}
