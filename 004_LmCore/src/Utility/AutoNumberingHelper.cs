using System;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <remarks>
    /// Manages the ObjectNumber of a former object and imports the setting into the optimum setting 
    /// with reference to the related marking object.
    /// </remarks>
    class AutoNumberingHelper
    {
        private static AutoNumberingHelper instance;

        [System.Diagnostics.DebuggerStepThrough]
        private AutoNumberingHelper()
        {
        }

        /// <summary>
        /// 単一インスタンスを得ます。
        /// </summary>
        /// <returns>シングルトン オブジェクト</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public static AutoNumberingHelper GetInstance()
        {
            return instance ?? (instance = new AutoNumberingHelper());
        }

        /// <summary>
        /// Get the ID-value of ObjectNumner for the marking object.
        /// If the ID-value of ObjectNumber is unregistered, 
        /// the automatic numbering function of ID-value of ObjectNumber is executed by the relevant Object Group, and Command card.
        /// </summary>
        /// <param name="obj">Target object.</param>
        /// <param name="parentGroup">Object group has placed the object.</param>
        /// <returns>ID-value of ObjectNumber.</returns>
        internal int GetUnregisteredFormerObjectNumber(MarkingObjectBase obj, ObjectGroup parentGroup)
        {
			// The object's own ID is the default. It is returned as is for non-compatible groups
			// or group types without a converter.
			int objectNumber = obj.ID;
			if (parentGroup.Type.IsCompatible())
			{
                FormerObjectNumberConverter converter = null;
				// Only Compatible_1 and Compatible_2 have converters. Other compatible types leave
				// converter null.
				switch (parentGroup.Type)
				{
					case ObjectGroupType.Compatible_1:
						converter = LmdauObjectNumberConverter.GetInstance();
						break;
					case ObjectGroupType.Compatible_2:
						converter = LmuObjectNumberConverter.GetInstance();
						break;
				}

                // Called before the object is affected by the conversion.
				var convertedRangeOfObjectNumber = converter?.GetConvertedRangeOfObjectNumber(obj);
                // Called before the object is affected by the conversion.
                var rangeOfObjectNumber = converter?.GetRangeOfObjectNumber(obj);

                if ((convertedRangeOfObjectNumber != null) &&
					(rangeOfObjectNumber != null))
				{
					// The local range is shifted by the converted minimum. For example, converted
					// minimum 100 and range 1..50 give bounds 101..150 for Arrange.
					int offset = convertedRangeOfObjectNumber.Minimum;
					int minId = offset + rangeOfObjectNumber.Minimum;
					int maxId = offset + rangeOfObjectNumber.Maximum;
					var markFile = parentGroup.GetParent<MarkingFile>();
					objectNumber = markFile.ObjectNumberingInfo.Arrange(objectNumber, minId, maxId);
				}
			}
			// If Arrange reports INVALID_ID, the object's current ID is used instead.
			if (AutoNumberingInfo.INVALID_ID == objectNumber)
			{
				objectNumber = obj.ID;
			}
			return objectNumber;
		}
    }
}
