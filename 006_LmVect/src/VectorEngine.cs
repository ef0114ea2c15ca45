/*
 * Wraps the native VecLib.dll vector library behind one static class: it checks the library
 * version, hands it a memory pool, loads fonts and pushes marking, week, date and 3D surface
 * settings into its global state, then calls it to turn TVObject structs into TVVector arrays and
 * to measure text, barcodes and DRA data. The native library keeps that state between calls.
 * EnsureVersion and Initialize must run first, and settings made by SetParameters and
 * Set3dPamameter stay in effect for later Obj2Vec calls. Week-mode and expiry-mode setters are
 * also called by the date helpers, which overwrite what SetParameters stored. Managed buffers are
 * pinned with fixed only for the duration of each native call.
 */
namespace LmVect
{
    using LmCore.MarkingData;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// 全ベクタ計算やその周辺の処理がLmVectの責務として実装されていくべき。
    /// </summary>
    internal static class VectorEngine
    {
        #region 定数・フィールド
        /// <summary>
        /// Version number the loaded VecLib.dll must report through VecLib_GetVersion;
        /// EnsureVersion throws on any other value.
        /// </summary>
        private const int VECLIB_VER = 3504;

        /// <summary>
        /// Surface Z offset passed to VecLib_Set_Surfaces in normal mode; Set3dPamameter replaces
        /// it with 0 when isForCheck is true.
        /// </summary>
        private const int SURFACE_OFFSET_Z = 300;

        /// <summary>
        /// Static flag shared by every caller in the process. Initialize reads it to run the
        /// version check only on the first call.
        /// </summary>
        private static bool IsVersionConfirmed;
        #endregion

        #region メソッド(内部)
        /// <summary>
        /// Compares the DLL's reported version with VECLIB_VER and throws NotSupportedException on
        /// a mismatch. Initialize calls it automatically when the flag is still false.
        /// </summary>
        internal static void EnsureVersion()
        {
            // The flag is set before the comparison, so after one mismatch has thrown, a later
            // Initialize does not repeat the check.
            VectorEngine.IsVersionConfirmed = true;
            if (VectorEngine.VecLibMethods.VecLib_GetVersion() != VECLIB_VER)
            {
                throw new NotSupportedException("VecLib.dll version error.");
            }
        }

        /// <summary>
        /// 作業エリアの設定、退避エリアとオブジェクト構造体の格納領域をベクタ計算用のメモリプールから確保し、配置情報を教えます。
        /// 必ず一番最初に実行されるべき（ライブラリの仕様で強制）。
        /// </summary>
        /// <param name="pFmem">ベクタ計算に使用されるメモリプールのアドレス</param>
        /// <param name="fmemSize">ベクタ計算に使用されるメモリプールのサイズ</param>
        internal unsafe static void Initialize(IntPtr pFmem, uint fmemSize)
        {
            // Runs the version check once per process before the first native call that depends on
            // the library layout.
            if (!VectorEngine.IsVersionConfirmed)
            {
                VectorEngine.EnsureVersion();
            }
            // Passes the raw pool address and its size. Any other VectorEngine call into the
            // library assumes this has succeeded.
            var ret = VectorEngine.VecLibMethods.VecLib_Init(pFmem.ToPointer(), fmemSize);
            // The font-memory error is mapped to InvalidOperationException. Every other non-NONE
            // code falls to the NotImplementedException below.
            if (VecReturnCode.VEC_ERR_FONT_MEMORY == ret)
            {
                throw new InvalidOperationException("VecLib initialization failed.");
            }
            if (VecReturnCode.VEC_ERR_NONE != ret)
            {
                throw new NotImplementedException("An unknown error was detected. (see VecLib_Init)");
            }
        }

        /// <summary>
        /// マーキングに使用するフォントデータを登録します。
        /// 登録したフォントデータは次に VectorEngine.LoadFonts が呼び出されるまで保持され、再描画時に再利用されます。
        /// </summary>
        internal unsafe static VecReturnCode LoadFonts(IndexedFontBytes fonts)
        {
            // Throws on a null collection before any native call, so no fonts are loaded in that
            // case.
            LmCore.Utility.ThrowIf.Null(fonts, nameof(fonts));

            // ベクタ計算APIは、内部でフォントデータを整え、配置先のメモリアドレスを取るので重い。
            // （特に日本語フォントは、ローマ字フォントの2倍とかになるので20MBぐらいデータがある）
            var retCode = VecReturnCode.VEC_ERR_NONE;
            // Each index i is also the native font number. For example, fonts.GetItem(2) is
            // registered as font 2.
            int valueCount = fonts.Count;
            for (int i = 0; i < valueCount; i++)
            {
                var bytes = fonts.GetItem(i);
                // Null entries are skipped with no native call, and retCode keeps its previous
                // value, which is NONE because a failure breaks the loop.
                if (null != bytes)
                {
                    // The byte array is pinned only while VecLib_LoadFont runs; the pointer is not
                    // valid after the fixed block.
                    fixed (byte* p = bytes)
                    {
                        retCode = VectorEngine.VecLibMethods.VecLib_LoadFont(i, p);
                    }
                }
                // Stops at the first failing font, so fonts with higher indexes are not loaded,
                // and that failing code is returned.
                if (VecReturnCode.VEC_ERR_NONE != retCode)
                {
                    break;
                }
            }

            return retCode;
        }

