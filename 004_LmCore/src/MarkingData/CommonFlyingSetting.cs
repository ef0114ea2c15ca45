/*
 * Holds the shared flying parameters inherited from FlyingSettingBase under the
 * CommonFlyingSetting type, and adds one editing flag that is kept out of serialization.
 */
using System;
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// フライングのパラメータ
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(CommonFlyingSettingConverter))]
    [LocalizedDisplayName("CommonFlyingSetName")]
    public class CommonFlyingSetting : FlyingSettingBase
    {
        #region Private Fields
        /// <summary>
        /// Marked NonSerialized, so after deserialization it reads false until it is set again.
        /// </summary>
        [NonSerialized()]
        private bool isOfflineEdit;
        #endregion

        public CommonFlyingSetting(MarkingDataBase scope)
            : base(scope, SettingType.CommonFlyingSetting)
        {
        }

        #region Public Properties
        [Browsable(false)]
        public bool IsOfflineEdit { get { return isOfflineEdit; } set { isOfflineEdit = value; } }
        #endregion
    }
}
