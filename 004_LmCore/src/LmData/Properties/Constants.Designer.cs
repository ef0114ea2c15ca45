namespace LmData.Properties;

/// <summary>
/// Fixed limits, initial values, names and formats shared by every part. Application-scoped
/// settings: each value is the default given here, read through <see cref="Default"/> or by
/// name through the indexer (range attributes pass the names of a Min/Max pair).
/// </summary>
[global::System.Runtime.CompilerServices.CompilerGenerated()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
public sealed partial class Constants : global::System.Configuration.ApplicationSettingsBase {
    
    private static Constants defaultInstance = ((Constants)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Constants())));
    
    public static Constants Default {
        get {
            return defaultInstance;
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("9004")]
    public int ABRPortInital {
        get {
            return ((int)(this["ABRPortInital"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("65535")]
    public int ABRPortMax {
        get {
            return ((int)(this["ABRPortMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int ABRPortMin {
        get {
            return ((int)(this["ABRPortMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("360000")]
    public int AngleMax {
        get {
            return ((int)(this["AngleMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-360000")]
    public int AngleMin {
        get {
            return ((int)(this["AngleMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("255")]
    public int AperiodicDataSizeMax {
        get {
            return ((int)(this["AperiodicDataSizeMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int AperiodicDataSizeMin {
        get {
            return ((int)(this["AperiodicDataSizeMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Laser Marker NAVI")]
    public string ApplicationName {
        get {
            return ((string)(this["ApplicationName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("150000")]
    public int ArcRadiusMax {
        get {
            return ((int)(this["ArcRadiusMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int ArcRadiusMin {
        get {
            return ((int)(this["ArcRadiusMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("999999")]
    public int AutoEncoderDistanceMax {
        get {
            return ((int)(this["AutoEncoderDistanceMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int AutoEncoderDistanceMin {
        get {
            return ((int)(this["AutoEncoderDistanceMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int BarcodeElementWidthMax {
        get {
            return ((int)(this["BarcodeElementWidthMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10")]
    public int BarcodeElementWidthMin {
        get {
            return ((int)(this["BarcodeElementWidthMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("200")]
    public int BarcodeQuietNarrowRatioMax {
        get {
            return ((int)(this["BarcodeQuietNarrowRatioMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int BarcodeQuietNarrowRatioMin {
        get {
            return ((int)(this["BarcodeQuietNarrowRatioMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("360000")]
    public int BaseAngleMax {
        get {
            return ((int)(this["BaseAngleMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-360000")]
    public int BaseAngleMin {
        get {
            return ((int)(this["BaseAngleMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("AppConfig.xml")]
    public string BasicAppConfigFileName {
        get {
            return ((string)(this["BasicAppConfigFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("128")]
    public int BrightnessDefault {
        get {
            return ((int)(this["BrightnessDefault"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("255")]
    public int BrightnessMax {
        get {
            return ((int)(this["BrightnessMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int BrightnessMin {
        get {
            return ((int)(this["BrightnessMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute(")")]
    public string BuildVersionEnd {
        get {
            return ((string)(this["BuildVersionEnd"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("(")]
    public string BuildVersionStart {
        get {
            return ((string)(this["BuildVersionStart"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int CharIntervalAngleInit {
        get {
            return ((int)(this["CharIntervalAngleInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("360000")]
    public int CharIntervalAngleMax {
        get {
            return ((int)(this["CharIntervalAngleMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-360000")]
    public int CharIntervalAngleMin {
        get {
            return ((int)(this["CharIntervalAngleMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("99")]
    public int CheckerNoMax {
        get {
            return ((int)(this["CheckerNoMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int CheckerNoMin {
        get {
            return ((int)(this["CheckerNoMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("CW")]
    public string ClockWise {
        get {
            return ((string)(this["ClockWise"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("64")]
    public int CodeReaderMaxDigit {
        get {
            return ((int)(this["CodeReaderMaxDigit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int CodeReaderMinDigit {
        get {
            return ((int)(this["CodeReaderMinDigit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("20")]
    public int CodeReaderOldMaxDigit {
        get {
            return ((int)(this["CodeReaderOldMaxDigit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<ACK>")]
    public string Comm_Log_Ack {
        get {
            return ((string)(this["Comm_Log_Ack"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<BEL>")]
    public string Comm_Log_Bel {
        get {
            return ((string)(this["Comm_Log_Bel"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<BS>")]
    public string Comm_Log_Bs {
        get {
            return ((string)(this["Comm_Log_Bs"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<CAN>")]
    public string Comm_Log_Can {
        get {
            return ((string)(this["Comm_Log_Can"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<CR>")]
    public string Comm_Log_Cr {
        get {
            return ((string)(this["Comm_Log_Cr"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<DC1>")]
    public string Comm_Log_Dc1 {
        get {
            return ((string)(this["Comm_Log_Dc1"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<DC2>")]
    public string Comm_Log_Dc2 {
        get {
            return ((string)(this["Comm_Log_Dc2"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<DC3>")]
    public string Comm_Log_Dc3 {
        get {
            return ((string)(this["Comm_Log_Dc3"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<DC4>")]
    public string Comm_Log_Dc4 {
        get {
            return ((string)(this["Comm_Log_Dc4"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<DEL>")]
    public string Comm_Log_Del {
        get {
            return ((string)(this["Comm_Log_Del"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<DLE>")]
    public string Comm_Log_Dle {
        get {
            return ((string)(this["Comm_Log_Dle"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<EM>")]
    public string Comm_Log_Em {
        get {
            return ((string)(this["Comm_Log_Em"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<ENQ>")]
    public string Comm_Log_Enq {
        get {
            return ((string)(this["Comm_Log_Enq"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<EOT>")]
    public string Comm_Log_Eot {
        get {
            return ((string)(this["Comm_Log_Eot"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<ESC>")]
    public string Comm_Log_Esc {
        get {
            return ((string)(this["Comm_Log_Esc"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<ETB>")]
    public string Comm_Log_Etb {
        get {
            return ((string)(this["Comm_Log_Etb"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<ETX>")]
    public string Comm_Log_Etx {
        get {
            return ((string)(this["Comm_Log_Etx"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<FF>")]
    public string Comm_Log_Ff {
        get {
            return ((string)(this["Comm_Log_Ff"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<FS>")]
    public string Comm_Log_Fs {
        get {
            return ((string)(this["Comm_Log_Fs"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<GS>")]
    public string Comm_Log_Gs {
        get {
            return ((string)(this["Comm_Log_Gs"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<HT>")]
    public string Comm_Log_Ht {
        get {
            return ((string)(this["Comm_Log_Ht"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<LF>")]
    public string Comm_Log_Lf {
        get {
            return ((string)(this["Comm_Log_Lf"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<NAK>")]
    public string Comm_Log_Nak {
        get {
            return ((string)(this["Comm_Log_Nak"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<NUL>")]
    public string Comm_Log_Nul {
        get {
            return ((string)(this["Comm_Log_Nul"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<RS>")]
    public string Comm_Log_Rs {
        get {
            return ((string)(this["Comm_Log_Rs"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<SI>")]
    public string Comm_Log_Si {
        get {
            return ((string)(this["Comm_Log_Si"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<SO>")]
    public string Comm_Log_So {
        get {
            return ((string)(this["Comm_Log_So"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<SOH>")]
    public string Comm_Log_Soh {
        get {
            return ((string)(this["Comm_Log_Soh"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<STX>")]
    public string Comm_Log_Stx {
        get {
            return ((string)(this["Comm_Log_Stx"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<SUB>")]
    public string Comm_Log_Sub {
        get {
            return ((string)(this["Comm_Log_Sub"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<SYN>")]
    public string Comm_Log_Syn {
        get {
            return ((string)(this["Comm_Log_Syn"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<US>")]
    public string Comm_Log_Us {
        get {
            return ((string)(this["Comm_Log_Us"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<VT>")]
    public string Comm_Log_Vt {
        get {
            return ((string)(this["Comm_Log_Vt"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("{0}...({1})...{2}")]
    public string CommandLog_DataOmissionFormat {
        get {
            return ((string)(this["CommandLog_DataOmissionFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Ethernet")]
    public string CommandLog_Ethernet {
        get {
            return ((string)(this["CommandLog_Ethernet"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("RS-232C")]
    public string CommandLog_RS232C {
        get {
            return ((string)(this["CommandLog_RS232C"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<-")]
    public string CommandLogTSV_LeftArrow {
        get {
            return ((string)(this["CommandLogTSV_LeftArrow"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("->")]
    public string CommandLogTSV_RightArrow {
        get {
            return ((string)(this["CommandLogTSV_RightArrow"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("15")]
    public int CommonCounterIDMax {
        get {
            return ((int)(this["CommonCounterIDMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("8")]
    public int CommonCounterIDMin {
        get {
            return ((int)(this["CommonCounterIDMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("16")]
    public int CommonLimitDateIDMax {
        get {
            return ((int)(this["CommonLimitDateIDMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("9")]
    public int CommonLimitDateIDMin {
        get {
            return ((int)(this["CommonLimitDateIDMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("15")]
    public int CommonLotIDMax {
        get {
            return ((int)(this["CommonLotIDMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("8")]
    public int CommonLotIDMin {
        get {
            return ((int)(this["CommonLotIDMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("CommunicationLog.txt")]
    public string CommunicationLogTextFileName {
        get {
            return ((string)(this["CommunicationLogTextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("99")]
    public int CompatibleMultiObjectGroupEndId {
        get {
            return ((int)(this["CompatibleMultiObjectGroupEndId"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int CompatibleMultiObjectGroupStartId {
        get {
            return ((int)(this["CompatibleMultiObjectGroupStartId"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int CompatibleObjectGroupFixedId {
        get {
            return ((int)(this["CompatibleObjectGroupFixedId"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int CompositeRowHeightRatioMax {
        get {
            return ((int)(this["CompositeRowHeightRatioMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int CompositeRowHeightRatioMin {
        get {
            return ((int)(this["CompositeRowHeightRatioMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("12")]
    public int CompositeRowsMax {
        get {
            return ((int)(this["CompositeRowsMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int CompositeRowsMin {
        get {
            return ((int)(this["CompositeRowsMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("bluetooth")]
    public string ConnectionStringBt {
        get {
            return ((string)(this["ConnectionStringBt"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("eth")]
    public string ConnectionStringEth {
        get {
            return ((string)(this["ConnectionStringEth"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("ftd2xx")]
    public string ConnectionStringUsb {
        get {
            return ((string)(this["ConnectionStringUsb"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10")]
    public int ConsoleBacklightOffTimeInit {
        get {
            return ((int)(this["ConsoleBacklightOffTimeInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("60")]
    public int ConsoleBacklightOffTimeMax {
        get {
            return ((int)(this["ConsoleBacklightOffTimeMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int ConsoleBacklightOffTimeMin {
        get {
            return ((int)(this["ConsoleBacklightOffTimeMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int ConsoleMonitorRefreshFrequencyInit {
        get {
            return ((int)(this["ConsoleMonitorRefreshFrequencyInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int ConsoleMonitorRefreshFrequencyMax {
        get {
            return ((int)(this["ConsoleMonitorRefreshFrequencyMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int ConsoleMonitorRefreshFrequencyMin {
        get {
            return ((int)(this["ConsoleMonitorRefreshFrequencyMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("128")]
    public int ContrastDefault {
        get {
            return ((int)(this["ContrastDefault"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("255")]
    public int ContrastMax {
        get {
            return ((int)(this["ContrastMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int ContrastMin {
        get {
            return ((int)(this["ContrastMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("{0}\t{1}\t{2}")]
    public string ConversionLogFormat {
        get {
            return ((string)(this["ConversionLogFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("[Add file]")]
    public string ConversionLogHeaderAddFile {
        get {
            return ((string)(this["ConversionLogHeaderAddFile"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("[Connect]")]
    public string ConversionLogHeaderConnect {
        get {
            return ((string)(this["ConversionLogHeaderConnect"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("[Open file]")]
    public string ConversionLogHeaderOpenFile {
        get {
            return ((string)(this["ConversionLogHeaderOpenFile"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("[Restore]")]
    public string ConversionLogHeaderRestore {
        get {
            return ((string)(this["ConversionLogHeaderRestore"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("C")]
    public string ConversionLogKindChanged {
        get {
            return ((string)(this["ConversionLogKindChanged"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("E")]
    public string ConversionLogKindFailed {
        get {
            return ((string)(this["ConversionLogKindFailed"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("R")]
    public string ConversionLogKindReplaced {
        get {
            return ((string)(this["ConversionLogKindReplaced"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("S0001")]
    public string ConversionLogKindRowIndexesDuplicated {
        get {
            return ((string)(this["ConversionLogKindRowIndexesDuplicated"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("CCW")]
    public string CounterClockWise {
        get {
            return ((string)(this["CounterClockWise"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("16")]
    public int CounterCountMax {
        get {
            return ((int)(this["CounterCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("{0} ({1}{2})")]
    public string CounterFinishOutputFormat {
        get {
            return ((string)(this["CounterFinishOutputFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("16")]
    public int CounterTotalCountMax {
        get {
            return ((int)(this["CounterTotalCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int CurveAdjustMax {
        get {
            return ((int)(this["CurveAdjustMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-100")]
    public int CurveAdjustMin {
        get {
            return ((int)(this["CurveAdjustMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("99")]
    public int CustomShapeElementIndexMax {
        get {
            return ((int)(this["CustomShapeElementIndexMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int CustomShapeElementIndexMin {
        get {
            return ((int)(this["CustomShapeElementIndexMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int DashedLineLengthInitial {
        get {
            return ((int)(this["DashedLineLengthInitial"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("500")]
    public int DashedLinePitchInitial {
        get {
            return ((int)(this["DashedLinePitchInitial"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("yyyy-MM-dd HH:mm:ss.fff")]
    public string DateTimeFormatForCommandHistory {
        get {
            return ((string)(this["DateTimeFormatForCommandHistory"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("yyyy-MM-dd HH:mm:ss")]
    public string DateTimeFormatForDotNet {
        get {
            return ((string)(this["DateTimeFormatForDotNet"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("256")]
    public int DecodeFuncCharMaxV1 {
        get {
            return ((int)(this["DecodeFuncCharMaxV1"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1024")]
    public int DecodeFuncCharMaxV2 {
        get {
            return ((int)(this["DecodeFuncCharMaxV2"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("NONAME")]
    public string DefaultFileName {
        get {
            return ((string)(this["DefaultFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int DefaultMeasuringPower {
        get {
            return ((int)(this["DefaultMeasuringPower"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("500")]
    public int DefaultPowerDropDetectLevel {
        get {
            return ((int)(this["DefaultPowerDropDetectLevel"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("256")]
    public int DefaultStringLength {
        get {
            return ((int)(this["DefaultStringLength"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("999999")]
    public int DelayDistanceMax {
        get {
            return ((int)(this["DelayDistanceMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int EdgeMax {
        get {
            return ((int)(this["EdgeMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int EdgeMin {
        get {
            return ((int)(this["EdgeMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("999999")]
    public int EncoderPulseMax {
        get {
            return ((int)(this["EncoderPulseMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int EncoderPulseMin {
        get {
            return ((int)(this["EncoderPulseMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int EndPointMax {
        get {
            return ((int)(this["EndPointMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-100")]
    public int EndPointMin {
        get {
            return ((int)(this["EndPointMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int EndPositionXInitial {
        get {
            return ((int)(this["EndPositionXInitial"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int EndPositionYInitial {
        get {
            return ((int)(this["EndPositionYInitial"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int EndRowIndexInit {
        get {
            return ((int)(this["EndRowIndexInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("99")]
    public int EndRowIndexMax {
        get {
            return ((int)(this["EndRowIndexMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int EndRowIndexMin {
        get {
            return ((int)(this["EndRowIndexMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("ErrorLog.txt")]
    public string ErrorLogTextFileName {
        get {
            return ((string)(this["ErrorLogTextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int ExposureDefault {
        get {
            return ((int)(this["ExposureDefault"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int ExposureMax {
        get {
            return ((int)(this["ExposureMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int ExposureMin {
        get {
            return ((int)(this["ExposureMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("999999")]
    public int ExternalDisplacementSensorValueMax {
        get {
            return ((int)(this["ExternalDisplacementSensorValueMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-999999")]
    public int ExternalDisplacementSensorValueMin {
        get {
            return ((int)(this["ExternalDisplacementSensorValueMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("16")]
    public int ExternalOffsetAdjCountMax {
        get {
            return ((int)(this["ExternalOffsetAdjCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("16")]
    public int ExternalOffsetLow4bitCountMax {
        get {
            return ((int)(this["ExternalOffsetLow4bitCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("256")]
    public int ExternalOffsetLow8bitCountMax {
        get {
            return ((int)(this["ExternalOffsetLow8bitCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("64")]
    public int FileCommentMax {
        get {
            return ((int)(this["FileCommentMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("{0}: {1}")]
    public string FileConversionLogFormat1 {
        get {
            return ((string)(this["FileConversionLogFormat1"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("[{0}] {1}")]
    public string FileConversionLogFormat2 {
        get {
            return ((string)(this["FileConversionLogFormat2"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("{0} ({1})")]
    public string FileConversionLogFormat3 {
        get {
            return ((string)(this["FileConversionLogFormat3"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("{0}")]
    public string FileConversionLogFormat4 {
        get {
            return ((string)(this["FileConversionLogFormat4"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("20")]
    public int FileNameMax {
        get {
            return ((int)(this["FileNameMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("4")]
    public int FileNoDigit {
        get {
            return ((int)(this["FileNoDigit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int FillAngleInit {
        get {
            return ((int)(this["FillAngleInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("360000")]
    public int FillAngleMax {
        get {
            return ((int)(this["FillAngleMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-360000")]
    public int FillAngleMin {
        get {
            return ((int)(this["FillAngleMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Finder Camera")]
    public string FinderCameraName {
        get {
            return ((string)(this["FinderCameraName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int FlyingQualityAdjustmentInit {
        get {
            return ((int)(this["FlyingQualityAdjustmentInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int FlyingQualityAdjustmentMax {
        get {
            return ((int)(this["FlyingQualityAdjustmentMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-100")]
    public int FlyingQualityAdjustmentMin {
        get {
            return ((int)(this["FlyingQualityAdjustmentMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Font")]
    public string FontSlotKeyNamePrefix {
        get {
            return ((string)(this["FontSlotKeyNamePrefix"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("2D")]
    public string FontSlotName2D {
        get {
            return ((string)(this["FontSlotName2D"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("GB1")]
    public string FontSlotNameGB1 {
        get {
            return ((string)(this["FontSlotNameGB1"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("GB2")]
    public string FontSlotNameGB2 {
        get {
            return ((string)(this["FontSlotNameGB2"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("JIS1")]
    public string FontSlotNameJIS1 {
        get {
            return ((string)(this["FontSlotNameJIS1"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("JIS2")]
    public string FontSlotNameJIS2 {
        get {
            return ((string)(this["FontSlotNameJIS2"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("USER")]
    public string FontSlotNameUSER {
        get {
            return ((string)(this["FontSlotNameUSER"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int FontSlotNo2D {
        get {
            return ((int)(this["FontSlotNo2D"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("43")]
    public int FontSlotNoGB1 {
        get {
            return ((int)(this["FontSlotNoGB1"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("44")]
    public int FontSlotNoGB2 {
        get {
            return ((int)(this["FontSlotNoGB2"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("41")]
    public int FontSlotNoJIS1 {
        get {
            return ((int)(this["FontSlotNoJIS1"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("42")]
    public int FontSlotNoJIS2 {
        get {
            return ((int)(this["FontSlotNoJIS2"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("40")]
    public int FontSlotNoOrigMax {
        get {
            return ((int)(this["FontSlotNoOrigMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int FontSlotNoOrigMin {
        get {
            return ((int)(this["FontSlotNoOrigMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("45")]
    public int FontSlotNoUSER {
        get {
            return ((int)(this["FontSlotNoUSER"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int FuncLimitedDelayDistanceMin {
        get {
            return ((int)(this["FuncLimitedDelayDistanceMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int GainDefault {
        get {
            return ((int)(this["GainDefault"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("255")]
    public int GainMax {
        get {
            return ((int)(this["GainMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int GainMin {
        get {
            return ((int)(this["GainMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int GammaCorrectionDefault {
        get {
            return ((int)(this["GammaCorrectionDefault"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("500")]
    public int GammaCorrectionMax {
        get {
            return ((int)(this["GammaCorrectionMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int GammaCorrectionMin {
        get {
            return ((int)(this["GammaCorrectionMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int GS1DataBarObjectCompositeRowHeightRatioMax {
        get {
            return ((int)(this["GS1DataBarObjectCompositeRowHeightRatioMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int GS1DataBarObjectCompositeRowHeightRatioMin {
        get {
            return ((int)(this["GS1DataBarObjectCompositeRowHeightRatioMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int GS1DataBarObjectCompositeSeparationPatternHeightMax {
        get {
            return ((int)(this["GS1DataBarObjectCompositeSeparationPatternHeightMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10")]
    public int GS1DataBarObjectCompositeSeparationPatternHeightMin {
        get {
            return ((int)(this["GS1DataBarObjectCompositeSeparationPatternHeightMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int GS1DataBarObjectHeightRatioMax {
        get {
            return ((int)(this["GS1DataBarObjectHeightRatioMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int GS1DataBarObjectHeightRatioMin {
        get {
            return ((int)(this["GS1DataBarObjectHeightRatioMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int GS1DataBarObjectLeftGuardMax {
        get {
            return ((int)(this["GS1DataBarObjectLeftGuardMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int GS1DataBarObjectLeftGuardMin {
        get {
            return ((int)(this["GS1DataBarObjectLeftGuardMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int GS1DataBarObjectRightGuardMax {
        get {
            return ((int)(this["GS1DataBarObjectRightGuardMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int GS1DataBarObjectRightGuardMin {
        get {
            return ((int)(this["GS1DataBarObjectRightGuardMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int GS1DataBarObjectSeparationPatternHeightMax {
        get {
            return ((int)(this["GS1DataBarObjectSeparationPatternHeightMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10")]
    public int GS1DataBarObjectSeparationPatternHeightMin {
        get {
            return ((int)(this["GS1DataBarObjectSeparationPatternHeightMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int HueDefault {
        get {
            return ((int)(this["HueDefault"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("180")]
    public int HueMax {
        get {
            return ((int)(this["HueMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-180")]
    public int HueMin {
        get {
            return ((int)(this["HueMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("8")]
    public int ImageProsessorMax {
        get {
            return ((int)(this["ImageProsessorMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int ImageProsessorMin {
        get {
            return ((int)(this["ImageProsessorMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public double ImageScaleInit {
        get {
            return ((double)(this["ImageScaleInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10")]
    public double ImageScaleMax {
        get {
            return ((double)(this["ImageScaleMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0.1")]
    public double ImageScaleMin {
        get {
            return ((double)(this["ImageScaleMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("R {0:F3} {1} {2}")]
    public string ImageViewerArcRadTooltipFormat {
        get {
            return ((string)(this["ImageViewerArcRadTooltipFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("CP ({0:F3}, {1:F3})")]
    public string ImageViewerCpTooltipFormat {
        get {
            return ((string)(this["ImageViewerCpTooltipFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("EP ({0:F3}, {1:F3})")]
    public string ImageViewerEpTooltipFormat {
        get {
            return ((string)(this["ImageViewerEpTooltipFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("R {0:F3}")]
    public string ImageViewerRadiusTooltipFormat {
        get {
            return ((string)(this["ImageViewerRadiusTooltipFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("SP ({0:F3}, {1:F3}) EP ({2:F3}, {3:F3})")]
    public string ImageViewerSpEpTooltipFormat {
        get {
            return ((string)(this["ImageViewerSpEpTooltipFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("SP ({0:F3}, {1:F3})")]
    public string ImageViewerSpTooltipFormat {
        get {
            return ((string)(this["ImageViewerSpTooltipFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("7")]
    public int IndvidualCounterIDMax {
        get {
            return ((int)(this["IndvidualCounterIDMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int IndvidualCounterIDMin {
        get {
            return ((int)(this["IndvidualCounterIDMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("8")]
    public int IndvidualLimitDateIDMax {
        get {
            return ((int)(this["IndvidualLimitDateIDMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int IndvidualLimitDateIDMin {
        get {
            return ((int)(this["IndvidualLimitDateIDMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("7")]
    public int IndvidualLotIDMax {
        get {
            return ((int)(this["IndvidualLotIDMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int IndvidualLotIDMin {
        get {
            return ((int)(this["IndvidualLotIDMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("192.168.0.10")]
    public string IpAddressInit {
        get {
            return ((string)(this["IpAddressInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("50000")]
    public int IpPortInit {
        get {
            return ((int)(this["IpPortInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int IsFormerOffsetSpecEnabledInit {
        get {
            return ((int)(this["IsFormerOffsetSpecEnabledInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("255")]
    public int JackdownConfigMachineMax {
        get {
            return ((int)(this["JackdownConfigMachineMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int JackdownConfigMachineMin {
        get {
            return ((int)(this["JackdownConfigMachineMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int JumpAdjustMax {
        get {
            return ((int)(this["JumpAdjustMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-100")]
    public int JumpAdjustMin {
        get {
            return ((int)(this["JumpAdjustMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("简体中文")]
    public string LanguageMenuNameCHS {
        get {
            return ((string)(this["LanguageMenuNameCHS"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("繁體中文")]
    public string LanguageMenuNameCHT {
        get {
            return ((string)(this["LanguageMenuNameCHT"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Deutsch")]
    public string LanguageMenuNameDEU {
        get {
            return ((string)(this["LanguageMenuNameDEU"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("English")]
    public string LanguageMenuNameENU {
        get {
            return ((string)(this["LanguageMenuNameENU"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("日本語")]
    public string LanguageMenuNameJPN {
        get {
            return ((string)(this["LanguageMenuNameJPN"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("한국어")]
    public string LanguageMenuNameKOR {
        get {
            return ((string)(this["LanguageMenuNameKOR"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("LaserErrorLog.txt")]
    public string LaserErrorLogTextFileName {
        get {
            return ((string)(this["LaserErrorLogTextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("60")]
    public int LaserIrradiationTimeMax {
        get {
            return ((int)(this["LaserIrradiationTimeMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int LaserIrradiationTimeMin {
        get {
            return ((int)(this["LaserIrradiationTimeMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("LaserPowerCorrectionLog.txt")]
    public string LaserPowerCorrectionLogTextFileName {
        get {
            return ((string)(this["LaserPowerCorrectionLogTextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("LaserPowerMeasureLog.txt")]
    public string LaserPowerMeasureLogTextFileName {
        get {
            return ((string)(this["LaserPowerMeasureLogTextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int LaserPowerOffsetInit {
        get {
            return ((int)(this["LaserPowerOffsetInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int LaserPowerOffsetMax {
        get {
            return ((int)(this["LaserPowerOffsetMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-1000")]
    public int LaserPowerOffsetMin {
        get {
            return ((int)(this["LaserPowerOffsetMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int LaserRiseAdjustmentInit {
        get {
            return ((int)(this["LaserRiseAdjustmentInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int LaserRiseAdjustmentMax {
        get {
            return ((int)(this["LaserRiseAdjustmentMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-100")]
    public int LaserRiseAdjustmentMin {
        get {
            return ((int)(this["LaserRiseAdjustmentMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("99")]
    public int LayerIdMax {
        get {
            return ((int)(this["LayerIdMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int LayerIdMin {
        get {
            return ((int)(this["LayerIdMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("128")]
    public int LightBrightnessDefault {
        get {
            return ((int)(this["LightBrightnessDefault"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("255")]
    public int LightBrightnessMax {
        get {
            return ((int)(this["LightBrightnessMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int LightBrightnessMin {
        get {
            return ((int)(this["LightBrightnessMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("8")]
    public int LimitDateCountMax {
        get {
            return ((int)(this["LimitDateCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int LineSpeedInitial {
        get {
            return ((int)(this["LineSpeedInitial"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int LineSpeedMin {
        get {
            return ((int)(this["LineSpeedMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("common")]
    public string LmFileNameCommon {
        get {
            return ((string)(this["LmFileNameCommon"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int LogoHeightInit {
        get {
            return ((int)(this["LogoHeightInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("300000")]
    public int LogoHeightMax {
        get {
            return ((int)(this["LogoHeightMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10")]
    public int LogoHeightMin {
        get {
            return ((int)(this["LogoHeightMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int LogoScaleInit {
        get {
            return ((int)(this["LogoScaleInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int LogoWidthInit {
        get {
            return ((int)(this["LogoWidthInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("300000")]
    public int LogoWidthMax {
        get {
            return ((int)(this["LogoWidthMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10")]
    public int LogoWidthMin {
        get {
            return ((int)(this["LogoWidthMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("256")]
    public int LookupListCharMax {
        get {
            return ((int)(this["LookupListCharMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("{0}-{1}")]
    public string LookupTextRowIndexesFormat {
        get {
            return ((string)(this["LookupTextRowIndexesFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("8")]
    public int LotCountMax {
        get {
            return ((int)(this["LotCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("24")]
    public int LotPeriodCountMax {
        get {
            return ((int)(this["LotPeriodCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("31")]
    public int LotUnitDayCountMax {
        get {
            return ((int)(this["LotUnitDayCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("7")]
    public int LotUnitDayOfWeekCountMax {
        get {
            return ((int)(this["LotUnitDayOfWeekCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("24")]
    public int LotUnitHourCountMax {
        get {
            return ((int)(this["LotUnitHourCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("12")]
    public int LotUnitMonthCountMax {
        get {
            return ((int)(this["LotUnitMonthCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("53")]
    public int LotUnitWeekCountMax {
        get {
            return ((int)(this["LotUnitWeekCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("5000")]
    public int LPABR30CellSizeMax {
        get {
            return ((int)(this["LPABR30CellSizeMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int LPABR30CellSizeMin {
        get {
            return ((int)(this["LPABR30CellSizeMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int LPABR30DecodeTimeoutInitial {
        get {
            return ((int)(this["LPABR30DecodeTimeoutInitial"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int LPABR30DecodeTimeOutMax {
        get {
            return ((int)(this["LPABR30DecodeTimeOutMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int LPABR30DecodeTimeOutMin {
        get {
            return ((int)(this["LPABR30DecodeTimeOutMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("LP-ABR30")]
    public string LPABR30DeviceName {
        get {
            return ((string)(this["LPABR30DeviceName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int LPABR30ImagePixelsInitial {
        get {
            return ((int)(this["LPABR30ImagePixelsInitial"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int LPABR30ImagePixelsMax {
        get {
            return ((int)(this["LPABR30ImagePixelsMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10")]
    public int LPABR30ImagePixelsMin {
        get {
            return ((int)(this["LPABR30ImagePixelsMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("500")]
    public int LPABR30ReadDistanceMax {
        get {
            return ((int)(this["LPABR30ReadDistanceMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10")]
    public int LPABR30ReadDistanceMin {
        get {
            return ((int)(this["LPABR30ReadDistanceMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("16")]
    public int LPABR30ReadTableNoMax {
        get {
            return ((int)(this["LPABR30ReadTableNoMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int LPABR30ReadTableNoMin {
        get {
            return ((int)(this["LPABR30ReadTableNoMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int LPABR30ReadTestCountMax {
        get {
            return ((int)(this["LPABR30ReadTestCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int LPABR30ReadTestCountMin {
        get {
            return ((int)(this["LPABR30ReadTestCountMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int LPABR30SetupNoMin {
        get {
            return ((int)(this["LPABR30SetupNoMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int LPABRUDPTimeout {
        get {
            return ((int)(this["LPABRUDPTimeout"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("9004")]
    public ushort LPABRUDPWhoPort {
        get {
            return ((ushort)(this["LPABRUDPWhoPort"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("VER")]
    public string LPABRVerCmd {
        get {
            return ((string)(this["LPABRVerCmd"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("WHO")]
    public string LPABRWhoCmd {
        get {
            return ((string)(this["LPABRWhoCmd"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("MaintenanceLog.txt")]
    public string MaintenanceLogTextFileName {
        get {
            return ((string)(this["MaintenanceLogTextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1024")]
    public int MarkCharMax {
        get {
            return ((int)(this["MarkCharMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("2099-12-31 23:59:59")]
    public string MarkerClockMax {
        get {
            return ((string)(this["MarkerClockMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("2000-01-01 00:00:00")]
    public string MarkerClockMin {
        get {
            return ((string)(this["MarkerClockMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int MarkingDistortionCalibInit {
        get {
            return ((int)(this["MarkingDistortionCalibInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("65535")]
    public int MarkingEnergyMax {
        get {
            return ((int)(this["MarkingEnergyMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int MarkingEnergyMin {
        get {
            return ((int)(this["MarkingEnergyMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("9999")]
    public int MarkingFileCountMax {
        get {
            return ((int)(this["MarkingFileCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("9998")]
    public int MarkingFileIDMax {
        get {
            return ((int)(this["MarkingFileIDMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int MarkingFileIDMin {
        get {
            return ((int)(this["MarkingFileIDMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("{0:D4}")]
    public string MarkingFileNoFormat {
        get {
            return ((string)(this["MarkingFileNoFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("999999")]
    public int MarkingIntervalMax {
        get {
            return ((int)(this["MarkingIntervalMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int MarkingIntervalMin {
        get {
            return ((int)(this["MarkingIntervalMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("256")]
    public int MarkingObjectCountMax {
        get {
            return ((int)(this["MarkingObjectCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("255")]
    public int MarkingObjectIDMax {
        get {
            return ((int)(this["MarkingObjectIDMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int MarkingObjectIDMin {
        get {
            return ((int)(this["MarkingObjectIDMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int MarkingPositionCalibInit {
        get {
            return ((int)(this["MarkingPositionCalibInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10")]
    public int ModuleRadiationTime {
        get {
            return ((int)(this["ModuleRadiationTime"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("MonitoringLog.txt")]
    public string MonitoringLogTextFileName {
        get {
            return ((string)(this["MonitoringLogTextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("99999")]
    public int MultiTriggerTimeoutPeriodMax {
        get {
            return ((int)(this["MultiTriggerTimeoutPeriodMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int MultiTriggerTimeoutPeriodMin {
        get {
            return ((int)(this["MultiTriggerTimeoutPeriodMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("↵")]
    public string NewLineSymbol {
        get {
            return ((string)(this["NewLineSymbol"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("NoticeLog.txt")]
    public string NoticeLogTextFileName {
        get {
            return ((string)(this["NoticeLogTextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("20")]
    public int NumOfLaserPowerMeasurementHistoryPerPage {
        get {
            return ((int)(this["NumOfLaserPowerMeasurementHistoryPerPage"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int NumOfLookupListItems {
        get {
            return ((int)(this["NumOfLookupListItems"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("360000")]
    public int ObjAngleMax {
        get {
            return ((int)(this["ObjAngleMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-360000")]
    public int ObjAngleMin {
        get {
            return ((int)(this["ObjAngleMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int ObjectGroupCountMax {
        get {
            return ((int)(this["ObjectGroupCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("99")]
    public int ObjectGroupIDMax {
        get {
            return ((int)(this["ObjectGroupIDMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int ObjectGroupIDMin {
        get {
            return ((int)(this["ObjectGroupIDMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int ObjPositionInit {
        get {
            return ((int)(this["ObjPositionInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("150000")]
    public int ObjPositionXMax {
        get {
            return ((int)(this["ObjPositionXMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-150000")]
    public int ObjPositionXMin {
        get {
            return ((int)(this["ObjPositionXMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("150000")]
    public int ObjPositionYMax {
        get {
            return ((int)(this["ObjPositionYMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-150000")]
    public int ObjPositionYMin {
        get {
            return ((int)(this["ObjPositionYMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("256")]
    public int OneDimBarcodeCharMaxV2 {
        get {
            return ((int)(this["OneDimBarcodeCharMaxV2"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("2147483647")]
    public int OperationInfoMax {
        get {
            return ((int)(this["OperationInfoMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int OperationInfoMin {
        get {
            return ((int)(this["OperationInfoMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Count: {0}")]
    public string OsciErrLogCntFormat {
        get {
            return ((string)(this["OsciErrLogCntFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Device status: {0}")]
    public string OsciErrLogDevStatusFormat {
        get {
            return ((string)(this["OsciErrLogDevStatusFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Device temperature: {0}")]
    public string OsciErrLogDevTempFormat {
        get {
            return ((string)(this["OsciErrLogDevTempFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Digital interface: {0}")]
    public string OsciErrLogDigiInterfaceFormat {
        get {
            return ((string)(this["OsciErrLogDigiInterfaceFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Extended status: {0}")]
    public string OsciErrLogExtStatusFormat {
        get {
            return ((string)(this["OsciErrLogExtStatusFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("HK voltage: {0}")]
    public string OsciErrLogHkVoltageFormat {
        get {
            return ((string)(this["OsciErrLogHkVoltageFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Main voltage: {0}")]
    public string OsciErrLogMainVoltageFormat {
        get {
            return ((string)(this["OsciErrLogMainVoltageFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Time: {0}")]
    public string OsciErrLogTimeFormat {
        get {
            return ((string)(this["OsciErrLogTimeFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute(">180°")]
    public string Over180deg {
        get {
            return ((string)(this["Over180deg"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("30")]
    public int PDF417ColumnsMax {
        get {
            return ((int)(this["PDF417ColumnsMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int PDF417ColumnsMin {
        get {
            return ((int)(this["PDF417ColumnsMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("8")]
    public int PDF417EcLevelValueMax {
        get {
            return ((int)(this["PDF417EcLevelValueMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int PDF417EcLevelValueMin {
        get {
            return ((int)(this["PDF417EcLevelValueMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("90")]
    public int PDF417RowsMax {
        get {
            return ((int)(this["PDF417RowsMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("3")]
    public int PDF417RowsMin {
        get {
            return ((int)(this["PDF417RowsMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("No.{0}")]
    public string PointRadElementIndexFormat {
        get {
            return ((string)(this["PointRadElementIndexFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-1")]
    public int PointRadElementIndexInit {
        get {
            return ((int)(this["PointRadElementIndexInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("99")]
    public int PointRadElementIndexMax {
        get {
            return ((int)(this["PointRadElementIndexMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int PointRadElementIndexMin {
        get {
            return ((int)(this["PointRadElementIndexMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("X:{0} Y:{1} {2}{3} {4}")]
    public string PointRadElementSummaryFormat {
        get {
            return ((string)(this["PointRadElementSummaryFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int POTLangSettingEnableVersion {
        get {
            return ((int)(this["POTLangSettingEnableVersion"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("150")]
    public int PowerCorrectionRatioMax {
        get {
            return ((int)(this["PowerCorrectionRatioMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("50")]
    public int PowerCorrectionRatioMin {
        get {
            return ((int)(this["PowerCorrectionRatioMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int PowerDropDetectionLevelMax {
        get {
            return ((int)(this["PowerDropDetectionLevelMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int PowerDropDetectionLevelMin {
        get {
            return ((int)(this["PowerDropDetectionLevelMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Preferences")]
    public string PreferencesDirName {
        get {
            return ((string)(this["PreferencesDirName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("999999")]
    public int PrepRunMax {
        get {
            return ((int)(this["PrepRunMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int PrepRunMin {
        get {
            return ((int)(this["PrepRunMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute(" > ")]
    public string PropertyFullPathDelimiter {
        get {
            return ((string)(this["PropertyFullPathDelimiter"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int PulseCycleOffsetInit {
        get {
            return ((int)(this["PulseCycleOffsetInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int PulseCycleOffsetMax {
        get {
            return ((int)(this["PulseCycleOffsetMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-1000")]
    public int PulseCycleOffsetMin {
        get {
            return ((int)(this["PulseCycleOffsetMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10")]
    public int RadiationTimeInit {
        get {
            return ((int)(this["RadiationTimeInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("9999")]
    public int RadiationTimeMax {
        get {
            return ((int)(this["RadiationTimeMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int RadiationTimeMin {
        get {
            return ((int)(this["RadiationTimeMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("5000")]
    public int RadiusInitial {
        get {
            return ((int)(this["RadiusInitial"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("{0}-{1}")]
    public string RankNumberSettingTableRangeFormat {
        get {
            return ((string)(this["RankNumberSettingTableRangeFormat"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("16")]
    public int RankText4bitCountMax {
        get {
            return ((int)(this["RankText4bitCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("16")]
    public int RankText4bitIoRange {
        get {
            return ((int)(this["RankText4bitIoRange"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("256")]
    public int RankText8bitCountMax {
        get {
            return ((int)(this["RankText8bitCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("256")]
    public int RankText8bitIoRange {
        get {
            return ((int)(this["RankText8bitIoRange"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int RefreshFrequencyMax {
        get {
            return ((int)(this["RefreshFrequencyMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int RefreshFrequencyMin {
        get {
            return ((int)(this["RefreshFrequencyMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("RefreshSetting.xml")]
    public string RefreshSettingFileName {
        get {
            return ((string)(this["RefreshSettingFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("AppDataPath")]
    public string RegestryValueNameAppDataPath {
        get {
            return ((string)(this["RegestryValueNameAppDataPath"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("DrivePath")]
    public string RegestryValueNameDrivePath {
        get {
            return ((string)(this["RegestryValueNameDrivePath"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int ResourceFileCountMax {
        get {
            return ((int)(this["ResourceFileCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("255")]
    public int ResponseCodeMax {
        get {
            return ((int)(this["ResponseCodeMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int ResponseCodeMin {
        get {
            return ((int)(this["ResponseCodeMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("99999")]
    public int ResponseTimeOutMax {
        get {
            return ((int)(this["ResponseTimeOutMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int ResponseTimeOutMin {
        get {
            return ((int)(this["ResponseTimeOutMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("128")]
    public int SaturationDefault {
        get {
            return ((int)(this["SaturationDefault"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("255")]
    public int SaturationMax {
        get {
            return ((int)(this["SaturationMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int SaturationMin {
        get {
            return ((int)(this["SaturationMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int ScaleSettingMax {
        get {
            return ((int)(this["ScaleSettingMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-10000")]
    public int ScaleSettingMin {
        get {
            return ((int)(this["ScaleSettingMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("999999")]
    public int ScanningIntervalMax {
        get {
            return ((int)(this["ScanningIntervalMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int ScanningIntervalMin {
        get {
            return ((int)(this["ScanningIntervalMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("99")]
    public int ScanningTimesMax {
        get {
            return ((int)(this["ScanningTimesMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int ScanningTimesMin {
        get {
            return ((int)(this["ScanningTimesMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int ScanSpeedOffsetMax {
        get {
            return ((int)(this["ScanSpeedOffsetMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-1000")]
    public int ScanSpeedOffsetMin {
        get {
            return ((int)(this["ScanSpeedOffsetMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("LP-GS")]
    public string SeriesNameLpGs {
        get {
            return ((string)(this["SeriesNameLpGs"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("LP-RC")]
    public string SeriesNameLpRc {
        get {
            return ((string)(this["SeriesNameLpRc"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("LP-RH")]
    public string SeriesNameLpRh {
        get {
            return ((string)(this["SeriesNameLpRh"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("LP-ZV")]
    public string SeriesNameLpZv {
        get {
            return ((string)(this["SeriesNameLpZv"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int SharpnessDefault {
        get {
            return ((int)(this["SharpnessDefault"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("255")]
    public int SharpnessMax {
        get {
            return ((int)(this["SharpnessMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int SharpnessMin {
        get {
            return ((int)(this["SharpnessMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("ShutterLog1.txt")]
    public string ShutterLog1TextFileName {
        get {
            return ((string)(this["ShutterLog1TextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("ShutterLog2.txt")]
    public string ShutterLog2TextFileName {
        get {
            return ((string)(this["ShutterLog2TextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("256")]
    public int SimpleTextMax {
        get {
            return ((int)(this["SimpleTextMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int SmartSetting_OverwriteCountInit {
        get {
            return ((int)(this["SmartSetting_OverwriteCountInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int StackedBarcodeRowHeightRatioMax {
        get {
            return ((int)(this["StackedBarcodeRowHeightRatioMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int StackedBarcodeRowHeightRatioMin {
        get {
            return ((int)(this["StackedBarcodeRowHeightRatioMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int StartPointMax {
        get {
            return ((int)(this["StartPointMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-100")]
    public int StartPointMin {
        get {
            return ((int)(this["StartPointMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int StartPositionXInitial {
        get {
            return ((int)(this["StartPositionXInitial"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int StartPositionYInitial {
        get {
            return ((int)(this["StartPositionYInitial"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int StartRowIndexInit {
        get {
            return ((int)(this["StartRowIndexInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("99")]
    public int StartRowIndexMax {
        get {
            return ((int)(this["StartRowIndexMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int StartRowIndexMin {
        get {
            return ((int)(this["StartRowIndexMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int StartWaitMax {
        get {
            return ((int)(this["StartWaitMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int StartWaitMin {
        get {
            return ((int)(this["StartWaitMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("16")]
    public int StepAdjustCountMax {
        get {
            return ((int)(this["StepAdjustCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("15")]
    public int StepAdjustIDMax {
        get {
            return ((int)(this["StepAdjustIDMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int StepAdjustIDMin {
        get {
            return ((int)(this["StepAdjustIDMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("SummarizedShutterLog1.txt")]
    public string SummarizedShutterLog1TextFileName {
        get {
            return ((string)(this["SummarizedShutterLog1TextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("SummarizedShutterLog2.txt")]
    public string SummarizedShutterLog2TextFileName {
        get {
            return ((string)(this["SummarizedShutterLog2TextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("BackupFiles")]
    public string SystemDirectoryNameBackupFiles {
        get {
            return ((string)(this["SystemDirectoryNameBackupFiles"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Comm")]
    public string SystemDirectoryNameComm {
        get {
            return ((string)(this["SystemDirectoryNameComm"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Font")]
    public string SystemDirectoryNameFont {
        get {
            return ((string)(this["SystemDirectoryNameFont"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Fsys")]
    public string SystemDirectoryNameFsys {
        get {
            return ((string)(this["SystemDirectoryNameFsys"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Log")]
    public string SystemDirectoryNameLog {
        get {
            return ((string)(this["SystemDirectoryNameLog"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Logo")]
    public string SystemDirectoryNameLogo {
        get {
            return ((string)(this["SystemDirectoryNameLogo"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("OfflineFont")]
    public string SystemDirectoryNameOfflineFont {
        get {
            return ((string)(this["SystemDirectoryNameOfflineFont"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Other")]
    public string SystemDirectoryNameOther {
        get {
            return ((string)(this["SystemDirectoryNameOther"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Script")]
    public string SystemDirectoryNameScript {
        get {
            return ((string)(this["SystemDirectoryNameScript"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Temp")]
    public string SystemDirectoryNameTemp {
        get {
            return ((string)(this["SystemDirectoryNameTemp"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("TrueTypeTmp")]
    public string SystemDirectoryNameTrueTypeTmp {
        get {
            return ((string)(this["SystemDirectoryNameTrueTypeTmp"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Bluetooth.xml")]
    public string SystemFileNameBluetooth {
        get {
            return ((string)(this["SystemFileNameBluetooth"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("LastAccessFiles.xml")]
    public string SystemFileNameLastAccessFilesList {
        get {
            return ((string)(this["SystemFileNameLastAccessFilesList"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("OfflineFont.xml")]
    public string SystemFileNameOfflineFont {
        get {
            return ((string)(this["SystemFileNameOfflineFont"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("~")]
    public string SystemFileNamePrefix {
        get {
            return ((string)(this["SystemFileNamePrefix"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("SystemInfo.txt")]
    public string SystemInfoTextFileName {
        get {
            return ((string)(this["SystemInfoTextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("255")]
    public int TargetObjectNoMax {
        get {
            return ((int)(this["TargetObjectNoMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int TargetObjectNoMin {
        get {
            return ((int)(this["TargetObjectNoMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("Thumbnail")]
    public string TempFileNameThumbnail {
        get {
            return ((string)(this["TempFileNameThumbnail"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("ALARM RESET IN")]
    public string TerminalNameAlarmResetIn {
        get {
            return ((string)(this["TerminalNameAlarmResetIn"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("COUNT END A")]
    public string TerminalNameCountEndA {
        get {
            return ((string)(this["TerminalNameCountEndA"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("COUNT END B")]
    public string TerminalNameCountEndB {
        get {
            return ((string)(this["TerminalNameCountEndB"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("COUNT END C")]
    public string TerminalNameCountEndC {
        get {
            return ((string)(this["TerminalNameCountEndC"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("COUNT END D")]
    public string TerminalNameCountEndD {
        get {
            return ((string)(this["TerminalNameCountEndD"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("GUIDE IN")]
    public string TerminalNameGuideIn {
        get {
            return ((string)(this["TerminalNameGuideIn"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("LASER STOP IN")]
    public string TerminalNameLaserStopIn {
        get {
            return ((string)(this["TerminalNameLaserStopIn"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("LASER SUPPLY IN")]
    public string TerminalNameLaserSupplyIn {
        get {
            return ((string)(this["TerminalNameLaserSupplyIn"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("REMOTE IN")]
    public string TerminalNameRemoteIn {
        get {
            return ((string)(this["TerminalNameRemoteIn"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("RESERVE")]
    public string TerminalNameReserve {
        get {
            return ((string)(this["TerminalNameReserve"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("SET IN")]
    public string TerminalNameSetIn {
        get {
            return ((string)(this["TerminalNameSetIn"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("SHUTTER IN")]
    public string TerminalNameShutterIn {
        get {
            return ((string)(this["TerminalNameShutterIn"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("TARGET DETECTION IN")]
    public string TerminalNameTargetDetectionIn {
        get {
            return ((string)(this["TerminalNameTargetDetectionIn"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("TIME HOLD IN")]
    public string TerminalNameTimeHoldIn {
        get {
            return ((string)(this["TerminalNameTimeHoldIn"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("TIMING IN")]
    public string TerminalNameTimingIn {
        get {
            return ((string)(this["TerminalNameTimingIn"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("TRIGGER IN")]
    public string TerminalNameTriggerIn {
        get {
            return ((string)(this["TerminalNameTriggerIn"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int TextBoldFillPitchMax {
        get {
            return ((int)(this["TextBoldFillPitchMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int TextBoldFillPitchMin {
        get {
            return ((int)(this["TextBoldFillPitchMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("150000")]
    public int TextCenterMax {
        get {
            return ((int)(this["TextCenterMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-150000")]
    public int TextCenterMin {
        get {
            return ((int)(this["TextCenterMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int TextLineWidthMax {
        get {
            return ((int)(this["TextLineWidthMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int TextLineWidthMin {
        get {
            return ((int)(this["TextLineWidthMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("150000")]
    public int TextOffsetXMax {
        get {
            return ((int)(this["TextOffsetXMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-150000")]
    public int TextOffsetXMin {
        get {
            return ((int)(this["TextOffsetXMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("150000")]
    public int TextOffsetYMax {
        get {
            return ((int)(this["TextOffsetYMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-150000")]
    public int TextOffsetYMin {
        get {
            return ((int)(this["TextOffsetYMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("180000")]
    public int TextOpenAngleInit {
        get {
            return ((int)(this["TextOpenAngleInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("360000")]
    public int TextOpenAngleMax {
        get {
            return ((int)(this["TextOpenAngleMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1000")]
    public int TextOpenAngleMin {
        get {
            return ((int)(this["TextOpenAngleMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("32")]
    public int TextPreviewSize {
        get {
            return ((int)(this["TextPreviewSize"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int TextRadiusInit {
        get {
            return ((int)(this["TextRadiusInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("150000")]
    public int TextRadiusMax {
        get {
            return ((int)(this["TextRadiusMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int TextRadiusMin {
        get {
            return ((int)(this["TextRadiusMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int ThreeDimensionalShapeAngleInit {
        get {
            return ((int)(this["ThreeDimensionalShapeAngleInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("360000")]
    public int ThreeDimensionalShapeAngleMax {
        get {
            return ((int)(this["ThreeDimensionalShapeAngleMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-360000")]
    public int ThreeDimensionalShapeAngleMin {
        get {
            return ((int)(this["ThreeDimensionalShapeAngleMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int ThreeDimensionalShapeIdInit {
        get {
            return ((int)(this["ThreeDimensionalShapeIdInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("16")]
    public int ThreeDimensionalShapeIdMax {
        get {
            return ((int)(this["ThreeDimensionalShapeIdMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int ThreeDimensionalShapeIdMin {
        get {
            return ((int)(this["ThreeDimensionalShapeIdMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10000")]
    public int ThreeDimensionalShapeLengthInit {
        get {
            return ((int)(this["ThreeDimensionalShapeLengthInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("300000")]
    public int ThreeDimensionalShapeLengthMax {
        get {
            return ((int)(this["ThreeDimensionalShapeLengthMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int ThreeDimensionalShapeLengthMin {
        get {
            return ((int)(this["ThreeDimensionalShapeLengthMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int ThreeDimensionalShapePositionInit {
        get {
            return ((int)(this["ThreeDimensionalShapePositionInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("150000")]
    public int ThreeDimensionalShapePositionMax {
        get {
            return ((int)(this["ThreeDimensionalShapePositionMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-150000")]
    public int ThreeDimensionalShapePositionMin {
        get {
            return ((int)(this["ThreeDimensionalShapePositionMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1.5")]
    public double ThresholdAutoSettingRatioMax {
        get {
            return ((double)(this["ThresholdAutoSettingRatioMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0.5")]
    public double ThresholdAutoSettingRatioMin {
        get {
            return ((double)(this["ThresholdAutoSettingRatioMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("100")]
    public int ThresholdMax {
        get {
            return ((int)(this["ThresholdMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int ThresholdMin {
        get {
            return ((int)(this["ThresholdMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10")]
    public int TwoDimModuleRepeatCountMax {
        get {
            return ((int)(this["TwoDimModuleRepeatCountMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("1")]
    public int TwoDimModuleRepeatCountMin {
        get {
            return ((int)(this["TwoDimModuleRepeatCountMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("10")]
    public int TwoDimQuietCellsMax {
        get {
            return ((int)(this["TwoDimQuietCellsMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int TwoDimQuietCellsMin {
        get {
            return ((int)(this["TwoDimQuietCellsMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("<180°")]
    public string Under180deg {
        get {
            return ((string)(this["Under180deg"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("480")]
    public int UndistortedImageHeight {
        get {
            return ((int)(this["UndistortedImageHeight"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("640")]
    public int UndistortedImageWidth {
        get {
            return ((int)(this["UndistortedImageWidth"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("UnitCombinationLog.txt")]
    public string UnitCombinationLogTextFileName {
        get {
            return ((string)(this["UnitCombinationLogTextFileName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("----")]
    public string UnselectedFileNo {
        get {
            return ((string)(this["UnselectedFileNo"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("50400")]
    public int UtcOffsetMax {
        get {
            return ((int)(this["UtcOffsetMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-43200")]
    public int UtcOffsetMin {
        get {
            return ((int)(this["UtcOffsetMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("900")]
    public int UtcOffsetSpanMin {
        get {
            return ((int)(this["UtcOffsetSpanMin"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute(".")]
    public string VersionSeparator {
        get {
            return ((string)(this["VersionSeparator"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    public int WdOffsetInit {
        get {
            return ((int)(this["WdOffsetInit"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("999999")]
    public int WorkReferencePositionMax {
        get {
            return ((int)(this["WorkReferencePositionMax"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("-999999")]
    public int WorkReferencePositionMin {
        get {
            return ((int)(this["WorkReferencePositionMin"]));
        }
    }
}
