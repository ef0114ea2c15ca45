/*
 * Connects MarkFileImportServiceBase to the running application. Marking and resource files are
 * added through CommonFeatures.MarkingDataManager, counts come from the currently selected host,
 * and logo limits come from LogoFileRegistrationSpec. Create is the only way to build the service.
 * It takes the FileManager from the selected host when that host is a LaserMarker, and passes null
 * otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;

namespace LmCore.Backup
{
    public class MarkFileImportService : MarkFileImportServiceBase
    {
        private MarkFileImportService(FileManager fileManager, IMarkFileImportInteraction interaction)
            : base(fileManager, interaction)
        {
        }

        public static MarkFileImportService Create(IMarkFileImportInteraction interaction)
        {
            FileManager fileManager = null;
            if (SelectedHostHolder.SelectedHost is LaserMarker host)
            {
                fileManager = host.FileManager;
            }
            return new MarkFileImportService(fileManager, interaction);
        }

        protected override bool AddMarkingFile(MarkingFile markingFile)
        {
            // MarkingDataManager.AddFile() は失敗しない。
            CommonFeatures.MarkingDataManager.AddFile(markingFile);
            return true;
        }
        
        protected override bool AddResourceFile(ResourceFile resourceFile)
        {
            // Returns the manager's own success flag, unlike AddMarkingFile, which always reports
            // true.
            return CommonFeatures.MarkingDataManager.AddResourceToHost(resourceFile);
        }

        protected override uint GetAvailableCountNum()
        {
            var host = SelectedHostHolder.SelectedHost;
            // With no selected host, the available count is 0.
            return host == null ? 0 : host.GetAvailableCountNum();
        }

        protected override uint GetUsedCountNum(int fileNo)
        {
            var host = SelectedHostHolder.SelectedHost;
            // Reports 0 for any file number when no host is selected.
            return host == null ? 0 : host.GetUsedCountNum(fileNo);
        }

        protected override MarkingFile GetCurrentFile()
        {
            return CommonFeatures.MarkingDataManager.GetCurrentFile();
        }

        protected override void SelectCurrentFile(int fileNo)
        {
            // Makes the given file number current through the manager's SetFileToMark.
            CommonFeatures.MarkingDataManager.SetFileToMark(fileNo);
        }

        protected override bool OnValidateAddingLogoFileCount(IEnumerable<ResourceFile> logoFiles, out string errorMessage)
        {
            var registrationSpec = LogoFileRegistrationSpec.GetInstance();
            // Only file names go to the spec. A null logoFiles sequence makes the LINQ Select
            // throw ArgumentNullException.
            var logoFileNames = logoFiles.Select(o => o.Filename);
            // The result and the error message are those of ExceedsLimit, passed back unchanged.
            return registrationSpec.ExceedsLimit(logoFileNames, out errorMessage);
        }
        
        protected override ResourceFile GetRegisteredResourceFile(string fileName)
        {
            var registrationSpec = LogoFileRegistrationSpec.GetInstance();
            // Looks up an already registered logo resource by file name through the spec.
            return registrationSpec.GetRegisteredFile(fileName);
        }
    }
}
