/*
 * Keys for each terminal function that can be assigned, such as remote, trigger, shutter, encoder,
 * data and select inputs. Each key carries a fixed display name, and converting a key to text goes
 * through EnumDisplayNameConverter. Guide is further tied to a function limit key.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System.ComponentModel;

namespace Navi.ViewModels
{
    /// <summary>
    /// With this TypeConverter, converting these keys to text uses EnumDisplayNameConverter instead
    /// of the default enum converter, which would use the member names.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum TerminalConnectionTypeKey
    {
        /// <summary>
        /// The members have no explicit values, so Reserved is 0 and TimingIn is 15; inserting or
        /// reordering a member shifts the number of every member after it.
        /// </summary>
        [FixedEnumDisplayName("TerminalNameReserve", true                )]                         Reserved            ,    
        [FixedEnumDisplayName("TerminalNameRemoteIn", true               )]                         RemoteIn            ,                 
        [FixedEnumDisplayName("TerminalNameTriggerIn", true              )]                         TrigIn              ,                 
        [FixedEnumDisplayName("TerminalNameLaserSupplyIn", true          )]                         LaserIn             ,                 
        [FixedEnumDisplayName("TerminalNameTargetDetectionIn", true      )]                         TargetDetectionIn   ,                 
        /// <summary>
        /// The member names and display names differ here: ShutterA shows the ShutterIn name, and
        /// ShutterB below shows the ShutterEnableIn name.
        /// </summary>
        [FixedEnumDisplayName("TerminalNameShutterIn", true              )]                         ShutterA            ,                 
        [FixedEnumDisplayName("TerminalNameShutterEnableIn", true        )]                         ShutterB            ,                 
        [FixedEnumDisplayName("TerminalNameLaserStopIn", true            )]                         LaserStop           ,                 
        /// <summary>
        /// EncoderABIn, DataIn and SelectIn pass false with literal text labels; every other member
        /// passes true with a name that begins with TerminalName.
        /// </summary>
        [FixedEnumDisplayName("ENCODER A - B IN", false)]                         EncoderABIn         ,    
        [FixedEnumDisplayName("TerminalNameAlarmResetIn", true           )]                         AlarmReset          ,                 
        [FixedEnumDisplayName("TerminalNameSetIn", true                  )]                         SetIn               ,                 
        [FixedEnumDisplayName("D0 - 15 IN", false)]                         DataIn              ,                
        [FixedEnumDisplayName("SELECT 0 - 2 IN", false)]                         SelectIn            ,                 
        [FixedEnumDisplayName("TerminalNameTimeHoldIn", true             )]                         TimeHold            ,                 
        /// <summary>
        /// Only Guide carries a TargetFunctionLimits attribute, tied to the FLK_GUIDELASER
        /// key.
        /// </summary>
        [TargetFunctionLimits(FunctionLimitKeys.FLK_GUIDELASER)]
        [FixedEnumDisplayName("TerminalNameGuideIn", true                )]                         Guide               ,        
        [FixedEnumDisplayName("TerminalNameTimingIn", true               )]                         TimingIn            ,      
    }
}
