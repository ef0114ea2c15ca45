/*
 * Finds resource files in a collection by file name, by file type, or by membership in the fsys
 * file types. Null entries are skipped, and a null collection is treated as empty. The name and
 * type searches return null when nothing matches, while the fsys search returns an empty sequence.
 * Instances come from a lazily created single instance.
 */
using LmCore.MarkingData;
using LmCore.Session;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Utility
{
    internal class ResourceFileUtil
    {
        #region Constructors

        [System.Diagnostics.DebuggerStepThrough]
        private ResourceFileUtil()
        {
        }

        [System.Diagnostics.DebuggerStepThrough]
        internal static ResourceFileUtil GetInstance()
        {
            // Creates the instance on the first call and returns the stored one afterwards.
            return instance ?? (instance = new ResourceFileUtil());
        }
        #endregion Constructors

        #region Methods

        internal LmCore.MarkingData.ResourceFile FindFirst(LmFileInfo fileInfo, IEnumerable<ResourceFile> resourceFiles)
        {
            ResourceFile result = null;
            // A null fileInfo or a missing name leaves assumedFilename empty, so the search is
            // skipped and null is returned.
            var assumedFilename = fileInfo?.Filename ?? string.Empty;

            if (!string.IsNullOrEmpty(assumedFilename) && resourceFiles != null)
            {
                foreach (var resource in resourceFiles)
                {
                    if (resource == null)
                        continue;

                    var resourceFilename = resource.InnerFileInfo?.Filename ?? string.Empty;
                    if (string.IsNullOrEmpty(resourceFilename))
                        continue;

                    // Names are compared with StringHelper.CompareOrdinalIgnoreCase, and the first
                    // match in enumeration order wins.
                    if (StringHelper.CompareOrdinalIgnoreCase(assumedFilename, resourceFilename))
                    {
                        result = resource;
                        break;
                    }
                }
            }

            return result;
        }

        internal ResourceFile FindFirst(LmFileType fileType, IEnumerable<ResourceFile> resourceFiles)
        {
            ResourceFile result = null;
            if (resourceFiles != null)
            {
                // Only these six types are searched; any other type returns null even if a
                // resource of that type exists.
                switch (fileType)
                {
                    case LmFileType.SerialNoFile:
                    case LmFileType.BmpFile:
                    case LmFileType.ShapeFile:
                    case LmFileType.AlSettingFile:
                    case LmFileType.DatabaseFile:
                    case LmFileType.SerialNoResourceFile:
                        result = resourceFiles.FirstOrDefault(r => r != null && fileType == r.FileType);
                        break;
                    default:
                        break;
                }
            }

            return result;
        }

        internal IEnumerable<ResourceFile> FindFsysFiles(IEnumerable<ResourceFile> resourceFiles)
        {
            // Where is deferred, so the filter runs again each time the result is enumerated; a
            // null input yields an empty sequence instead of null.
            var results = resourceFiles?.Where(r => r != null && LmFileTypeExtention.IsFsysFileType(r.FileType));
            return results ?? Enumerable.Empty<ResourceFile>();
        }

        #endregion Methods

        #region Fields
        private static ResourceFileUtil instance;

        #endregion Fields
    }
}
