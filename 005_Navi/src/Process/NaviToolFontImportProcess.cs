/*
 * Font import process that takes its registered font list from the constructor. It stores each
 * imported font in the offline font directory, and adds it to the open marking data only while
 * offline editing.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.Process
{
    internal class NaviToolFontImportProcess : MarkerFontImportProcess
    {
        private readonly List<ResourceFile> fontResources;

        public NaviToolFontImportProcess(MessengerProxy msgrProxy, List<ResourceFile> defaulFontList)
            : base(msgrProxy)
        {
            this.fontResources = defaulFontList;
        }

        /// <summary>
        /// Outside offline editing, an empty set is returned, so no existing resource counts as
        /// already registered.
        /// </summary>
        protected override IEnumerable<ResourceFile> GetRegisteredResources()
        {
            if (LmCore.SelectedHostHolder.IsOfflineEdit)
            {
                return base.GetRegisteredResources();
            }
            return Enumerable.Empty<ResourceFile>();
        }

        protected override IEnumerable<ResourceFile> GetRegisteredFonts()
        {
            return this.fontResources;
        }

        /// <summary>
        /// Every resource is copied to the offline directory, and the method reports success
        /// regardless of mode.
        /// </summary>
        protected override bool AddResource(ResourceFile resource)
        {
            LmCore.Utility.OfflineFontHelper.GetInstance().AddToOfflineDirectory(resource);

            if (LmCore.SelectedHostHolder.IsOfflineEdit)
            {
                LmCore.CommonFeatures.MarkingDataManager.AddResource(resource);
            }

            return true;
        }
    }
}