        /// <summary>
        /// Copies every setting in param into the native library's global state, one setter per
        /// value. Call it after Initialize and before vector calculation. A second call overwrites
        /// the earlier values.
        /// </summary>
        internal unsafe static void SetParameters(VecLibParameter param)
        {
            // A null param throws before any native setter runs, so the native state stays
            // unchanged.
            LmCore.Utility.ThrowIf.Null(param, nameof(param));

            // 基礎情報
            VectorEngine.VecLibMethods.VecLib_Set_WorkArea(param.MarkingAreaSize);
            // The setter return codes in this method are not inspected; each call is made
            // regardless of the previous one's result.
            VectorEngine.VecLibMethods.VecLib_SetLineWidth(param.LineWidth);
            VectorEngine.VecLibMethods.VecLib_SetFillPitch(param.BoldFillPitch, param.BarcodeFillPitch);
            VectorEngine.VecLibMethods.VecLib_SetLaserCondition(param.LaserPower, param.ScanSpeed, param.PulseCycle);
            VectorEngine.VecLibMethods.VecLib_SetWeekMode(param.WeekStartDay, param.FirstWeek);
            VectorEngine.VecLibMethods.VecLib_SetLogoScaleEnable(param.IsEnableVecScale);
            // Forces expiry mode 1, which the VecLib_SetExpiryMode declaration documents as "after
            // the base date". CalcExpiryDate sets the same value again before computing.
            VectorEngine.VecLibMethods.VecLib_SetExpiryMode(1);

            // OPTIMA固有の機能
            VectorEngine.VecLibMethods.VecLib_SetCode128ForceParentheses(false);
            VectorEngine.VecLibMethods.VecLib_SetPulseCycleCharEnabled(param.EnablePulseCycleChar);
            VectorEngine.VecLibMethods.VecLib_SetProductModelString(param.ProductModel);
            VectorEngine.VecLibMethods.VecLib_SetProductSerialNoString(param.ProductSerial);
            VectorEngine.VecLibMethods.VecLib_SetProductLotNoString(param.ProductLot);
            // Kerning is overridden for any compatible mode other than NotUsed. With NotUsed, -1
            // is passed instead of the FormerTextKerning value.
            var isPlatformCompat = param.PlatformCompatibleMode != PlatformCompatibleMode.NotUsed;
            VectorEngine.VecLibMethods.VecLib_SetOverrideKerning((isPlatformCompat) ? (int)param.FormerTextKerning : -1);
            // Only LpMSZCompat enables the fill-type and cell-skip overrides. Every other mode,
            // including other compatible modes, sends -1.
            var isPlatformFmode = param.PlatformCompatibleMode == PlatformCompatibleMode.LpMSZCompat;
            // Worked case: in LpMSZCompat mode with FormerBarcodeDirection true, 1 is sent; with
            // false, 0; in any other mode, -1.
            VectorEngine.VecLibMethods.VecLib_SetOverrideFillType((isPlatformFmode) ? ((param.FormerBarcodeDirection) ? 1 : 0) : -1);
            VectorEngine.VecLibMethods.VecLib_SetOverrideCellSkip((isPlatformFmode) ? ((param.FormerBarcodeSkipMarking) ? 1 : 0) : -1);
            // One more than DecodeFuncCharMax is passed. For example, a maximum of 100 sends 101.
            VectorEngine.VecLibMethods.VecLib_SetTextCapacity(param.DecodeFuncCharMax + 1);
            VectorEngine.VecLibMethods.VecLib_SetSeamlessLoop(param.IsSeamlessLoop);
            VectorEngine.VecLibMethods.VecLib_SetSystemFontType(param.SystemFontType);
            VectorEngine.VecLibMethods.VecLib_SetDMX_Macro_Enable(param.IsDataMatrixMacroEnabled);
            // Each flag is true only when its option equals the named enum value; every other
            // value of that option sends false.
            VectorEngine.VecLibMethods.VecLib_SetASCIIConfig(
                (ASCIICode5C.ReverseSolidus == param.ASCIICode5COption),
                (ASCIICode60.GraveAccent == param.ASCIICode60Option),
                (ASCIICode7E.Tilde == param.ASCIICode7EOption));
            VectorEngine.VecLibMethods.VecLib_SetGS1SeparatorAllowGS(param.IsGS1SeparatorGSAllowed);
            VectorEngine.VecLibMethods.VecLib_SetEnableCompositeCCB(param.EnableCompositeCCB);
            VectorEngine.VecLibMethods.VecLib_SetTextDirectionMode(param.IsAlternateMarking);
            // The defocus range check is always enabled here and is not taken from param.
            VectorEngine.VecLibMethods.VecLib_SetEnableDefocusRangeCheck(true);

            // The spot-uniformity mode is converted to an int with Convert.ToInt32 before it
            // crosses into native code.
            VectorEngine.VecLibMethods.VecLib_SetSpotUniform(Convert.ToInt32(param.SpotUniformityMode));
            VectorEngine.VecLibMethods.VecLib_SetAdjustCharacterWidth(param.AdjustCharacterWidth);
            VectorEngine.VecLibMethods.VecLib_SetAllowLogoUnspecified(param.AllowLogoUnspecified);
            // The hatch-path option is likewise converted to an int rather than marshalled as a
            // bool.
            VectorEngine.VecLibMethods.VecLib_SetDisableHatchPathCheck(Convert.ToInt32(param.DisableHatchPathCheck));

            // 編集可能カウンタ（※型がintからuintに変更されている。ベクタ画面では意識しないが、レーザ側は意識すること）
            var counters = param.CounterValues;
            // Counters are registered with 0-based ids that match their array positions; the array
            // length alone decides how many ids are set.
            for (int index = 0; index < counters.Length; index++)
            {
                VectorEngine.VecLibMethods.VecLib_SetCounterValue(index, counters[index]);
            }
            // 編集可能日時
            var dateTimeValues = param.DateTimeValues;
            // Each DateTime is split into six int components, so its Kind and sub-second part are
            // not passed on.
            for (int index = 0; index < dateTimeValues.Length; index++)
            {
                var v = dateTimeValues[index];
                VectorEngine.VecLibMethods.VecLib_SetDateTime(index,
                    v.Year, v.Month, v.Day,
                    v.Hour, v.Minute, v.Second);
            }
            // 編集可能ロット文字列
            var lotStrings = param.LotStrings;
            // Lot, rank and serial strings use the same 0-based id scheme as the counters. The
            // whole array is sent on every call.
            for (int index = 0; index < lotStrings.Length; index++)
            {
                VectorEngine.VecLibMethods.VecLib_SetLotString(index, lotStrings[index]);
            }
            // 編集可能ランク文字列
            var ranks = param.RankStrings;
            for (int index = 0; index < ranks.Length; index++)
            {
                VectorEngine.VecLibMethods.VecLib_SetRankString(index, ranks[index]);
            }
            // 編集可能シリアルデータ
            var SerialDataStrings = param.SerialDataStrings;
            for (int index = 0; index < SerialDataStrings.Length; index++)
            {
                VectorEngine.VecLibMethods.VecLib_SetSerialDataString(index, SerialDataStrings[index]);
            }
            // ルックアップリスト（※最初の要素は空文字であることに注意。VecLibでは0は未定義のため。）
            var lookupStrings = param.LookupListStrings;
            // Ids start at 1: lookupStrings[0] goes to id 1 and lookupStrings[4] to id 5.
            for (int i1 = 0; i1 < lookupStrings.Length; i1++)
            {
                // A null entry becomes an empty string, which the VecLib_SetLookupListString
                // declaration documents as deleting that list id.
                VectorEngine.VecLibMethods.VecLib_SetLookupListString(i1 + 1, lookupStrings[i1] ?? string.Empty);
            }

            // ステップ＆リピート
            var table = param.StepAdjust;
            // The count comes from StepAdjustCounts, not from table.Length, so the two must agree
            // for the native side to read within the array.
            var count = param.StepAdjustCounts;
            // Taking &table[0] throws IndexOutOfRangeException for an empty table and
            // NullReferenceException for a null one, so at least one element is required.
            fixed (TVStepAdjust* tablePtr = &table[0])
            {
                VectorEngine.VecLibMethods.VecLib_SetStepRepeatAdjustTable(tablePtr, count);
            }
        }

