namespace LmData.Properties;

public partial class Resources {
    
    public static string TwoDimSpotTimeMin {
        get {
            return ResourceManager.GetString("TwoDimSpotTimeMin", resourceCulture);
        }
    }
    
    public static string Type {
        get {
            return ResourceManager.GetString("Type", resourceCulture);
        }
    }
    
    public static string Undo {
        get {
            return ResourceManager.GetString("Undo", resourceCulture);
        }
    }
    
    public static string UnInputDataDispText {
        get {
            return ResourceManager.GetString("UnInputDataDispText", resourceCulture);
        }
    }
    
    public static string UnKnownName {
        get {
            return ResourceManager.GetString("UnKnownName", resourceCulture);
        }
    }
    
    public static string UnlockConfirmationMessage {
        get {
            return ResourceManager.GetString("UnlockConfirmationMessage", resourceCulture);
        }
    }
    
    public static string UnmarkableVectorLineColorName {
        get {
            return ResourceManager.GetString("UnmarkableVectorLineColorName", resourceCulture);
        }
    }
    
    public static string UnRegisteredName {
        get {
            return ResourceManager.GetString("UnRegisteredName", resourceCulture);
        }
    }
    
    public static string UnUsablePort {
        get {
            return ResourceManager.GetString("UnUsablePort", resourceCulture);
        }
    }
    
    public static string UseName {
        get {
            return ResourceManager.GetString("UseName", resourceCulture);
        }
    }
    
    public static string WaitName {
        get {
            return ResourceManager.GetString("WaitName", resourceCulture);
        }
    }
    
    public static string Warning {
        get {
            return ResourceManager.GetString("Warning", resourceCulture);
        }
    }
    
    public static string WarningName {
        get {
            return ResourceManager.GetString("WarningName", resourceCulture);
        }
    }
    
    public static string Wednesday {
        get {
            return ResourceManager.GetString("Wednesday", resourceCulture);
        }
    }
    
    public static string WeekRefreshName {
        get {
            return ResourceManager.GetString("WeekRefreshName", resourceCulture);
        }
    }
    
    public static string WeekSetName {
        get {
            return ResourceManager.GetString("WeekSetName", resourceCulture);
        }
    }
    
    public static string WholeMarkingSettingCat {
        get {
            return ResourceManager.GetString("WholeMarkingSettingCat", resourceCulture);
        }
    }
    
    public static string WorkDetectionName {
        get {
            return ResourceManager.GetString("WorkDetectionName", resourceCulture);
        }
    }
    
    public static string WorkgroupName {
        get {
            return ResourceManager.GetString("WorkgroupName", resourceCulture);
        }
    }
    
    public static string WorkImageVectorLineColorName {
        get {
            return ResourceManager.GetString("WorkImageVectorLineColorName", resourceCulture);
        }
    }
    
    public static string WorkImageViewName {
        get {
            return ResourceManager.GetString("WorkImageViewName", resourceCulture);
        }
    }
    
    public static string WorkReferencePositionName {
        get {
            return ResourceManager.GetString("WorkReferencePositionName", resourceCulture);
        }
    }
    
    public static string XFineAdjustValueMax {
        get {
            return ResourceManager.GetString("XFineAdjustValueMax", resourceCulture);
        }
    }
    
    public static string XFineAdjustValueMin {
        get {
            return ResourceManager.GetString("XFineAdjustValueMin", resourceCulture);
        }
    }
    
    public static string XFineAdjustValueName {
        get {
            return ResourceManager.GetString("XFineAdjustValueName", resourceCulture);
        }
    }
    
    public static string XOffsetMax {
        get {
            return ResourceManager.GetString("XOffsetMax", resourceCulture);
        }
    }
    
    public static string XOffsetMin {
        get {
            return ResourceManager.GetString("XOffsetMin", resourceCulture);
        }
    }
    
