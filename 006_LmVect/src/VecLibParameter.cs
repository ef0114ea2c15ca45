/*
 * Holds the inputs that are passed to the drawing library, and VecLibParameterFactory.Create fills
 * it for one marking object. The constructor sets a default line width and fill pitches,
 * fixed-size tables for dates, counters, lot, rank, serial data and lookup list strings, a
 * step-adjust buffer, week rules and empty product strings. The factory then overwrites whatever
 * its sources provide. The arrays have private setters, so callers fill their slots in place
 * instead of replacing them.
 */
using System;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmVect
{
    /// <summary>描画ライブラリに渡すためのパラメータ</summary>
    /// <remarks>
    /// このクラスでは、パラメータのスコープ（前提条件なのか、ループ内のみで有効なのか、ほか…）や
    /// 解説を伴う適切な命名についてはこだわらない。
    /// 目的は、ExecMarkCore.execMarkProc の複雑に入り組んだ記述を素直にすることなので、
    /// 使い勝手のよさを優先する。
    /// </remarks>
    public class VecLibParameter
    {
        /// <summary>
        /// Internal, so instances are built only inside this assembly, normally by the factory.
        /// </summary>
        internal VecLibParameter()
        {
            // These defaults stay only when the marking object has no owning group and no machine
            // parameters are available.
            LineWidth = 110;
            BoldFillPitch = 55;
            BarcodeFillPitch = 55;

            // Slot 0 receives the marking date, and the expiry-date IDs index the slots directly.
            // This gives the date table one slot more than the 32-slot counter table.
            DateTimeValues = new DateTime[33];
            CounterValues = new uint[32];
            LotStrings = new string[32];
            RankStrings = new string[4];
            SerialDataStrings = new string[16];
            // The lower half holds marking-file lookup items and the upper half holds root-file
            // items. The factory clears any slot in each half that its file does not supply.
            LookupListStrings = new string[Constants.Default.NumOfLookupListItems * 2];

            // A fixed buffer of 1000 entries. Only the first StepAdjustCounts entries are filled
            // for the current marking file.
            StepAdjust = new TVStepAdjust[1000];
            StepAdjustCounts = 0;

            FirstWeek = FirstWeek.January1;
            WeekStartDay = WeekStartDay.Sunday;

            ProductModel = String.Empty;
            ProductSerial = String.Empty;
            ProductLot = String.Empty;
        }

        internal int MarkingAreaSize { get; set; }
        internal int ZMin { get; set; }
        internal int ZMax { get; set; }
        internal bool IsEnableVecScale { get; set; }
        internal bool EnablePulseCycleChar { get; set; }
        internal bool IsDataMatrixMacroEnabled { get; set; }

        internal int LineWidth { get; set; }
        internal int BoldFillPitch { get; set; }
        internal int BarcodeFillPitch { get; set; }
        /// <summary>
        /// Stored as an int holding 1 or 0, as the factory converts the marking file's boolean.
        /// </summary>
        internal int IsSeamlessLoop { get; set; }
        internal int LaserPower { get; set; }
        internal int ScanSpeed { get; set; }
        internal int PulseCycle { get; set; }
        internal int DecodeFuncCharMax { get; set; }

        /// <summary>
        /// The private setter fixes the array instance, and the factory writes its elements by ID.
        /// </summary>
        internal DateTime[] DateTimeValues { get; private set; }
        internal uint[] CounterValues { get; private set; }
        internal string[] LotStrings { get; private set; }
        internal string[] RankStrings { get; private set; }
        internal string[] SerialDataStrings { get; private set; }
        internal string[] LookupListStrings { get; private set; }
        internal TVStepAdjust[] StepAdjust { get; set; }
        internal int StepAdjustCounts { get; set; }

        internal TextKerning FormerTextKerning { get; set; }
        public bool FormerBarcodeDirection { get; set; }
        public bool FormerBarcodeSkipMarking { get; set; }

        internal int SystemFontType { get; set; }

        internal FirstWeek FirstWeek { get; set; }
        internal WeekStartDay WeekStartDay { get; set; }

        internal PlatformCompatibleMode PlatformCompatibleMode { get; set; }
        internal ASCIICode5C ASCIICode5COption { get; set; }
        internal ASCIICode60 ASCIICode60Option { get; set; }
        internal ASCIICode7E ASCIICode7EOption { get; set; }
        internal bool AdjustCharacterWidth { get; set; }
        internal bool AllowLogoUnspecified { get; set; }
        internal bool IsGS1SeparatorGSAllowed { get; set; }
        internal string ProductModel { get; set; }
        internal string ProductSerial { get; set; }
        internal string ProductLot { get; set; }
        public bool EnableCompositeCCB { get; set; }
        public bool IsAlternateMarking { get; set; }
        public SpotUniformityMode SpotUniformityMode { get; set; }
        public bool DisableHatchPathCheck { set; get; }
    }
}
