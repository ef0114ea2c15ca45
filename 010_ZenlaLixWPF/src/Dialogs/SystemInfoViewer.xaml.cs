/*
 * Shows system information held in a SystemInfoViewModel and unlocks two hidden extras when a
 * service code is typed into a password box and confirmed with Enter: a button that exports the
 * controller's reserved settings to a text file, and a coordinate-correction message. The
 * constructor hides both controls. The key handler reveals them and sets a flag on the view model.
 * The click handler then reads the view model's MFParamOutput_* values and writes them out. Both
 * handlers take the view model from DataContext, so DataContext must already hold a
 * SystemInfoViewModel when the user types or clicks.
 */
using Navi.ViewModels;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// SystemInfoViewer.xaml の相互作用ロジック
    /// </summary>
    public partial class SystemInfoViewer : Dialog
    {
        /// <summary>
        /// The two service controls are hidden here so that neither can be reached until the key
        /// handler sees a matching code. They can only be touched after InitializeComponent,
        /// because the named elements do not exist before it runs.
        /// </summary>
        public SystemInfoViewer()
        {
            InitializeComponent();

            // Hidden, rather than Collapsed, keeps the controls' layout space reserved. Revealing
            // them later therefore does not shift the rest of the dialog.
            btnMFParam.Visibility = System.Windows.Visibility.Hidden;
            tbCoordinateCorrectionMsg.Visibility = System.Windows.Visibility.Hidden;
        }


        /// <summary>
        /// Runs on every key press in the function-code box but acts only on Return. The two codes
        /// are compared independently against the box's current content, so one entry reveals only
        /// the control whose code it matches. Nothing here hides a control again or clears the
        /// flag. Once unlocked, the button and message stay visible for the life of the dialog,
        /// even if later entries are wrong.
        /// </summary>
        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Checking only on Return means a code is evaluated once, when the user confirms it. A
            // partially typed code is never compared.
            if (e.Key == Key.Return)
            {
                // The view model is fetched from DataContext on each confirmed entry rather than
                // cached, so it always reflects the current DataContext.
                SystemInfoViewModel viewModel = this.DataContext as SystemInfoViewModel;

                // The export button needs two conditions together: the view model must report
                // MFParamEnabled, and the typed code must match. With MFParamEnabled false, even
                // the correct code leaves the button hidden.
                if (viewModel.MFParamEnabled && pwbFunctionCode.Password == "777080")
                {
                    btnMFParam.Visibility = System.Windows.Visibility.Visible;
                }
                // This code is not gated by MFParamEnabled. Besides showing the message block, it
                // records the unlock on the view model, where CoordinateCorrectionPasswordProvided
                // can be read by other code bound to it.
                if (pwbFunctionCode.Password == "658067")
                {
                    viewModel.CoordinateCorrectionPasswordProvided = true;
                    tbCoordinateCorrectionMsg.Visibility = System.Windows.Visibility.Visible;
                }
                // Marking Return handled stops the routed event from travelling further up the
                // element tree once a code has been submitted. Other keys are left unhandled, so
                // normal typing and editing in the box keep working.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Exports the reserved-setting snapshot held by the view model. Without a snapshot it only
        /// shows a failure message. Otherwise it asks for a target file and, unless the user
        /// cancels, writes one header line followed by one "tag,value" line per setting.
        /// </summary>
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SystemInfoViewModel viewModel = this.DataContext as SystemInfoViewModel;

            // The button becomes visible after unlocking even if no snapshot has been loaded. This
            // null check is the only guard before the snapshot's fields are read.
            if (viewModel.MFParamOutput_SystemReservedSetting != null)
            {
                System.Windows.Forms.SaveFileDialog sfd
                    = new System.Windows.Forms.SaveFileDialog();

                // Only an empty serial is replaced by the placeholder NoSerial. A null serial is
                // kept, and both the concatenation below and String.Format in the header render it
                // as nothing. The same value feeds the file name and the header, so the two agree.
                // Example: date text D with serial "" gives the suggested name
                // MFParam_D_NoSerial.txt. Date text D with serial S1 gives MFParam_D_S1.txt.
                string serial = (viewModel.MFParamOutput_Serial != "") ? viewModel.MFParamOutput_Serial : "NoSerial";
                sfd.FileName = "MFParam_" + viewModel.MFParamOutput_Date + "_" + serial + ".txt";

                sfd.Filter = "Text files | *.txt";
                // DefaultExt makes the dialog append .txt when the user types a name without an
                // extension, so the saved file matches the filter shown.
                sfd.DefaultExt = "txt";

                // Any result other than OK, such as Cancel, ends the export silently: no file is
                // created and no message is shown.
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The false argument overwrites an existing file instead of appending to it,
                    // so each export replaces earlier output at that path. StreamWriter's default
                    // encoding here is UTF-8 without a byte order mark.
                    System.IO.StreamWriter sw =
                        new System.IO.StreamWriter(sfd.FileName, false);

                    // The snapshot is read into a local once, so every line below comes from the
                    // same object.
                    LmCore.MarkingData.SystemReserveSetting setting = viewModel.MFParamOutput_SystemReservedSetting;

                    // The header is one comma-separated line: the literal MFParam, the literal 1,
                    // the date, the serial, then NAVISmartVersion with this application's version
                    // text, then ControllerVersion with the controller's version. An empty
                    // controller version is written as NoVersion, following the same rule as
                    // NoSerial. A null version takes this branch and is written as empty. Example:
                    // serial S1 and version V end the line with ",S1,NAVISmartVersion,<app
                    // version>,ControllerVersion,V".
                    if (viewModel.MFParamOutput_Version != "")
                    {
                        sw.WriteLine("MFParam," + "1," + "{0}," + "{1}," + "NAVISmartVersion,{2},ControllerVersion,{3}"
                            , viewModel.MFParamOutput_Date, serial, LmCore.Utility.NaviVersion.CurrentAsText, viewModel.MFParamOutput_Version);
                    }
                    else
                    {
                        // Same layout as the branch above, with the fourth placeholder replaced by
                        // fixed text, so the header keeps the same number of comma-separated
                        // fields either way.
                        sw.WriteLine("MFParam," + "1," + "{0}," + "{1}," + "NAVISmartVersion,{2},ControllerVersion,NoVersion"
                            , viewModel.MFParamOutput_Date, serial, LmCore.Utility.NaviVersion.CurrentAsText);
                    }

                    // From here, each line is a fixed numeric tag, a comma, and one field of the
                    // snapshot. Tags ascend strictly through the whole list. Each tag is typed by
                    // hand beside its field, so adding or moving a setting means keeping tag and
                    // field paired and placing the line where the sequence stays ascending. Each
                    // value is turned into text by String.Format using the writer's format
                    // provider, which follows the current culture.
                    sw.WriteLine("64,{0}", setting.info_mac_0 ); //無線LAN MACアドレス1
                    sw.WriteLine("68,{0}", setting.info_mac_1 );	//無線LAN MACアドレス2
                    sw.WriteLine("72,{0}", setting.info_mac_2 );	//無線LAN MACアドレス3
                    sw.WriteLine("76,{0}", setting.info_mac_3 );	//無線LAN MACアドレス4
                    sw.WriteLine("80,{0}", setting.info_mac_4 );	//無線LAN MACアドレス5
                    sw.WriteLine("84,{0}", setting.info_mac_5 );	//無線LAN MACアドレス6
                    // Tags jump between groups, for example from 84 to 348 and from 412 to 524.
                    // Only the listed tags are exported, so the file does not contain every tag in
                    // between.
                    sw.WriteLine("348,{0}", setting.info_power_type );	//発振器種別タイプ
                    sw.WriteLine("408,{0}", setting.laser_power_lmt_hi );	//LASER_PWRのリミットの下限値(HI側)
                    sw.WriteLine("412,{0}", setting.laser_power_lmt_lo );	//LASER_PWRのリミットの下限値(LO側)
                    sw.WriteLine("524,{0}", setting.zmo_correction_za );	//ZMO α　Z軸補正値
                    sw.WriteLine("528,{0}", setting.zmo_correction_zb );	//ZMO β　Z軸補正値
                    sw.WriteLine("532,{0}", setting.zmo_correction_zc );	//ZMO γ　Z軸補正値
                    sw.WriteLine("536,{0}", setting.zmo_correction_zd );	//ZMO ZD　Z軸補正値
                    sw.WriteLine("540,{0}", setting.zmo_correction_zs );	//ZMO ZS　Z軸補正値
                    // These four guide position tags step by 8 (1140, 1148, 1156, 1164), while
                    // most groups below step by 4.
                    sw.WriteLine("1140,{0}", setting.guide_zmo_setting_near_zd_value );	//ガイド用ZMO調節時のNEARポジション指定値
                    sw.WriteLine("1148,{0}", setting.guide_zmo_setting_base_zd_value );	//ガイド用ZMO調節時のBASEポジション指定値
                    sw.WriteLine("1156,{0}", setting.guide_zmo_setting_far_zd_value );	//ガイド用ZMO調節時のFARポジション指定値
                    sw.WriteLine("1164,{0}", setting.guide_zmo_setting_fare_zd_value );	//ガイド用ZMO調節時のFAREポジション指定値
                    // The area correction values come as X/Y pairs in the order RECT, DAI, YUMI,
                    // ITO, covering the contiguous tags 1168 through 1196.
                    sw.WriteLine("1168,{0}", setting.area_correction_rect_x );	//エリア補正値RECT X
                    sw.WriteLine("1172,{0}", setting.area_correction_rect_y );	//エリア補正値RECT Y
                    sw.WriteLine("1176,{0}", setting.area_correction_dai_x );	//エリア補正値DAI X
                    sw.WriteLine("1180,{0}", setting.area_correction_dai_y );	//エリア補正値DAI Y
                    sw.WriteLine("1184,{0}", setting.area_correction_yumi_x );	//エリア補正値YUMI X
                    sw.WriteLine("1188,{0}", setting.area_correction_yumi_y );	//エリア補正値YUMI Y
                    sw.WriteLine("1192,{0}", setting.area_correction_ito_x );	//エリア補正値ITO X
                    sw.WriteLine("1196,{0}", setting.area_correction_ito_y );	//エリア補正値ITO Y
                    // The zoom values form four blocks of three (a, b, c): X positive, X negative,
                    // Y positive, then Y negative. Within a block, tags step by 4. Each block
                    // starts 16 after the previous one: 1248, 1264, 1280, 1296.
                    sw.WriteLine("1248,{0}", setting.space_zoom_sxa_pos );	//スペース空間スケーリング：ズームSxa_pos
                    sw.WriteLine("1252,{0}", setting.space_zoom_sxb_pos );	//スペース空間スケーリング：ズームSxb_pos
                    sw.WriteLine("1256,{0}", setting.space_zoom_sxc_pos );	//スペース空間スケーリング：ズームSxc_pos
                    sw.WriteLine("1264,{0}", setting.space_zoom_sxa_neg );	//スペース空間スケーリング：ズームSxa_neg
                    sw.WriteLine("1268,{0}", setting.space_zoom_sxb_neg );	//スペース空間スケーリング：ズームSxb_neg
                    sw.WriteLine("1272,{0}", setting.space_zoom_sxc_neg );	//スペース空間スケーリング：ズームSxc_neg
                    sw.WriteLine("1280,{0}", setting.space_zoom_sya_pos );	//スペース空間スケーリング：ズームSya_pos
                    sw.WriteLine("1284,{0}", setting.space_zoom_syb_pos );	//スペース空間スケーリング：ズームSyb_pos
                    sw.WriteLine("1288,{0}", setting.space_zoom_syc_pos );	//スペース空間スケーリング：ズームSyc_pos
                    sw.WriteLine("1296,{0}", setting.space_zoom_sya_neg );	//スペース空間スケーリング：ズームSya_neg
                    sw.WriteLine("1300,{0}", setting.space_zoom_syb_neg );	//スペース空間スケーリング：ズームSyb_neg
                    sw.WriteLine("1304,{0}", setting.space_zoom_syc_neg );	//スペース空間スケーリング：ズームSyc_neg
                    // The space spot-size block holds three values at 1328–1336. The plane block
                    // that follows runs contiguously from 1360 to 1380 and adds d, scale and k
                    // after a, b and c.
                    sw.WriteLine("1328,{0}", setting.space_spotsize_sss_a );	//スペース空間スポットサイズSXY調整：SHA,SHB,SHC…a
                    sw.WriteLine("1332,{0}", setting.space_spotsize_sss_b );	//スペース空間スポットサイズSXY調整：SHA,SHB,SHC…b
                    sw.WriteLine("1336,{0}", setting.space_spotsize_sss_c );	//スペース空間スポットサイズSXY調整：SHA,SHB,SHC…c
                    sw.WriteLine("1360,{0}", setting.plane_spotsize_pss_a );	//平面空間スポットサイズSZ調整：PHA,PHB,PHC…a
                    sw.WriteLine("1364,{0}", setting.plane_spotsize_pss_b );	//平面空間スポットサイズSZ調整：PHA,PHB,PHC…b
                    sw.WriteLine("1368,{0}", setting.plane_spotsize_pss_c );	//平面空間スポットサイズSZ調整：PHA,PHB,PHC…c
                    sw.WriteLine("1372,{0}", setting.plane_spotsize_pss_d );	//平面空間スポットサイズSZ調整：d
                    sw.WriteLine("1376,{0}", setting.plane_spotsize_pss_scale );	//平面空間スポットサイズSZ調整：scale
                    sw.WriteLine("1380,{0}", setting.plane_spotsize_pss_k );	//平面空間スポットサイズSZ調整：k

                    // The guide parameter group starts with ZD at 1856. RECT at 1864 follows it, 8
                    // later. The X/Y pairs after it repeat the area correction order used at
                    // 1168–1196: RECT, DAI, YUMI, ITO.
                    sw.WriteLine("1856,{0}", setting.guide_config_zd );	//ガイドパラメータ変更機能用指定値：ZD
                    sw.WriteLine("1864,{0}", setting.guide_config_rect_x );	//ガイドパラメータ変更機能用指定値：RECT_X
                    sw.WriteLine("1868,{0}", setting.guide_config_rect_y );	//ガイドパラメータ変更機能用指定値：RECT_Y
                    sw.WriteLine("1872,{0}", setting.guide_config_dai_x );	//ガイドパラメータ変更機能用指定値：DAI_X
                    sw.WriteLine("1876,{0}", setting.guide_config_dai_y );	//ガイドパラメータ変更機能用指定値：DAI_Y
                    sw.WriteLine("1880,{0}", setting.guide_config_yumi_x );	//ガイドパラメータ変更機能用指定値：YUMI_X
                    sw.WriteLine("1884,{0}", setting.guide_config_yumi_y );	//ガイドパラメータ変更機能用指定値：YUMI_Y
                    sw.WriteLine("1888,{0}", setting.guide_config_ito_x );	//ガイドパラメータ変更機能用指定値：ITO_X
                    sw.WriteLine("1892,{0}", setting.guide_config_ito_y );	//ガイドパラメータ変更機能用指定値：ITO_Y
                    // The guide scale values use the same four blocks of three, 16 apart, as the
                    // zoom values above: 1940, 1956, 1972, 1988. They are followed by the two
                    // guide offsets at 2004 and 2008.
                    sw.WriteLine("1940,{0}", setting.guide_config_sxa_pos );	//ガイドスケール変更機能用指定値：GSXP A
                    sw.WriteLine("1944,{0}", setting.guide_config_sxb_pos );	//ガイドスケール変更機能用指定値：GSXP B
                    sw.WriteLine("1948,{0}", setting.guide_config_sxc_pos );	//ガイドスケール変更機能用指定値：GSXP C
                    sw.WriteLine("1956,{0}", setting.guide_config_sxa_neg );	//ガイドスケール変更機能用指定値：GSXM A
                    sw.WriteLine("1960,{0}", setting.guide_config_sxb_neg );	//ガイドスケール変更機能用指定値：GSXM B
                    sw.WriteLine("1964,{0}", setting.guide_config_sxc_neg );	//ガイドスケール変更機能用指定値：GSXM C
                    sw.WriteLine("1972,{0}", setting.guide_config_sya_pos );	//ガイドスケール変更機能用指定値：GSYP A
                    sw.WriteLine("1976,{0}", setting.guide_config_syb_pos );	//ガイドスケール変更機能用指定値：GSYP B
                    sw.WriteLine("1980,{0}", setting.guide_config_syc_pos );	//ガイドスケール変更機能用指定値：GSYP C
                    sw.WriteLine("1988,{0}", setting.guide_config_sya_neg );	//ガイドスケール変更機能用指定値：GSYM A
                    sw.WriteLine("1992,{0}", setting.guide_config_syb_neg );	//ガイドスケール変更機能用指定値：GSYM B
                    sw.WriteLine("1996,{0}", setting.guide_config_syc_neg );	//ガイドスケール変更機能用指定値：GSYM C
                    sw.WriteLine("2004,{0}", setting.guide_config_offset_x );	//ガイドオフセット変更機能用指定値：GOX
                    sw.WriteLine("2008,{0}", setting.guide_config_offset_y );	//ガイドオフセット変更機能用指定値：GOY
                    // The dual offsets are X/Y pairs for BASE and NEAR at 2304–2316, then FAR at
                    // 2324. Tag 2320 is not exported.
                    sw.WriteLine("2304,{0}", setting.dual_config_base_x_offset );	//同時2箇所再生機能用オフセット値：BASE_XOFFSET
                    sw.WriteLine("2308,{0}", setting.dual_config_base_y_offset );	//同時2箇所再生機能用オフセット値：BASE_YOFFSET
                    sw.WriteLine("2312,{0}", setting.dual_config_near_x_offset );	//同時2箇所再生機能用オフセット値：NEAR_XOFFSET
                    sw.WriteLine("2316,{0}", setting.dual_config_near_y_offset );	//同時2箇所再生機能用オフセット値：NEAR_YOFFSET
                    sw.WriteLine("2324,{0}", setting.dual_config_far_x_offset );	//同時2箇所再生機能用オフセット値：FAR_XOFFSET
                    sw.WriteLine("2328,{0}", setting.dual_config_far_y_offset );	//同時2箇所再生機能用オフセット値：FAR_YOFFSET
                    // The four power type slots are written unconditionally at 2352–2364.
                    sw.WriteLine("2352,{0}", setting.power_type_setting_data_0 );	//発振器種別調節：データ１
                    sw.WriteLine("2356,{0}", setting.power_type_setting_data_1 );	//発振器種別調節：データ２
                    sw.WriteLine("2360,{0}", setting.power_type_setting_data_2 );	//発振器種別調節：データ３
                    sw.WriteLine("2364,{0}", setting.power_type_setting_data_3 );	//発振器種別調節：データ４
                    // The count field comes before its data slots. All seven slots are written
                    // whatever the count holds, so the file carries every stored slot rather than
                    // only the used ones. The same holds for every later count-plus-data block.
                    sw.WriteLine("2368,{0}", setting.model_type_setting_dlen );	//機種変更設定：データ数
                    sw.WriteLine("2372,{0}", setting.model_type_setting_data_0 );	//機種変更設定：データ１
                    sw.WriteLine("2376,{0}", setting.model_type_setting_data_1 );	//機種変更設定：データ２
                    sw.WriteLine("2380,{0}", setting.model_type_setting_data_2 );	//機種変更設定：データ３
                    sw.WriteLine("2384,{0}", setting.model_type_setting_data_3 );	//機種変更設定：データ４
                    sw.WriteLine("2388,{0}", setting.model_type_setting_data_4 );	//機種変更設定：データ５
                    sw.WriteLine("2392,{0}", setting.model_type_setting_data_5 );	//機種変更設定：データ６
                    sw.WriteLine("2396,{0}", setting.model_type_setting_data_6 );	//機種変更設定：データ７

                    // These ZMO position values use an 8-step spacing and the NEAR, BASE, FAR,
                    // FARE order, like the guide ZMO values at 1140–1164.
                    sw.WriteLine("2404,{0}", setting.zmo_setting_near_zd_value );	//ZMO調節時のNEARポジション指定値
                    sw.WriteLine("2412,{0}", setting.zmo_setting_base_zd_value );	//ZMO調節時のBASEポジション指定値
                    sw.WriteLine("2420,{0}", setting.zmo_setting_far_zd_value );	//ZMO調節時のFARポジション指定値
                    sw.WriteLine("2428,{0}", setting.zmo_setting_fare_zd_value );	//ZMO調節時のFAREポジション指定値
                    // The scale values form one block per position (NEAR, BASE, FAR), each holding
                    // X+, X-, Y+, Y- in that order. The blocks start at 2436, 2456 and 2476, 20
                    // apart.
                    sw.WriteLine("2436,{0}", setting.scale_setting_near_xpos_scale );	//倍率調節時のNEARポジション指定値：X+
                    sw.WriteLine("2440,{0}", setting.scale_setting_near_xneg_scale );	//倍率調節時のNEARポジション指定値：X－
                    sw.WriteLine("2444,{0}", setting.scale_setting_near_ypos_scale );	//倍率調節時のNEARポジション指定値：Y+
                    sw.WriteLine("2448,{0}", setting.scale_setting_near_yneg_scale );	//倍率調節時のNEARポジション指定値：Y－
                    sw.WriteLine("2456,{0}", setting.scale_setting_base_xpos_scale );	//倍率調節時のBASEポジション指定値：X+
                    sw.WriteLine("2460,{0}", setting.scale_setting_base_xneg_scale );	//倍率調節時のBASEポジション指定値：X－
                    sw.WriteLine("2464,{0}", setting.scale_setting_base_ypos_scale );	//倍率調節時のBASEポジション指定値：Y+
                    sw.WriteLine("2468,{0}", setting.scale_setting_base_yneg_scale );	//倍率調節時のBASEポジション指定値：Y－
                    sw.WriteLine("2476,{0}", setting.scale_setting_far_xpos_scale );	//倍率調節時のFARポジション指定値：X+
                    sw.WriteLine("2480,{0}", setting.scale_setting_far_xneg_scale );	//倍率調節時のFARポジション指定値：X－
                    sw.WriteLine("2484,{0}", setting.scale_setting_far_ypos_scale );	//倍率調節時のFARポジション指定値：Y+
                    sw.WriteLine("2488,{0}", setting.scale_setting_far_yneg_scale );	//倍率調節時のFARポジション指定値：Y－
                    // Guide scale values repeat the previous layout exactly: blocks start at 2500,
                    // 2520 and 2540, with the same position and sign order.
                    sw.WriteLine("2500,{0}", setting.guide_scale_setting_near_xpos_scale );	//ガイド倍率調節時のNEARポジション指定値：X+
                    sw.WriteLine("2504,{0}", setting.guide_scale_setting_near_xneg_scale );	//ガイド倍率調節時のNEARポジション指定値：X－
                    sw.WriteLine("2508,{0}", setting.guide_scale_setting_near_ypos_scale );	//ガイド倍率調節時のNEARポジション指定値：Y+
                    sw.WriteLine("2512,{0}", setting.guide_scale_setting_near_yneg_scale );	//ガイド倍率調節時のNEARポジション指定値：Y－
                    sw.WriteLine("2520,{0}", setting.guide_scale_setting_base_xpos_scale );	//ガイド倍率調節時のBASEポジション指定値：X+
                    sw.WriteLine("2524,{0}", setting.guide_scale_setting_base_xneg_scale );	//ガイド倍率調節時のBASEポジション指定値：X－
                    sw.WriteLine("2528,{0}", setting.guide_scale_setting_base_ypos_scale );	//ガイド倍率調節時のBASEポジション指定値：Y+
                    sw.WriteLine("2532,{0}", setting.guide_scale_setting_base_yneg_scale );	//ガイド倍率調節時のBASEポジション指定値：Y－
                    sw.WriteLine("2540,{0}", setting.guide_scale_setting_far_xpos_scale );	//ガイド倍率調節時のFARポジション指定値：X+
                    sw.WriteLine("2544,{0}", setting.guide_scale_setting_far_xneg_scale );	//ガイド倍率調節時のFARポジション指定値：X－
                    sw.WriteLine("2548,{0}", setting.guide_scale_setting_far_ypos_scale );	//ガイド倍率調節時のFARポジション指定値：Y+
                    sw.WriteLine("2552,{0}", setting.guide_scale_setting_far_yneg_scale );	//ガイド倍率調節時のFARポジション指定値：Y－
                    sw.WriteLine("2556,{0}", setting.guide_configx_init_offset );	//ガイド□Xガイドパラメータ初期値
                    // The align values are NEAR X/Y, FAR X/Y, then UXB and UYB. Each guide align
                    // value below sits exactly 32 tags after its counterpart here, for example
                    // 2564 and 2596, or 2588 and 2620.
                    sw.WriteLine("2564,{0}", setting.align_setting_near_x_offset );	//アライン調節時のオフセット指定値　NEARポジション：X
                    sw.WriteLine("2568,{0}", setting.align_setting_near_y_offset );	//アライン調節時のオフセット指定値　NEARポジション：Y
                    sw.WriteLine("2576,{0}", setting.align_setting_far_x_offset );	//アライン調節時のオフセット指定値　FARポジション：X
                    sw.WriteLine("2580,{0}", setting.align_setting_far_y_offset );	//アライン調節時のオフセット指定値　FARポジション：Y
                    sw.WriteLine("2584,{0}", setting.align_setting_uxb );	//アライン調節時の電流値指定値：UXB
                    sw.WriteLine("2588,{0}", setting.align_setting_uyb );	//アライン調節時の電流値指定値：UYB
                    sw.WriteLine("2596,{0}", setting.guide_align_setting_near_x_offset );	//□Xガイドパラメータ変更機能用オフセット指定値　NEARポジション：X
                    sw.WriteLine("2600,{0}", setting.guide_align_setting_near_y_offset );	//□Xガイドパラメータ変更機能用オフセット指定値　NEARポジション：Y
                    sw.WriteLine("2608,{0}", setting.guide_align_setting_far_x_offset );	//□Xガイドパラメータ変更機能用オフセット指定値　FARポジション：X
                    sw.WriteLine("2612,{0}", setting.guide_align_setting_far_y_offset );	//□Xガイドパラメータ変更機能用オフセット指定値　FARポジション：Y
                    sw.WriteLine("2616,{0}", setting.guide_align_setting_uxb );	//□Xガイドパラメータ変更機能用電流値指定値：UXB
                    sw.WriteLine("2620,{0}", setting.guide_align_setting_uyb );	//□Xガイドパラメータ変更機能用電流値指定値：UYB
                    // Each manufacturing identifier is stored as a count followed by fixed slots:
                    // four for a serial number and two for a lot number. The main unit comes
                    // first, then the head.
                    sw.WriteLine("2624,{0}", setting.manufacture_info_serial_main_dlen );	//本体シリアルナンバー：データ数
                    sw.WriteLine("2628,{0}", setting.manufacture_info_serial_main_data_0 );	//本体シリアルナンバー：データ１
                    sw.WriteLine("2632,{0}", setting.manufacture_info_serial_main_data_1 );	//本体シリアルナンバー：データ２
                    sw.WriteLine("2636,{0}", setting.manufacture_info_serial_main_data_2 );	//本体シリアルナンバー：データ３
                    sw.WriteLine("2640,{0}", setting.manufacture_info_serial_main_data_3 );	//本体シリアルナンバー：データ４
                    sw.WriteLine("2644,{0}", setting.manufacture_info_lot_main_dlen );	//本体ロットナンバー：データ数
                    sw.WriteLine("2648,{0}", setting.manufacture_info_lot_main_data_0 );	//本体ロットナンバー：データ１
                    sw.WriteLine("2652,{0}", setting.manufacture_info_lot_main_data_1 );	//本体ロットナンバー：データ２
                    sw.WriteLine("2656,{0}", setting.manufacture_info_serial_head_dlen );	//ヘッドシリアルナンバー：データ数
                    sw.WriteLine("2660,{0}", setting.manufacture_info_serial_head_data_0 );	//ヘッドシリアルナンバー：データ１
                    sw.WriteLine("2664,{0}", setting.manufacture_info_serial_head_data_1 );	//ヘッドシリアルナンバー：データ２
                    sw.WriteLine("2668,{0}", setting.manufacture_info_serial_head_data_2 );	//ヘッドシリアルナンバー：データ３
                    sw.WriteLine("2672,{0}", setting.manufacture_info_serial_head_data_3 );	//ヘッドシリアルナンバー：データ４
                    sw.WriteLine("2676,{0}", setting.manufacture_info_lot_head_dlen );	//ヘッドロットナンバー：データ数
                    sw.WriteLine("2680,{0}", setting.manufacture_info_lot_head_data_0 );	//ヘッドロットナンバー：データ１
                    sw.WriteLine("2684,{0}", setting.manufacture_info_lot_head_data_1 );	//ヘッドロットナンバー：データ２
                    // The galvano alignment data is written as the M and N offsets followed by the
                    // M and N scales, at contiguous tags 3984–3996.
                    sw.WriteLine("3984,{0}", setting.gal_alignment_m_offset );	//ガルバノアライメントＭ調整データ：OFFSET
                    sw.WriteLine("3988,{0}", setting.gal_alignment_n_offset );	//ガルバノアライメントＮ調整データ：OFFSET
                    sw.WriteLine("3992,{0}", setting.gal_alignment_m_scale );	//ガルバノアライメントＭ調整データ：SCALE
                    sw.WriteLine("3996,{0}", setting.gal_alignment_n_scale );	//ガルバノアライメントＮ調整データ：SCALE
                    // The L unit serial and lot numbers reuse the count-plus-four and
                    // count-plus-two layout of the main unit and head blocks above.
                    sw.WriteLine("4292,{0}", setting.manufacture_infox_serial_lunit_dlen );	//Lユニットシリアルナンバー：データ数
                    sw.WriteLine("4296,{0}", setting.manufacture_infox_serial_lunit_data_0 );	//Lユニットシリアルナンバー：データ１
                    sw.WriteLine("4300,{0}", setting.manufacture_infox_serial_lunit_data_1 );	//Lユニットシリアルナンバー：データ２
                    sw.WriteLine("4304,{0}", setting.manufacture_infox_serial_lunit_data_2 );	//Lユニットシリアルナンバー：データ３
                    sw.WriteLine("4308,{0}", setting.manufacture_infox_serial_lunit_data_3 );	//Lユニットシリアルナンバー：データ４
                    sw.WriteLine("4312,{0}", setting.manufacture_infox_lot_lunit_dlen );	//Lユニットロットナンバー：データ数
                    sw.WriteLine("4316,{0}", setting.manufacture_infox_lot_lunit_data_0 );	//Lユニットロットナンバー：データ１
                    sw.WriteLine("4320,{0}", setting.manufacture_infox_lot_lunit_data_1 );	//Lユニットロットナンバー：データ２
                    // The two additional limit values sit at 4384 and 4388 and are written
                    // unconditionally, like every other setting.
                    sw.WriteLine("4384,{0}", setting.detach_config_power_lmt_hi );	//追加パラメータ：POWER_LMT_HI
                    sw.WriteLine("4388,{0}", setting.detach_config_power_lmt_lo );	//追加パラメータ：POWER_LMT_LO
                    // Uniform adjustment values cover the plane B0 and Bm, BASE N, and FAR N and B
                    // at 4480–4496, then the three BASE spot-size values at 4524–4532.
                    sw.WriteLine("4480,{0}", setting.uniform_setting_plane_b0 );	//均一調節データ平面のB0
                    sw.WriteLine("4484,{0}", setting.uniform_setting_plane_bm );	//均一調節データ平面のBm
                    sw.WriteLine("4488,{0}", setting.uniform_setting_base_space_n );	//均一調節データBASE空間のN
                    sw.WriteLine("4492,{0}", setting.uniform_setting_far_space_n );	//均一調節データFAR空間のN
                    sw.WriteLine("4496,{0}", setting.uniform_setting_far_space_b );	//均一調節データFAR空間のB
                    sw.WriteLine("4524,{0}", setting.uniform_setting_base_sss_a );	//均一調節データBASE空間スポットサイズSXY調整：SHA,SHB,SHC…a
                    sw.WriteLine("4528,{0}", setting.uniform_setting_base_sss_b );	//均一調節データBASE空間スポットサイズSXY調整：SHA,SHB,SHC…b
                    sw.WriteLine("4532,{0}", setting.uniform_setting_base_sss_c );	//均一調節データBASE空間スポットサイズSXY調整：SHA,SHB,SHC…c
                    // The finder area data has four values for each of NEAR, BASE and FAR, in that
                    // order, at contiguous tags 4684 through 4728.
                    sw.WriteLine("4684,{0}", setting.finder_area_config_near_0 );	//自動領域調整データNEAR0
                    sw.WriteLine("4688,{0}", setting.finder_area_config_near_1 );	//自動領域調整データNEAR1
                    sw.WriteLine("4692,{0}", setting.finder_area_config_near_2 );	//自動領域調整データNEAR2
                    sw.WriteLine("4696,{0}", setting.finder_area_config_near_3 );	//自動領域調整データNEAR3
                    sw.WriteLine("4700,{0}", setting.finder_area_config_base_0 );	//自動領域調整データBASE0
                    sw.WriteLine("4704,{0}", setting.finder_area_config_base_1 );	//自動領域調整データBASE1
                    sw.WriteLine("4708,{0}", setting.finder_area_config_base_2 );	//自動領域調整データBASE2
                    sw.WriteLine("4712,{0}", setting.finder_area_config_base_3 );	//自動領域調整データBASE3
                    sw.WriteLine("4716,{0}", setting.finder_area_config_far_0 );	//自動領域調整データFAR0
                    sw.WriteLine("4720,{0}", setting.finder_area_config_far_1 );	//自動領域調整データFAR1
                    sw.WriteLine("4724,{0}", setting.finder_area_config_far_2 );	//自動領域調整データFAR2
                    sw.WriteLine("4728,{0}", setting.finder_area_config_far_3 );	//自動領域調整データFAR3
                    // The distortion data is eighteen K values (K0–K17, tags 4732–4800) followed
                    // directly by ten D values (D0–D9, tags 4804–4840). Each runs contiguously in
                    // steps of 4.
                    sw.WriteLine("4732,{0}", setting.finder_hizumi_config_k_0 );	//自動補正調整データK0
                    sw.WriteLine("4736,{0}", setting.finder_hizumi_config_k_1 );	//自動補正調整データK1
                    sw.WriteLine("4740,{0}", setting.finder_hizumi_config_k_2 );	//自動補正調整データK2
                    sw.WriteLine("4744,{0}", setting.finder_hizumi_config_k_3 );	//自動補正調整データK3
                    sw.WriteLine("4748,{0}", setting.finder_hizumi_config_k_4 );	//自動補正調整データK4
                    sw.WriteLine("4752,{0}", setting.finder_hizumi_config_k_5 );	//自動補正調整データK5
                    sw.WriteLine("4756,{0}", setting.finder_hizumi_config_k_6 );	//自動補正調整データK6
                    sw.WriteLine("4760,{0}", setting.finder_hizumi_config_k_7 );	//自動補正調整データK7
                    sw.WriteLine("4764,{0}", setting.finder_hizumi_config_k_8 );	//自動補正調整データK8
                    sw.WriteLine("4768,{0}", setting.finder_hizumi_config_k_9 );	//自動補正調整データK9
                    sw.WriteLine("4772,{0}", setting.finder_hizumi_config_k_10 );	//自動補正調整データK10
                    sw.WriteLine("4776,{0}", setting.finder_hizumi_config_k_11 );	//自動補正調整データK11
                    sw.WriteLine("4780,{0}", setting.finder_hizumi_config_k_12 );	//自動補正調整データK12
                    sw.WriteLine("4784,{0}", setting.finder_hizumi_config_k_13 );	//自動補正調整データK13
                    sw.WriteLine("4788,{0}", setting.finder_hizumi_config_k_14 );	//自動補正調整データK14
                    sw.WriteLine("4792,{0}", setting.finder_hizumi_config_k_15 );	//自動補正調整データK15
                    sw.WriteLine("4796,{0}", setting.finder_hizumi_config_k_16 );	//自動補正調整データK16
                    sw.WriteLine("4800,{0}", setting.finder_hizumi_config_k_17 );	//自動補正調整データK17
                    sw.WriteLine("4804,{0}", setting.finder_hizumi_config_d_0 );	//自動補正調整データD0
                    sw.WriteLine("4808,{0}", setting.finder_hizumi_config_d_1 );	//自動補正調整データD1
                    sw.WriteLine("4812,{0}", setting.finder_hizumi_config_d_2 );	//自動補正調整データD2
                    sw.WriteLine("4816,{0}", setting.finder_hizumi_config_d_3 );	//自動補正調整データD3
                    sw.WriteLine("4820,{0}", setting.finder_hizumi_config_d_4 );	//自動補正調整データD4
                    sw.WriteLine("4824,{0}", setting.finder_hizumi_config_d_5 );	//自動補正調整データD5
                    sw.WriteLine("4828,{0}", setting.finder_hizumi_config_d_6 );	//自動補正調整データD6
                    sw.WriteLine("4832,{0}", setting.finder_hizumi_config_d_7 );	//自動補正調整データD7
                    sw.WriteLine("4836,{0}", setting.finder_hizumi_config_d_8 );	//自動補正調整データD8
                    sw.WriteLine("4840,{0}", setting.finder_hizumi_config_d_9 );	//自動補正調整データD9
                    // A single light limit value is written at 5044, ahead of the model name
                    // blocks.
                    sw.WriteLine("5044,{0}", setting.light_config_limit_0 );	//ライトLEDドライバリミット値
                    // The model name blocks for controller, head and L unit each hold a count
                    // followed by seven data slots. The blocks start 32 tags apart, at 5060, 5092
                    // and 5124.
                    sw.WriteLine("5060,{0}", setting.ctrl_modelname_dlen );	//コントローラ機種名：データ数
                    sw.WriteLine("5064,{0}", setting.ctrl_modelname_data_0 );	//コントローラ機種名：データ１
                    sw.WriteLine("5068,{0}", setting.ctrl_modelname_data_1 );	//コントローラ機種名：データ２
                    sw.WriteLine("5072,{0}", setting.ctrl_modelname_data_2 );	//コントローラ機種名：データ３
                    sw.WriteLine("5076,{0}", setting.ctrl_modelname_data_3 );	//コントローラ機種名：データ４
                    sw.WriteLine("5080,{0}", setting.ctrl_modelname_data_4 );	//コントローラ機種名：データ５
                    sw.WriteLine("5084,{0}", setting.ctrl_modelname_data_5 );	//コントローラ機種名：データ６
                    sw.WriteLine("5088,{0}", setting.ctrl_modelname_data_6 );	//コントローラ機種名：データ７
                    sw.WriteLine("5092,{0}", setting.head_modelname_dlen );	//ヘッド機種名：データ数
                    sw.WriteLine("5096,{0}", setting.head_modelname_data_0 );	//ヘッド機種名：データ１
                    sw.WriteLine("5100,{0}", setting.head_modelname_data_1 );	//ヘッド機種名：データ２
                    sw.WriteLine("5104,{0}", setting.head_modelname_data_2 );	//ヘッド機種名：データ３
                    sw.WriteLine("5108,{0}", setting.head_modelname_data_3 );	//ヘッド機種名：データ４
                    sw.WriteLine("5112,{0}", setting.head_modelname_data_4 );	//ヘッド機種名：データ５
                    sw.WriteLine("5116,{0}", setting.head_modelname_data_5 );	//ヘッド機種名：データ６
                    sw.WriteLine("5120,{0}", setting.head_modelname_data_6 );	//ヘッド機種名：データ７
                    sw.WriteLine("5124,{0}", setting.lunit_modelname_dlen );	//Ｌユニット機種名：データ数
                    sw.WriteLine("5128,{0}", setting.lunit_modelname_data_0 );	//Ｌユニット機種名：データ１
                    sw.WriteLine("5132,{0}", setting.lunit_modelname_data_1 );	//Ｌユニット機種名：データ２
                    sw.WriteLine("5136,{0}", setting.lunit_modelname_data_2 );	//Ｌユニット機種名：データ３
                    sw.WriteLine("5140,{0}", setting.lunit_modelname_data_3 );	//Ｌユニット機種名：データ４
                    sw.WriteLine("5144,{0}", setting.lunit_modelname_data_4 );	//Ｌユニット機種名：データ５
                    sw.WriteLine("5148,{0}", setting.lunit_modelname_data_5 );	//Ｌユニット機種名：データ６
                    sw.WriteLine("5152,{0}", setting.lunit_modelname_data_6 );	//Ｌユニット機種名：データ７
                    // This is the highest tag and closes the list. A setting with a larger tag
                    // belongs after it to keep the ascending order.
                    sw.WriteLine("5164,{0}", setting.timing_fix_enable );	//タイミング補正バージョンアップ機能用の設定値

                    // Close flushes the buffered text to disk and releases the file handle.
                    // Without it, the end of the output may never be written and the file stays
                    // open.
                    sw.Close();
                }
            }
            else
            {
                // Reached only when the view model holds no snapshot. No save dialog is opened and
                // nothing is written.
                System.Windows.MessageBox.Show("Failed to Output MFParam");
            }
        }
    }
}
