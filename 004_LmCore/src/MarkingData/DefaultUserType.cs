/*
 * Lists the default user kinds with explicit values 0 to 4; only the first three carry a
 * display-name key, whose second argument gives an order.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the type of default user.
    /// </summary>
    [TypeConverter(typeof(SortedEnumDisplayNameConverter))]
    public enum DefaultUserType
    {
       /// <summary>
       /// The order arguments 0, 1 and 2 match the enum values.
       /// </summary>
       [LocalizedEnumDisplayName("RES_DefaultUserNoneName", 0)]
       None = 0,

       [LocalizedEnumDisplayName("RES_DefaultUserAdministratorName", 1)]
       Administrator = 1,

       [LocalizedEnumDisplayName("RES_DefaultUserRestrictedUserName", 2)]
       RestrictedUser = 2,

       /// <summary>Factory worker.</summary>
       FactoryWorker = 3,

       /// <summary>Production site.</summary>
       ProductionSite = 4,
    }
}