        /// <summary>
        /// 3D形状（面情報）とオフセット・反転の設定をベクタ計算ライブラリに設定する。
        /// </summary>
        internal unsafe static void Set3dPamameter(IEnumerable<ThreeDimensionalShape> shapes, GeneralSetting general, VecLibParameter param, bool isForCheck)
        {
            // Stays false when general is null, which keeps theta at 0 and compat offset off in
            // normal mode.
            var isFormerOffsetSpec = false;
            if (null != general)
            {
                isFormerOffsetSpec = GeneralSetting.GetIsFormerOffsetSpecEnabledFrom(general);
            }

            // 面情報（IDは1始まり）
            var surfaces = new TVObject.TSurface[32];
            for (int i = 0; i < surfaces.Length; i++)
            {
                var surface = default(TVObject.TSurface);
                var id = i + 1;
                // FirstOrDefault picks the first shape with a matching ID, so duplicates after it
                // are ignored. A missing id, or a null shapes collection, passes null to Repack
                // for that slot.
                var shape = (null != shapes) ? shapes.FirstOrDefault(s => s.ID == id) : null;
                StructPacking.Repack(ref surface, shape);
                surfaces[i] = surface;
            }

            // A null general yields 0 for both mirror flags, through the null-conditional compare.
            var mirrorX = (general?.FlipHorizontal == true) ? 1 : 0;
            var mirrorY = (general?.FlipVertical == true) ? 1 : 0;
            var surfaceOffsetZ = SURFACE_OFFSET_Z;
            // In normal mode the rotation is applied only under the former offset spec; otherwise
            // theta is 0.
            var theta = (isFormerOffsetSpec) ? general.RotateOffset : 0;
            var offsetX = 0;
            var offsetY = 0;
            var offsetZ = 0;
            // Check mode sends the full rotation and XYZ offsets from general and drops the
            // surface Z offset to 0. general must be non-null here, because these lines
            // dereference it directly.
            if (isForCheck)
            {
                surfaceOffsetZ = 0;
                theta = general.RotateOffset;
                offsetX = general.XOffset;
                offsetY = general.YOffset;
                offsetZ = general.ZOffset;
            }
            // Mirror flags are sent in both modes. Only rotation, offsets and the surface Z offset
            // differ between normal and check mode.
            VectorEngine.VecLibMethods.VecLib_Set_Global_Offset(theta, offsetX, offsetY, offsetZ, mirrorX, mirrorY);
            VectorEngine.VecLibMethods.VecLib_Use_Compat_Offset((isFormerOffsetSpec) ? 1 : 0);
            // The default plane takes the same MarkingAreaSize that SetParameters passed to
            // VecLib_Set_WorkArea.
            VectorEngine.VecLibMethods.VecLib_Set_DefaultPlane(param.MarkingAreaSize);
            // The local surface array is pinned only for this call; the offset argument is 300
            // normally or 0 in check mode.
            fixed (TVObject.TSurface* pSurfaces = &surfaces[0])
            {
                VectorEngine.VecLibMethods.VecLib_Set_Surfaces(pSurfaces, surfaceOffsetZ);
            }
        }

