/*
 * Carries the state of one deserialization run: the usage mode, a list of items to initialize once
 * deserialization is done, and one temporary working directory per resource type. Code that only
 * holds a StreamingContext reaches it through DeserializationContextHelper, which forwards to
 * PrepareWorkingDirectory and adds to DelayInitializeItems.
 */
using System.Collections.Generic;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    public class DeserializationContext
    {
        private readonly IList<IDelayInitializeItem> _delayInitializeItems = new List<IDelayInitializeItem>();
        /// <summary>
        /// Created on the first PrepareWorkingDirectory call, then maps each resource type to the
        /// single directory path made for it in this context, so repeated requests return the same
        /// path.
        /// </summary>
        private IDictionary<ResourceType, string> _workingDirectories;

        public DeserializationContext(DeserializationUsage usage)
        {
            Usage = usage;
        }

        public DeserializationUsage Usage { get; internal set; }

        public IList<IDelayInitializeItem> DelayInitializeItems => _delayInitializeItems;

        internal string PrepareWorkingDirectory(ResourceType type)
        {
            var workingDirectories = _workingDirectories ?? (_workingDirectories = new Dictionary<ResourceType, string>());
            if (workingDirectories.ContainsKey(type))
            {
                return workingDirectories[type];
            }

            var directoryPath = TempDirectoryHelper.CreateTempDirectoryPath(ToTempDirectoryID(type));
            workingDirectories.Add(type, directoryPath);
            return directoryPath;
        }

        /// <summary>
        /// Logo, Font and Script get their own temp directory IDs, and every other resource type
        /// shares Resource_Other.
        /// </summary>
        private TempDirectoryID ToTempDirectoryID(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.Logo:
                    return TempDirectoryID.Resource_Logo;

                case ResourceType.Font:
                    return TempDirectoryID.Resource_Font;

                case ResourceType.Script:
                    return TempDirectoryID.Resource_Script;

                default:
                    return TempDirectoryID.Resource_Other;
            }
        }
    }
}