    public static string XOffsetName {
        get {
            return ResourceManager.GetString("XOffsetName", resourceCulture);
        }
    }
    
    public static string XOriginOffsetName {
        get {
            return ResourceManager.GetString("XOriginOffsetName", resourceCulture);
        }
    }
    
    public static string XPosEndMax {
        get {
            return ResourceManager.GetString("XPosEndMax", resourceCulture);
        }
    }
    
    public static string XPosEndMin {
        get {
            return ResourceManager.GetString("XPosEndMin", resourceCulture);
        }
    }
    
    public static string XPosEndName {
        get {
            return ResourceManager.GetString("XPosEndName", resourceCulture);
        }
    }
    
    public static string XPosStartMax {
        get {
            return ResourceManager.GetString("XPosStartMax", resourceCulture);
        }
    }
    
    public static string XPosStartMin {
        get {
            return ResourceManager.GetString("XPosStartMin", resourceCulture);
        }
    }
    
    public static string XPosStartName {
        get {
            return ResourceManager.GetString("XPosStartName", resourceCulture);
        }
    }
    
    public static string YFineAdjustValueMax {
        get {
            return ResourceManager.GetString("YFineAdjustValueMax", resourceCulture);
        }
    }
    
    public static string YFineAdjustValueMin {
        get {
            return ResourceManager.GetString("YFineAdjustValueMin", resourceCulture);
        }
    }
    
    public static string YFineAdjustValueName {
        get {
            return ResourceManager.GetString("YFineAdjustValueName", resourceCulture);
        }
    }
    
    public static string YOffsetMax {
        get {
            return ResourceManager.GetString("YOffsetMax", resourceCulture);
        }
    }
    
    public static string YOffsetMin {
        get {
            return ResourceManager.GetString("YOffsetMin", resourceCulture);
        }
    }
    
    public static string YOffsetName {
        get {
            return ResourceManager.GetString("YOffsetName", resourceCulture);
        }
    }
    
    public static string YOriginOffsetName {
        get {
            return ResourceManager.GetString("YOriginOffsetName", resourceCulture);
        }
    }
    
    public static string YPosEndMax {
        get {
            return ResourceManager.GetString("YPosEndMax", resourceCulture);
        }
    }
    
    public static string YPosEndMin {
        get {
            return ResourceManager.GetString("YPosEndMin", resourceCulture);
        }
    }
    
    public static string YPosEndName {
        get {
            return ResourceManager.GetString("YPosEndName", resourceCulture);
        }
    }
    
    public static string YPosStartMax {
        get {
            return ResourceManager.GetString("YPosStartMax", resourceCulture);
        }
    }
    
    public static string YPosStartMin {
        get {
            return ResourceManager.GetString("YPosStartMin", resourceCulture);
        }
    }
    
    public static string YPosStartName {
        get {
            return ResourceManager.GetString("YPosStartName", resourceCulture);
        }
    }
    
    public static string Z_henniName {
        get {
            return ResourceManager.GetString("Z_henniName", resourceCulture);
        }
    }
    
    public static string Zero {
        get {
            return ResourceManager.GetString("Zero", resourceCulture);
        }
    }
    
    public static string ZFineAdjustValueMax {
        get {
            return ResourceManager.GetString("ZFineAdjustValueMax", resourceCulture);
        }
    }
    
    public static string ZFineAdjustValueMin {
        get {
            return ResourceManager.GetString("ZFineAdjustValueMin", resourceCulture);
        }
    }
    
    public static string ZFineAdjustValueName {
        get {
            return ResourceManager.GetString("ZFineAdjustValueName", resourceCulture);
        }
    }
    
    public static string Zmo_Correction {
        get {
            return ResourceManager.GetString("Zmo_Correction", resourceCulture);
        }
    }
    
    public static string ZOffsetName {
        get {
            return ResourceManager.GetString("ZOffsetName", resourceCulture);
        }
    }
}