        /// <summary>
        /// DRAファイルが使用されるときに設定され、同じフォルダ内にあるDRAファイルに関連した外部ファイルを開くときに使用される。
        /// </summary>
        /// <param name="filePath">DRAのファイルパス</param>
        internal static void SetLogoDirectoryPath(string filePath)
        {
            // A null or empty path leaves the previously registered directory in place.
            if (!string.IsNullOrEmpty(filePath))
            {
                // Only the directory part of the DRA path is registered, with a trailing backslash
                // appended. For example, C:\logos\a.dra registers C:\logos\.
                var dirInfo = new System.IO.FileInfo(filePath);
                VectorEngine.VecLibMethods.VecLib_SetLogoDirectoryPath(dirInfo.DirectoryName + @"\");
            }
        }

        /// <summary>
        /// 週の構成設定から、週数を取得する。
        /// </summary>
        internal static unsafe int CalcWeekNumber(DateTime dateTime, WeekSetting weekSetting)
        {
            // Only MONDAY maps to a Monday start and only FIRST_THU_WEEK to the Thursday rule;
            // every other setting falls back to Sunday and January 1.
            var weekStartDay = VectorEngine.ConvertWeekStartDay(weekSetting.RefreshTiming);
            var firstWeek = VectorEngine.ConvertFirstWeek(weekSetting.FirstWeek);
            var vecDateTime = VectorEngine.ConvertDateTime(dateTime);
            int outWeekNumber = 0;
            // Sets the global week mode before the calculation. This overwrites the WeekStartDay
            // and FirstWeek that SetParameters sent, and later marking uses the new values.
            VectorEngine.VecLibMethods.VecLib_SetWeekMode(weekStartDay, firstWeek);
            // Both arguments are stack locals, so their addresses can be passed without fixed. The
            // return code is not read, and the result stays 0 if the library writes nothing.
            VectorEngine.VecLibMethods.VecLib_CalcWeekNumber(&vecDateTime, &outWeekNumber);
            return outWeekNumber;
        }

        /// <summary>
        /// 週の構成設定から、年数を取得する。
        /// </summary>
        internal static unsafe int CalcWeekBasedYear(DateTime dateTime, WeekSetting weekSetting)
        {
            // Same conversion as CalcWeekNumber; only the native function that produces the result
            // differs.
            var weekStartDay = VectorEngine.ConvertWeekStartDay(weekSetting.RefreshTiming);
            var firstWeek = VectorEngine.ConvertFirstWeek(weekSetting.FirstWeek);
            var vecDateTime = VectorEngine.ConvertDateTime(dateTime);
            int outYear = 0;
            // Like CalcWeekNumber, this replaces the library's global week mode as a side effect.
            VectorEngine.VecLibMethods.VecLib_SetWeekMode(weekStartDay, firstWeek);
            VectorEngine.VecLibMethods.VecLib_CalcWeekBasedYear(&vecDateTime, &outYear);
            return outYear;
        }
        /// <summary>
        /// 基準日、単位（DayやMonth等）、値（1,2,3・・・の数）、を指定して、もとめた別の日付を計算をする。
        /// </summary>
        internal static unsafe DateTime CalcExpiryDate(DateTime baseDate, DateType unitType, int limit, bool isIncludeToday)
        {
            // ユーザオプ->ベクタ向けのenum変換
            int unit = 1;
            // Maps the unit to the library's 1 to 5 codes, so MONTH becomes 3. An enum value not
            // listed keeps the initial 1 and is treated as days.
            switch (unitType)
            {
                case DateType.DAY: unit = 1; break;
                case DateType.WEEK: unit = 2; break;
                case DateType.MONTH: unit = 3; break;
                case DateType.SEASON: unit = 4; break;
                case DateType.YEAR: unit = 5; break;
            }
            var vecBase = VectorEngine.ConvertDateTime(baseDate);
            VectorEngine.TDateTime vecResult = default(TDateTime);

            // Resets expiry mode to 1 before every calculation, so the result does not depend on a
            // mode set elsewhere.
            VectorEngine.VecLibMethods.VecLib_SetExpiryMode(1);
            // The include-today flag is sent as 1 or 0 through Convert.ToInt32.
            VectorEngine.VecLibMethods.VecLib_CalcExpiryDate(&vecResult, &vecBase, unit, limit, Convert.ToInt32(isIncludeToday));
            // The DateTime constructor throws ArgumentOutOfRangeException if the native result
            // holds an out-of-range field, such as year 0 from the untouched default struct.
            return new DateTime(vecResult.year, vecResult.month, vecResult.day,
                vecResult.hour, vecResult.minute, vecResult.second, DateTimeKind.Unspecified);
        }
        #endregion

        #region メソッド(内部:ヘルパー)

        /// <summary>
        /// Sequential layout of six shorts, 12 bytes in total. Its field order is the layout the
        /// native date functions read and write through TDateTime pointers, so fields must not be
        /// reordered.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct TDateTime
        {
            public short year;
            public short month;
            public short day;
            public short hour;
            public short minute;
            public short second;
        }

        /// <summary>
        /// Every DateTime component fits in a short, since the year is at most 9999, so the casts
        /// do not truncate.
        /// </summary>
        private static TDateTime ConvertDateTime(DateTime dateTime)
        {
            return new TDateTime()
            {
                year = (short)dateTime.Year,
                month = (short)dateTime.Month,
                day = (short)dateTime.Day,
                hour = (short)dateTime.Hour,
                second = (short)dateTime.Second,
                minute = (short)dateTime.Minute
            };
        }

        /// <summary>
        /// アプリケーションの週の構成設定から、ネイティブの列挙子に変換する。
        /// </summary>
        internal static WeekStartDay ConvertWeekStartDay(RefreshTimingType refreshTimingType)
        {
            // Defaults to Sunday; only RefreshTimingType.MONDAY changes the result.
            WeekStartDay retDay = WeekStartDay.Sunday;
            if (RefreshTimingType.MONDAY == refreshTimingType)
            {
                retDay = WeekStartDay.Monday;
            }
            return retDay;
        }

        /// <summary>
        /// アプリケーションの週の構成設定から、ネイティブの列挙子に変換する。
        /// </summary>
        internal static FirstWeek ConvertFirstWeek(FirstWeekType firstWeekType)
        {
            // Defaults to the January 1 rule; only FIRST_THU_WEEK selects the first-Thursday rule.
            FirstWeek retWeek = FirstWeek.January1;
            if (FirstWeekType.FIRST_THU_WEEK == firstWeekType)
            {
                retWeek = FirstWeek.FirstThursday;
            }
            return retWeek;
        }
        #endregion

        #region メソッド(内部:文字列処理系)
        /// <summary>
        /// The buffer capacity is one more than maxLength, for the terminating '\0'. The declared n
        /// counts that terminator, so maxLength 255 gives a 256-character buffer.
        /// </summary>
        internal static VecReturnCode DecodeFunctionCharacter(string str, out string str2, uint options, int maxLength)
        {
            // 現行の実装では「文字列の最大」になるようにネイティブコードとの受け渡しを行うこと。
            // プレースホルダー文字列にして、P4を超えるように「P4+4」のように連結した文字列を受け取りたいから、
            // P4で切り詰められるようなことを避けたい。
            // （その場合の正常な戻り値は VEC_ERR_DECODE_LENGTH だけど、受け取っても気づけない）
            int n = maxLength + 1;
            var sb = new StringBuilder(n);
            // sb.Capacity, not n, is sent as the limit. StringBuilder may round capacity up, and
            // the limit passed must match the real buffer.
            var ret = VectorEngine.VecLibMethods.VecLib_DecodeFunctionCharacter(sb, str, sb.Capacity, options);
            // str2 is always assigned, even on error, with whatever the native side wrote; callers
            // should check the returned code.
            str2 = sb.ToString();
            return ret;
        }

        /// <summary>
        /// Same buffer sizing as DecodeFunctionCharacter: maxLength + 1 characters, with the actual
        /// capacity passed as destMax.
        /// </summary>
        internal static VecReturnCode ConvertFunctionCharacterForward(string str, out string str2, int maxLength)
        {
            // 現行の実装では「文字列の最大」になるようにネイティブコードとの受け渡しを行うこと。
            // 逆変換では長さに制限がないので、これも関連した修正を入れる。

            int n = maxLength + 1;
            var sb = new StringBuilder(n);
            // The return code is handed back unchanged, and str2 is filled regardless of its
            // value.
            var retCode = VectorEngine.VecLibMethods.VecLib_ConvertFunctionCharacterForward(sb, sb.Capacity, str);
            str2 = sb.ToString();
            return retCode;

        }

        #endregion

        #region メソッド(内部:オブジェクト情報取得系)
        /// <summary>
        /// 直線配置のテキストの幅を取得する。
        /// </summary>
        internal unsafe static int GetStraightTextWidth(ref TVObject objStruct)
        {
            // Returns 0 when the native call writes nothing, because its return code is not
            // examined.
            int ret = 0;
            // The struct is pinned so its address can be passed; the native side reads it only
            // during this call.
            fixed (TVObject* pObjStruct = &objStruct)
            {
                VectorEngine.VecLibMethods.VecLib_GetStraightTextWidth(pObjStruct, &ret);
            }
            return ret;
        }
        /// <summary>
        /// 決められた円弧半径のスキャン/送りのテキストのそれぞれの行の総角度が返ってくる。
        /// </summary>
        /// <param name="objStruct"></param>
        internal unsafe static int[] GetArcTextRowOpenAngles(ref TVObject objStruct)
        {
            // Stays null on any error code, so callers must distinguish null, meaning failure,
            // from an empty array, meaning zero rows.
            int[] ret = null;
            fixed (TVObject* pObjStruct = &objStruct)
            {
                int* p = null;
                // なおここのint型はuintかもしれないけど仕様書のままで。
                int n = 0;
                // The library returns both the row count and a pointer to its own int array
                // through out-pointers.
                var vRet = VectorEngine.VecLibMethods.VecLib_GetArcTextRowOpenAngles(pObjStruct, &n, &p);
                if (VecReturnCode.VEC_ERR_NONE == vRet)
                {
                    ret = new int[n];
                    // Copies n ints from the native buffer into a new managed array; with n = 0
                    // the result is an empty array.
                    Marshal.Copy((IntPtr)p, ret, 0, n);
                }
            }
            return ret;

        }

        /// <summary>
        /// 行ごとのGS1ゴミ文字削除前の総文字数を取得する。
        /// （スペル数などを調べられる）
        /// </summary>
        internal unsafe static int[] GetTextCharCountOfEachRow(ref TVObject objStruct)
        {
            // Null signals a native error, exactly as in GetArcTextRowOpenAngles.
            int[] ret = null;
            fixed (TVObject* pObjStruct = &objStruct)
            {
                int* p = null;
                // なおここのint型はuintかもしれないけど仕様書のままで。
                int n = 0;
                // The pattern is the same as for arc angles: a row count plus a native int array,
                // copied only on success.
                var vRet = VectorEngine.VecLibMethods.VecLib_GetTextCharCountOfEachRow(pObjStruct, &n, &p);
                if (VecReturnCode.VEC_ERR_NONE == vRet)
                {
                    ret = new int[n];
                    Marshal.Copy((IntPtr)p, ret, 0, n);
                }
            }
            return ret;
        }

        /// <summary>
        /// バーコードのサイズを取得する。
        /// これで1Dも2Dもとれちゃう。
        /// </summary>
        /// <param name="objStruct"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="marginlessWidth"></param>
        /// <param name="marginlessHeight"></param>
        internal unsafe static void GetBarcodeSize(ref TVObject objStruct, out int width, out int height, out int marginlessWidth, out int marginlessHeight)
        {
            // All four out ints are pinned together with the struct for a single native call.
            fixed (TVObject* pObjStruct = &objStruct)
            {
                fixed (int* pwidth = &width, pheight = &height, pwidth2 = &marginlessWidth, pheight2 = &marginlessHeight)
                {
                    // The marginless pointers fill the native width and height arguments, and the
                    // full sizes fill width2 and height2. Keep this mapping if the signature
                    // changes.
                    var result = VectorEngine.VecLibMethods.VecLib_GetBarcodeSize(pObjStruct, pwidth2, pheight2, pwidth, pheight);
                    // On any error code all four outputs are reset to 0, so partial values written
                    // by the native side are not returned.
                    if (VecReturnCode.VEC_ERR_NONE != result)
                    {
                        marginlessWidth = 0;
                        marginlessHeight = 0;
                        width = 0;
                        height = 0;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// HRIを取得する
        /// </summary>
        /// <param name="objStruct"></param>
        /// <param name="isComposite2d">2Dコンポジット部分を対象とする場合true</param>
        internal unsafe static string GetHumanReadable(ref TVObject objStruct, bool isComposite2d)
        {
            fixed (TVObject* pObjStruct = &objStruct)
            {
                // The result buffer is fixed at 512 characters and no size is passed to the native
                // function.
                var sb = new StringBuilder(512);
                // The bool is sent as 1 or 0 to pick the 2D composite part or the main symbol.
                var cmp2d = (isComposite2d) ? 1 : 0;
                var result = VectorEngine.VecLibMethods.VecLib_GetHumanReadable(pObjStruct, sb, cmp2d);
                if (VecReturnCode.VEC_ERR_NONE == result)
                {
                    return sb.ToString();
                }
                // Any non-NONE code returns null, never an empty string.
                return null;
            }
        }
        /// <summary>
        /// 重ね合わせシンボログラフィの
        /// 積み重ねした行の行数を取得する。
        /// </summary>
        internal unsafe static int? GetExpandedStackedRowCount(ref TVObject objStruct)
        {
            fixed (TVObject* pObjStruct = &objStruct)
            {
                int rows = 0;
                // Returns null on failure, so a valid row count of 0 can be told apart from an
                // error.
                var retCode = VectorEngine.VecLibMethods.VecLib_GetGS1DataBarExpandedStackedRowCount(pObjStruct, &rows);
                if (VecReturnCode.VEC_ERR_NONE == retCode)
                {
                    return rows;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the native code directly, and offsetX and offsetY hold whatever the native side
        /// wrote, even on error.
        /// </summary>
        internal unsafe static VecReturnCode GetHumanReadableAutoPositionXY(ref TVObject objStruct, out int offsetX, out int offsetY)
        {
            fixed (TVObject* pObjStruct = &objStruct)
            {
                fixed (int* x = &offsetX, y = &offsetY)
                {
                    var result = VectorEngine.VecLibMethods.VecLib_CalcTextOffsetXY(pObjStruct, x, y);
                    return (result);
                }
            }
        }
        /// <summary>
        /// Same as GetHumanReadableAutoPositionXY but asks the library for the 2D composite text
        /// offset.
        /// </summary>
        internal unsafe static VecReturnCode GetHumanReadableAutoPositionXY2d(ref TVObject objStruct, out int offsetX, out int offsetY)
        {
            fixed (TVObject* pObjStruct = &objStruct)
            {
                fixed (int* x = &offsetX, y = &offsetY)
                {
                    var result = VectorEngine.VecLibMethods.VecLib_CalcTextOffsetXY2D(pObjStruct, x, y);
                    return (result);
                }
            }
        }
        /// <summary>
        /// バーコード自動段組の設定から、決定された段組数を取得する。
        /// </summary>
        /// <param name="objStruct"></param>
        /// <returns>段組数（失敗の場合はnull）</returns>
        internal unsafe static int? GetBarcodeAutoRowResult(ref TVObject objStruct)
        {
            // Returns null on failure and the decided row count otherwise, like
            // GetExpandedStackedRowCount.
            fixed (TVObject* pObjStruct = &objStruct)
            {
                int rows = 0;
                var retCode = VectorEngine.VecLibMethods.VecLib_GetBarcodeAutoRowResult(pObjStruct, &rows);
                if (VecReturnCode.VEC_ERR_NONE == retCode)
                {
                    return rows;
                }
                return null;
            }
        }
        #endregion

        #region メソッド(内部:フォント)
        /// <summary>
        /// IndexedFontの配列番号のフォント素材に登録されている文字のUnicode指定リストが得られます。
        /// </summary>
        /// <param name="fontno">IndexedFontの配列番号</param>
        /// <returns>指定のフォント配列に格納されている文字のUnicode指定リストが得られます</returns>
        internal unsafe static IList<uint> GetFontCharList(int fontno, out VecReturnCode retCode)
        {
            // Starts at -1 so that a count the library never writes is rejected by the check
            // below.
            int count_temp = -1;

            // The first call only sizes the array; retCode reports whichever native call ran last.
            retCode = VectorEngine.VecLibMethods.VecLib_GetFontCharCount(fontno, &count_temp);
            // A null result with retCode NONE means the font exists but has no characters.
            if (VecReturnCode.VEC_ERR_NONE != retCode) return null;
            else if (0 >= count_temp) return null; //こちらは count_temp == 0 と常とは限らないため >= にすべき。

            // By this point count_temp is at least 1, so uniData[0] exists for the fixed
            // statement.
            uint[] uniData = new uint[count_temp];

            fixed (uint* puni = &uniData[0])
            {
                // count_temp is passed by address again. Any value written back is not used to
                // trim uniData, so the list always has the length from the first call.
                retCode = VectorEngine.VecLibMethods.VecLib_GetFontCharList(fontno, puni, &count_temp);
                if (VecReturnCode.VEC_ERR_NONE != retCode) return null;//VecLib_GetFontCharList フォント情報のunicodeを取得
            }

            return uniData;
        }
        #endregion

        #region メソッド(内部:関数アイテム)
        /// <summary>
        /// Passes the string to the library and returns its two flag words unchanged, without
        /// checking the return code.
        /// </summary>
        internal static void GetReferenceFunctions(string data, out uint cntFlags, out uint lotFlags)
        {
            VectorEngine.VecLibMethods.VecLib_GetReferenceFunctions(data, out cntFlags, out lotFlags);
        }
        #endregion

        #region メソッド(内部:ベクタ計算)
        /// <summary>
        /// Converts one object into 2D vectors stored in vmem.Mem and returns how many were written
        /// through vnum.
        /// </summary>
        internal unsafe static VecReturnCode Obj2Vec2D(VectorMemory vmem, in TVObject objStructArg, out uint vnum)
        {
            LmCore.Utility.ThrowIf.Null(vmem, nameof(vmem));
            // Taken by reference (Mono passes no value argument this large) and copied here.
            TVObject objStruct = objStructArg;
            // vmem.Mem must hold at least one element, because &vmemBuff[0] throws on an empty
            // array.
            var vmemBuff = vmem.Mem;
            var vmemSize = vmem.Size;
            fixed (TVVector* pVecMem = &vmemBuff[0])
            {
                uint tmpVnum = 0;
                // The local copy lives on the stack, so &objStruct needs no fixed block. The size
                // passed is vmem.Size, not the array length, so the two must stay consistent.
                VecReturnCode result = VectorEngine.VecLibMethods.VecLib_Obj2Vec(
                    &objStruct, 1, // 構造体一個
                    pVecMem, &tmpVnum, vmemSize);
                // vnum is set on failure too, with whatever count the native side left.
                vnum = tmpVnum;
                return result;
            }
        }

        /// <summary>
        /// Obj2Vec3D系のために、座標情報を以てパラメータセットのみ行う。
        /// </summary>
        internal unsafe static void PrepareObj2Vec3D(VectorMemory vmem, int xyMin, int xyMax, int zMin, int zMax)
        {
            // Must run before Obj2Vec3D, according to the native declaration's comment. It
            // registers the vector buffer and the coordinate box.
            LmCore.Utility.ThrowIf.Null(vmem, nameof(vmem));
            var vmemBuff = vmem.Mem;
            var vmemSize = vmem.Size;
            fixed (TVVector* pVecMem = &vmemBuff[0])
            {
                // xyMin and xyMax are used for both X and Y, so the box is square. For example,
                // -1000 and 1000 give the same X and Y range.
                VectorEngine.VecLibMethods.VecLib_Prepare_Obj2Vec_3D(
                    pVecMem, vmemSize,
                    xyMin, xyMax, xyMin, xyMax, zMin, zMax);
            }
        }
        /// <summary>
        /// The object count is fixed at 2, so objStructs must contain at least two elements. The
        /// native side reads the first two only.
        /// </summary>
        internal unsafe static VecReturnCode Obj2Vec3D(VectorMemory vmem, TVObject[] objStructs, out uint vnum, bool isOutline)
        {
            LmCore.Utility.ThrowIf.Null(vmem, nameof(vmem));
            var vmemBuff = vmem.Mem;
            var vmemSize = vmem.Size;
            // Both arrays are pinned for the whole call; an empty objStructs throws at
            // &objStructs[0].
            fixed (TVVector* pVecMem = &vmemBuff[0])
            fixed (TVObject* pVecObjs = &objStructs[0])
            {
                var result = VecReturnCode.VEC_ERR_NONE;
                uint tmpVnum = 0;
                // isOutline picks the frame-border variant; both functions take identical
                // arguments.
                result = (isOutline)
                    ? VectorEngine.VecLibMethods.VecLib_Obj2Vec_3D_FrameBorder(
                        pVecObjs, 2, pVecMem, &tmpVnum, vmemSize)
                    : VectorEngine.VecLibMethods.VecLib_Obj2Vec_3D(
                        pVecObjs, 2, pVecMem, &tmpVnum, vmemSize);
                vnum = tmpVnum;
                return result;            
            }
        }
        #endregion

        #region メソッド（内部:3D)
        /// <summary>
        /// Only the return code is produced. An empty array throws at &amp;draDataBytes[0] before
        /// any native call.
        /// </summary>
        internal unsafe static VecReturnCode GetDra2Size(byte[] draDataBytes)
        {
            fixed (byte* pDraData = &draDataBytes[0])
            {
                var dra_size = draDataBytes.Length;
                return VectorEngine.VecLibMethods.VecLib_Get_DRA2Size(pDraData, dra_size);
            }
        }

        /// <summary>
        /// Like GetDra2Size, but also returns the width and height through out parameters
        /// marshalled directly by P/Invoke.
        /// </summary>
        internal unsafe static VecReturnCode GetDra2SizeEx(byte[] draDataBytes, out int width, out int height)
        {
            fixed (byte* pDraData = &draDataBytes[0])
            {
                var dra_size = draDataBytes.Length;
                return VectorEngine.VecLibMethods.VecLib_Get_DRA2SizeEx(pDraData, dra_size, out width, out height);
            }
        }
        /// <summary>
        /// nameBuffer and statBuffer are pinned with array syntax, so a null or empty buffer
        /// becomes a null pointer. The DRA data itself must be non-empty.
        /// </summary>
        internal unsafe static VecReturnCode GetDraLayerInfo(byte[] draDataBytes, byte[] nameBuffer, uint[] statBuffer)
        {
            fixed (byte* pDraData = &draDataBytes[0])
            fixed (byte* pNameBuffer = nameBuffer)
            fixed (uint* pStatBuffer = statBuffer)
            {
                var dra_size = draDataBytes.Length;
                return VectorEngine.VecLibMethods.VecLib_Get_DRA_LayerInfo_from_Binary(pDraData, dra_size, pNameBuffer, pStatBuffer);
            }
        }
        /// <summary>
        /// Reads layer information from a file instead of from bytes. The library finds the file
        /// from the registered directory and the bare file name.
        /// </summary>
        internal unsafe static VecReturnCode GetDraLayerInfo(string path, byte[] nameBuffer, uint[] statBuffer)
        {
            fixed (byte* pNameBuffer = nameBuffer)
            fixed (uint* pStatBuffer = statBuffer)
            {
                // Layer情報の取得時にも向き先パス指定が必要なため。
                VectorEngine.SetLogoDirectoryPath(path);

                // draInfoFileName == ファイル名
                var draInfoFileName = LmCore.Utility.PathHelper.GetFileName(path);

                // Only the file name is passed; the directory comes from the SetLogoDirectoryPath
                // call just above.
                return VectorEngine.VecLibMethods.VecLib_Get_DRA_LayerInfo(draInfoFileName, pNameBuffer, pStatBuffer);
            }
        }
        /// <summary>
        /// Converts a DXF file into DRA bytes written into buffer, returning the size written and a
        /// warning word.
        /// </summary>
        internal unsafe static VecReturnCode GenerateDraData(string path, byte[] buffer, out int draSize, out uint warnings)
        {
            // The output buffer stays pinned across both native calls. VecLib_SetDRA_Output only
            // registers its address, and the conversion writes through it later.
            fixed (byte* pDra = &buffer[0])
            {
                // If registering the output buffer fails, both out values are set to 0 and the
                // conversion is not attempted.
                var retCode = VectorEngine.VecLibMethods.VecLib_SetDRA_Output(pDra, buffer.Length);
                if (VecReturnCode.VEC_ERR_NONE != retCode)
                {
                    draSize = 0;
                    warnings = 0;
                    return retCode;
                }

                // VecLib_Exec_DXF2DRA() 呼び出しでネイティブコード側が dxf を開くために、
                // path 情報をセットすること。

                VectorEngine.SetLogoDirectoryPath(path);

                var pathFilename = LmCore.Utility.PathHelper.GetFileName(path);
                // Runs while buffer is still pinned. Moving this call outside the fixed block
                // would leave the registered address unprotected.
                retCode = VectorEngine.VecLibMethods.VecLib_Exec_DXF2DRA(pathFilename, out draSize, out warnings);
                return retCode;
            }
        }
        #endregion

        #region メソッド(内部:ヘルパーメソッド)
        /// <summary>
        /// 関数を参照した実体のあるアイテムにセットするフラグを内部的に取得する。
        /// フラグから値への解決はベクター側が持つ実装を利用すること。
        /// </summary>
        /// <param name="text"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static bool TryGetReferencedFuncSettingFlags(string text, out LmCore.Utility.ReferencedFuncSettingFlags flags)
        {
            // A new interpreter is created on every call, so no state carries over between texts.
            var interpreter = new LmVect.Utility.FuncCharInterpreter();
            interpreter.Interpret(text, out flags);
            // Always returns true; the parsed flags come only from Interpret.
            return true;
        }
        #endregion

        /// <summary>
        /// メモリデータ領域の定義をのぞく、アプリケーションから利用する際には必要がないC++側関数呼び出しメソッドのみを集めています
        /// </summary>
        private static class VecLibMethods
        { 
            /// <summary>
            /// ベクタ計算ライブラリVecLib_xxx用
            /// 公開関数に変更があった際、バージョン管理のため変更前後で値が異なる定数値を返します
            /// </summary>
            /// <returns>VECLIB_VER</returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern UInt32 VecLib_GetVersion();

            /// <summary>
            /// Receives the pool address as a raw pointer together with its byte size; Initialize
            /// is the only caller here.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_Init(void *d, uint size);
            /// <summary>
            /// fontno is the index from IndexedFontBytes, and fontdata points to that font's pinned
            /// bytes.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_LoadFont(int fontno, byte* fontdata);

            /// <summary>
            /// Reads ocnt objects from o, writes vectors into v up to vmax, and reports the number
            /// written through vcnt.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_Obj2Vec(
                TVObject* o, uint ocnt, TVVector* v, uint* vcnt, uint vmax);
            /// <summary>
            /// Parameter order differs from the managed wrapper: GetBarcodeSize passes the
            /// marginless values into width and height.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_GetBarcodeSize(TVObject* o, int* width, int* height, int* width2, int* height2);
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_Get1DCodeSymbolSize(TVObject* o, float* size);
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_Get2DCodeSymbolSize(TVObject* o, int* row, int* col);

            /// <summary>
            /// dest is a caller-allocated UTF-16 buffer; GetHumanReadable sizes it at 512
            /// characters.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_GetHumanReadable(TVObject* o,
                [MarshalAs(UnmanagedType.LPWStr)] StringBuilder dest, int cmp2d);

            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_GetStraightTextWidth(TVObject* o, int* width);

            /// <summary>
            /// アーク状のテキストの場合に呼び出すことで、
            /// 行ごとの総角度を int 配列で返却してくれる。
            /// </summary>
            /// <param name="o"></param>
            /// <param name="rows"></param>
            /// <param name="angles"></param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_GetArcTextRowOpenAngles(TVObject* o, int* rows, int** angles);

            /// <summary>
            /// Hands back the row count and a native array pointer, read in the same way as
            /// VecLib_GetArcTextRowOpenAngles.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_GetTextCharCountOfEachRow(
                TVObject* o, int* rows, int** counts);

            /// <summary>
            /// 登録されている文字数を返却
            /// </summary>
            /// <param name="fontno">ベクタフォント情報が格納されている配列番号</param>
            /// <param name="ccnt">格納されている要素数を返却</param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_GetFontCharCount(int fontno, int* ccnt);

            /// <summary>
            /// ベクタフォント情報からUnicodeを取得する
            /// </summary>
            /// <param name="fontno">ベクタフォント情報が格納されている配列番号</param>
            /// <param name="chars">Unicodeが格納されているuint型のポインタ</param>
            /// <param name="ccnt">chars（Unicode）の文字数</param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_GetFontCharList(int fontno, uint* chars, int* ccnt);

            #region 基礎パラメータ等
            /// <summary>
            /// The line width, fill pitches and laser condition are sent from SetParameters as
            /// plain ints.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal extern static VecReturnCode VecLib_SetLineWidth(int lineWidth);

            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal extern static VecReturnCode VecLib_SetFillPitch(int boldPitch, int barcodePitch);

            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal extern static VecReturnCode VecLib_SetLaserCondition(int laserPower, int scanSpeed, int pulseCycle);
            
            #endregion

            #region マーキング文字データ編集時の操作

            /// <summary>
            /// The value is a uint, so counter values above int.MaxValue are sent without a sign
            /// change.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetCounterValue(int id, uint value);

            /// <summary>
            /// Takes the date fields as ints, unlike the TDateTime-based functions below.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetDateTime(int id, int year, int month, int day, int hour, int minute, int second);

            /// <param name="id"></param>
            /// <param name="str">受け渡し文字列。非ROMは31文字、ROMは制限枠文字列長</param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetLotString(int id, [MarshalAs(UnmanagedType.LPWStr)]string str);
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetRankString(int id, [MarshalAs(UnmanagedType.LPWStr)]string str);
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetSerialDataString(int id, [MarshalAs(UnmanagedType.LPWStr)]string str);

            /// <summary>
            /// The setting is global: SetParameters, CalcWeekNumber and CalcWeekBasedYear all write
            /// it.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetWeekMode(WeekStartDay first_day_mode, FirstWeek first_week_mode);

            /// <summary>
            /// Takes pointers to stack TDateTime values; include_today is sent as 0 or 1.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_CalcExpiryDate(TDateTime* result, TDateTime* basedate, int unit, int offset, int include_today);

            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_CalcWeekNumber(TDateTime* date, int* weekNumber);

            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_CalcWeekBasedYear(TDateTime* date, int* weekBasedYear);

            /// <param name="dest">結果文字列を格納する為の領域</param>
            /// <param name="n">領域dest内で使用する事が許される文字数（終端文字'\0'を含む）</param>
            /// <param name="src">関数文字から構成される入力元の文字列</param>
            /// <param name="options">解釈オプション 0x01:ロット解釈 0x02:ラン解釈。</param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_DecodeFunctionCharacter(
                [MarshalAs(UnmanagedType.LPWStr)]StringBuilder dest,
                [MarshalAs(UnmanagedType.LPWStr)]string src,
                int n,
                uint options);

            /// <summary>
            /// The string must end with a separator, because SetLogoDirectoryPath appends a
            /// backslash before calling this.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetLogoDirectoryPath(
                [MarshalAs(UnmanagedType.LPWStr)]string str);

            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetMaxScanSpeed(int value);

            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_GetBarcodeAutoRowResult(TVObject* o, int* rows);

            /// <summary>
            /// The bool is marshalled as a 4-byte Win32 BOOL, like the other setters marked
            /// UnmanagedType.Bool.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetLogoScaleEnable(
                [MarshalAs(UnmanagedType.Bool)] bool enable);

            #endregion

            /// <summary>
            /// VecLibライブラリが文字列内に配置している関数文字を
            /// ファンクションコードに変換します。
            /// 単行文字列向けの機能ではありません。
            /// </summary>
            /// <param name="dest">出力文字列</param>
            /// <param name="destMax">呼び出し側のバッファサイズ</param>
            /// <param name="src">入力文字列</param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_ConvertFunctionCharacterForward(
                [MarshalAs(UnmanagedType.LPWStr)]StringBuilder dest, int destMax,
                [MarshalAs(UnmanagedType.LPWStr)]string src);

            /// <summary>
            /// 有効日計算モードの設定を行います。（既定値：0）
            /// </summary>
            /// <param name="mode">
            /// 計算モードを以下から選択します。
            /// 0:基準日以前/1:基準日以後
            /// </param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetExpiryMode(
                int mode);

            /// <summary>
            /// Always called with false by SetParameters.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetCode128ForceParentheses(
                [MarshalAs(UnmanagedType.Bool)] bool force);

            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetPulseCycleCharEnabled(
                [MarshalAs(UnmanagedType.Bool)]bool enabled);

            /// <summary>
            /// ルックアップリストをすべて削除します。
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_ClearLookupList();

            /// <summary>
            /// ルックアップリストを登録します。
            /// </summary>
            /// <param name="id">
            /// リスト番号。１以上前提です。文字列長を０とすると指定したリストを削除します。
            /// </param>
            /// <param name="str">登録する文字列リスト。</param>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetLookupListString(int id, [MarshalAs(UnmanagedType.LPWStr)] string str);

            /// <summary>
            /// Called by SetParameters with -1 when the platform-compatible mode is NotUsed, and
            /// with the kerning value otherwise.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetOverrideKerning(int value);

            /// <summary>
            /// Receives -1, 0 or 1, according to the LpMSZCompat rule in SetParameters.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetOverrideFillType(int value);

            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetOverrideCellSkip(int value);

            /// <summary>
            /// Receives DecodeFuncCharMax + 1 from SetParameters.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetTextCapacity(int value);

            /// <summary>
            /// Declared with an int parameter, so the IsSeamlessLoop value is passed as an int.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetSeamlessLoop(int value);

            /// <summary>
            /// Writes the X and Y offsets straight into the managed out variables that the wrapper
            /// pinned.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_CalcTextOffsetXY(TVObject* o, int* offset_x, int* offset_y);
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_CalcTextOffsetXY2D(TVObject* o, int* offset_x_2d, int* offset_y_2d);


            /// <summary>
            /// VectorEngineでのシステムフォントの扱いを変える。
            /// １：単行の場合にベクタで複写する。
            /// その他の値：システムフォント（基本フォント）文字列は変換せずにLaserへ送信する。
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetSystemFontType(int value);

            /// <summary>
            /// Receives IsDataMatrixMacroEnabled from SetParameters.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetDMX_Macro_Enable(
                [MarshalAs(UnmanagedType.Bool)]bool enabled);

            /// <summary>
            /// Flags are returned through out parameters marshalled by P/Invoke, so no pinning is
            /// needed.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_GetReferenceFunctions(
                [MarshalAs(UnmanagedType.LPWStr)]string src, out uint cntFlags, out uint logFlags);

            /// <summary>
            /// ASCIIコードの、0x5C・0x60・0x7Eの対応を変える。
            /// </summary>
            /// <param name="ascii5c"></param>
            /// <param name="ascii60"></param>
            /// <param name="ascii7e"></param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetASCIIConfig(
                [MarshalAs(UnmanagedType.Bool)]bool ascii5c,
                [MarshalAs(UnmanagedType.Bool)]bool ascii60,
                [MarshalAs(UnmanagedType.Bool)]bool ascii7e
                );

            /// <summary>
            /// DRAデータの書き出し先を登録します。
            /// 3D　DRAファイルを生成する時に必ず使います。
            /// </summary>
            /// <param name="out_data"></param>
            /// <param name="max_size"></param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static unsafe extern VecReturnCode VecLib_SetDRA_Output(
                byte* out_data, int max_size);

            /// <summary>
            /// #include "VecLib.h" の定義 "#define VEC_LIB_API" を使って公開されている
            /// インターフェイス
            /// DXF２DRAデータをパケット渡しで作成します。
            /// </summary>
            /// <param name="dxf_path">変換対象のDXFファイルのパスを指定</param>
            /// <param name="dra_size"></param>
            /// <param name="status"></param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_Exec_DXF2DRA([MarshalAs(UnmanagedType.LPWStr)] string dxf_path, out int dra_size, out uint status);


            /// <summary>
            /// Called first in SetParameters with MarkingAreaSize.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_Set_WorkArea(int workarea);

            /// <summary>
            /// Both output buffers may be null pointers when the managed arrays are null or empty.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_Get_DRA_LayerInfo_from_Binary(
                byte* dra_data, int dra_size, byte* layer_list, uint* layer_status);

            /// <summary>
            /// 前提：VecLib_SetLogoDirectoryPath()
            /// </summary>
            /// <param name="dra_file"></param>
            /// <param name="layer_list"></param>
            /// <param name="layer_status"></param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_Get_DRA_LayerInfo(
                [MarshalAs(UnmanagedType.LPWStr)] string dra_file, byte* layer_list, uint* layer_status);

            /// <summary>
            /// Takes a pointer to the DRA bytes and their length; GetDra2Size uses only the return
            /// code.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_Get_DRA2Size(byte* dra_data, int dra_size);
            /// <summary>
            /// Width and height come back as out ints and need no pinning.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_Get_DRA2SizeEx(byte* dra_data, int dra_size, out int width, out int height);

            /// <summary>
            /// Receives IsGS1SeparatorGSAllowed from SetParameters.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetGS1SeparatorAllowGS(
                [MarshalAs(UnmanagedType.Bool)] bool allowGS);

            /// <summary>
            /// count is the number of valid TVStepAdjust entries in the table at param.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_SetStepRepeatAdjustTable(TVStepAdjust* param, int count);

            /// <summary>
            /// Receives rotation, XYZ offsets and 0/1 mirror flags chosen by Set3dPamameter.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_Set_Global_Offset(int theta, int offset_x, int offset_y, int offset_z, int mirror_x, int mirror_y);

            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_Set_System_Offset(int theta, int offset_x, int offset_y, int offset_z, int scale_x, int scale_y, int power);

            /// <summary>
            /// Receives 1 when the former offset spec is enabled and 0 otherwise.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_Use_Compat_Offset(int value);

            /// <summary>
            /// Receives the same work-area value as VecLib_Set_WorkArea.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_Set_DefaultPlane(int workarea);

            /// <summary>
            /// Set3dPamameter always supplies a 32-element surface array and an offset of 300 or 0.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_Set_Surfaces(TVObject.TSurface* sf, int offset);

            /// <summary>
            /// Obj2Vec3Dを使うなら最初に呼び出す。
            /// </summary>
            /// <param name="v3d">ベクタ格納領域の先頭を指すポインタ</param>
            /// <param name="v3d_max">エリアの最大数</param>
            /// <param name="x_min">x軸の一番小さい値</param>
            /// <param name="x_max">x軸の一番大きい値</param>
            /// <param name="y_min">y軸の一番小さい値</param>
            /// <param name="y_max">y軸の一番大きい値</param>
            /// <param name="z_min">z軸の一番小さい値</param>
            /// <param name="z_max">z軸の一番大きい値</param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_Prepare_Obj2Vec_3D(TVVector* v3d,
                uint v3d_max, int x_min, int x_max, int y_min, int y_max, int z_min, int z_max);

            /// <summary>
            /// オブジェクトを3Dのベクタデータに変換する
            /// </summary>
            /// <param name="o">変換の為に必要な情報を格納したオブジェクトのアドレス</param>
            /// <param name="ocnt">渡されたオブジェクトの数</param>
            /// <param name="v">結果を格納するVectorEngineのメモリ領域</param>
            /// <param name="vcnt">変換結果のベクタ数</param>
            /// <param name="vmax">変換行うVectorEngineのメモリ領域の大きさ</param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_Obj2Vec_3D(TVObject* o, uint ocnt, TVVector* v, uint* vcnt, uint vmax);
            
            /// <summary>
            /// Same arguments as VecLib_Obj2Vec_3D, chosen when Obj2Vec3D is called with isOutline
            /// true.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_Obj2Vec_3D_FrameBorder(TVObject* o, uint ocnt, TVVector* v, uint* vcnt, uint vmax);

            /// 新しい製品コード変換パラメータに対応
            /// <summary>
            /// 製品モデル情報を入力する（64byte未満 35文字以内）
            /// </summary>
            /// <param name="str">35文字以内</param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetProductModelString(
                [MarshalAs(UnmanagedType.LPWStr)] string str);

            /// <summary>
            /// 製品シリアル番号情報を入力する
            /// </summary>
            /// <param name="str"></param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetProductSerialNoString(
                [MarshalAs(UnmanagedType.LPWStr)] string str);

            /// <summary>
            /// 製品ロット番号情報を入力する
            /// </summary>
            /// <param name="str"></param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetProductLotNoString(
                [MarshalAs(UnmanagedType.LPWStr)] string str);


            /// <summary>
            /// 重ね合わせシンボログラフィの
            /// 積み重ねした行の行数を取得する。
            /// </summary>
            /// <param name="o"></param>
            /// <param name="rows"></param>
            /// <returns></returns>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal unsafe static extern VecReturnCode VecLib_GetGS1DataBarExpandedStackedRowCount(TVObject* o, int* rows);

            /// <summary>
            /// Receives EnableCompositeCCB from SetParameters.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetEnableCompositeCCB(
                [MarshalAs(UnmanagedType.Bool)] bool value);

            /// <summary>
            /// Receives IsAlternateMarking from SetParameters.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetTextDirectionMode(
                [MarshalAs(UnmanagedType.Bool)] bool mode);

            /// <summary>
            /// Receives the spot-uniformity mode already converted to an int.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetSpotUniform(
                int value);

            /// <summary>
            /// Always called with true by SetParameters.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetEnableDefocusRangeCheck(
                [MarshalAs(UnmanagedType.Bool)] bool value);

            /// <summary>
            /// Receives AdjustCharacterWidth from SetParameters.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetAdjustCharacterWidth(
                [MarshalAs(UnmanagedType.Bool)] bool mode);

            /// <summary>
            /// Receives AllowLogoUnspecified from SetParameters.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetAllowLogoUnspecified(
                [MarshalAs(UnmanagedType.Bool)] bool value);

            /// <summary>
            /// Takes an int, so SetParameters converts the option with Convert.ToInt32 before the
            /// call.
            /// </summary>
            [DllImport(@"VecLib.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern VecReturnCode VecLib_SetDisableHatchPathCheck(
                int value);
        }
    }
}
