/*
 * Holds a snapshot of the unit's I/O terminal status as five raw 32-bit words and reads single
 * terminal signals out of them by bit position. The words are loaded as one block through Set, and
 * Get maps each TerminalKey to a word and a bit or bit field. SetSimulatedValue and
 * SetOutputSimulateInfo overwrite only the two output-role words at list positions 3 and 2.
 * GetOutputSimulateInfo reads that same pair back, so simulated outputs round-trip through these
 * calls. Clone and Equals treat the list as a value: each clone gets its own copy, and equality
 * compares word by word.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.MarkerUnitInfo
{
    [Serializable]
    public class TerminalOutput : ICloneable
    {
        /// <summary>
        /// A new instance starts with five zero words, so every key reads 0 until Set is called.
        /// </summary>
        internal TerminalOutput()
        {
            this.Source = new List<int>(SOURCE_LENGTH) { 0, 0, 0, 0, 0 };
        }


        public object Clone()
        {
            var newone = this.MemberwiseClone();

            // MemberwiseClone alone would share the list, so the clone gets its own copy. Without
            // it, a SetSimulatedValue call on either instance would show in both.
            if (newone is TerminalOutput cloned) {
                // 自分でディープコピーする
                cloned.Source = new List<int>(this.Source);
            }

            return newone;
        }


        /// <summary>
        /// Kept private so callers reach the words only through Set, Get, GetRawValue and the
        /// simulation methods.
        /// </summary>
        private List<int> Source
        {
            get { return source; }
            set { source = value; }
        }


        /// <summary>
        /// The input must hold exactly SOURCE_LENGTH values in list-position order, not
        /// status-number order: position 0 is 2.2.1, 1 is 2.2.0, 2 is 2.2.3, 3 is 2.2.2 and 4 is
        /// 2.2.7.
        /// </summary>
        internal void Set(IEnumerable<int> inputs)
        {
            // 求める形式か
            if (inputs == null) {
                // Both checks throw before any assignment, so a rejected input leaves the current
                // words unchanged.
                throw new ArgumentNullException("inputs", "inputs is null");
            }
            if (SOURCE_LENGTH != inputs.Count()) {
                throw new ArgumentException("SOURCE_LENGTH != inputs");
            }

            // ToList makes a new list, so later changes to the caller's collection do not reach
            // this instance.
            this.Source = inputs.ToList();
        }


        /// <summary>
        /// Returns 0 or 1 for single-bit signals, a 16-bit value for DataIn and a 4-bit value from
        /// 0 to 15 for SelectIn. Reserved and unlisted keys return 0.
        /// </summary>
        public uint Get(TerminalKey key)
        {
            // どのデータを取り出すか決める
            uint data220 = (uint)Source[OutputDataIndex220];
            uint data221 = (uint)Source[OutputDataIndex221];
            uint role222 = (uint)Source[OutputRoleIndex222];
            uint role223 = (uint)Source[OutputRoleIndex223];
            // Casting each int to uint keeps its bit pattern, so the right shifts below are
            // logical and never sign-extend.
            uint role227 = (uint)Source[OutputRoleIndex227];

            switch (key) {
                case TerminalKey.RemoteIn:
                    return data220 & BitMaskReserved00;
                case TerminalKey.TrigIn:
                    // Each single-bit case masks one bit and shifts it down to bit 0. For example,
                    // word 2.2.0 = 0x0006 gives TrigIn (0x6 & 0x2) >> 1 = 1 and LaserSupplyIn (0x6
                    // & 0x4) >> 2 = 1.
                    return (data220 & BitMaskReserved01) >> REPLY_SHIFT_BITLENGTH_01;
                case TerminalKey.LaserSupplyIn:
                    return (data220 & BitMaskReserved02) >> REPLY_SHIFT_BITLENGTH_02;
                case TerminalKey.ShutterA:
                    return (data220 & BitMaskReserved03) >> REPLY_SHIFT_BITLENGTH_03;
                case TerminalKey.ShutterB:
                    return (data220 & BitMaskReserved04) >> REPLY_SHIFT_BITLENGTH_04;
                case TerminalKey.AlarmReset:
                    return (data220 & BitMaskReserved05) >> REPLY_SHIFT_BITLENGTH_05;
                case TerminalKey.TargetDetectionIn:
                    return (data220 & BitMaskReserved06) >> REPLY_SHIFT_BITLENGTH_06;
                // Stacked case labels make several keys read the same bit; here both LaserStop1
                // names read bit 7 of 2.2.0.
                case TerminalKey.LaserStop1:
                case TerminalKey.LaserStop1In:
                    return (data220 & BitMaskReserved07) >> REPLY_SHIFT_BITLENGTH_07;
                case TerminalKey.LaserStop2:
                case TerminalKey.LaserStop2In:
                    return (data220 & BitMaskReserved08) >> REPLY_SHIFT_BITLENGTH_08;
                case TerminalKey.EncoderAIn:
                    return (data220 & BitMaskReserved09) >> REPLY_SHIFT_BITLENGTH_09;
                case TerminalKey.EncoderBIn:
                    return (data220 & BitMaskReserved10) >> REPLY_SHIFT_BITLENGTH_10;
                case TerminalKey.Remote_InterLockIn:
                    return (data220 & BitMaskReserved11) >> REPLY_SHIFT_BITLENGTH_11;
                case TerminalKey.DataIn:
                    // DataIn is the whole low half of 2.2.1, so 0x00351234 gives 0x1234.
                    return data221 & BitMaskReservedLoRole221;
                case TerminalKey.SelectIn:
                    // SelectIn is bits 16-19 of 2.2.1, so the same 0x00351234 gives 5.
                    return (data221 & BitMaskReservedHiRole221) >> REPLY_SHIFT_BITLENGTH_16;
                case TerminalKey.SetIn:
                    return (data221 & BitMaskReserved20) >> REPLY_SHIFT_BITLENGTH_20;
                case TerminalKey.Guide:
                    return (data221 & BitMaskReserved21) >> REPLY_SHIFT_BITLENGTH_21;
                case TerminalKey.TimeHold:
                    return (data221 & BitMaskReserved22) >> REPLY_SHIFT_BITLENGTH_22;
                case TerminalKey.TimingIn:
                    return (data221 & BitMaskReserved23) >> REPLY_SHIFT_BITLENGTH_23;
                case TerminalKey.RemoteOut:
                    // Output keys read the role words 2.2.2 and 2.2.3, which are also the words
                    // the simulation setters change.
                    return role222 & BitMaskReserved00;
                case TerminalKey.ReadyOut:
                    return (role222 & BitMaskReserved01) >> REPLY_SHIFT_BITLENGTH_01;
                case TerminalKey.LaserStandbyOut:
                    return (role222 & BitMaskReserved02) >> REPLY_SHIFT_BITLENGTH_02;
                case TerminalKey.ShutterOut1:
                case TerminalKey.ShutterCloseOut1:
                    return (role222 & BitMaskReserved03) >> REPLY_SHIFT_BITLENGTH_03;
                case TerminalKey.ShutterOut2:
                case TerminalKey.ShutterCloseOut2:
                    return (role222 & BitMaskReserved04) >> REPLY_SHIFT_BITLENGTH_04;
                case TerminalKey.AlarmOut:
                    return (role222 & BitMaskReserved05) >> REPLY_SHIFT_BITLENGTH_05;
                case TerminalKey.MaintenanceOut:
                    return (role222 & BitMaskReserved06) >> REPLY_SHIFT_BITLENGTH_06;
                case TerminalKey.WarningOut:
                    return (role222 & BitMaskReserved07) >> REPLY_SHIFT_BITLENGTH_07;
                case TerminalKey.MarkingOut:
                    return (role222 & BitMaskReserved08) >> REPLY_SHIFT_BITLENGTH_08;
                case TerminalKey.MarkendOut:
                    return (role222 & BitMaskReserved09) >> REPLY_SHIFT_BITLENGTH_09;
                case TerminalKey.MarkErrOut:
                    return (role222 & BitMaskReserved10) >> REPLY_SHIFT_BITLENGTH_10;
                case TerminalKey.SystemStandbyOut:
                    return (role222 & BitMaskReserved11) >> REPLY_SHIFT_BITLENGTH_11;
                case TerminalKey.LasingOut1:
                case TerminalKey.LaserSupplyOut:
                    // Bit 12 uses BitMaskReserved12, which is declared among the 2.2.2 masks;
                    // LasingOut2 applies the same mask to 2.2.3.
                    return (role222 & BitMaskReserved12) >> REPLY_SHIFT_BITLENGTH_12;
                case TerminalKey.SetOkOut:
                    return role223 & BitMaskReserved00;
                case TerminalKey.DateGapOut:
                    return (role223 & BitMaskReserved01) >> REPLY_SHIFT_BITLENGTH_01;
                case TerminalKey.Cend0Out:
                    return (role223 & BitMaskReserved02) >> REPLY_SHIFT_BITLENGTH_02;
                case TerminalKey.Cend1Out:
                    return (role223 & BitMaskReserved03) >> REPLY_SHIFT_BITLENGTH_03;
                case TerminalKey.Cend2Out:
                    return (role223 & BitMaskReserved04) >> REPLY_SHIFT_BITLENGTH_04;
                case TerminalKey.Cend3Out:
                    return (role223 & BitMaskReserved05) >> REPLY_SHIFT_BITLENGTH_05;
                case TerminalKey.CheckOk:
                    return (role223 & BitMaskReserved06) >> REPLY_SHIFT_BITLENGTH_06;
                case TerminalKey.CheckNg:
                    return (role223 & BitMaskReserved07) >> REPLY_SHIFT_BITLENGTH_07;
                case TerminalKey.TimingWait:
                    return (role223 & BitMaskReserved08) >> REPLY_SHIFT_BITLENGTH_08;
                case TerminalKey.ScriptingOut:
                    return (role223 & BitMaskReserved09) >> REPLY_SHIFT_BITLENGTH_09;
                case TerminalKey.DataWaitOut:
                    return (role223 & BitMaskReserved10) >> REPLY_SHIFT_BITLENGTH_10;
                case TerminalKey.ShutterOpenOut:
                    return (role223 & BitMaskReserved11) >> REPLY_SHIFT_BITLENGTH_11;
                case TerminalKey.LasingOut2:
                    return (role223 & BitMaskReserved12) >> REPLY_SHIFT_BITLENGTH_12;
                case TerminalKey.InterLock1In_Plus:
                case TerminalKey.InterLock1In_Minus:
                    // The plus and minus keys of each interlock read the same bit of 2.2.7. The
                    // series monitor shares bit 2 with the first monitor.
                    return role227 & BitMaskReserved00;
                case TerminalKey.InterLock2In_Plus:
                case TerminalKey.InterLock2In_Minus:
                    return (role227 & BitMaskReserved01) >> REPLY_SHIFT_BITLENGTH_01;
                case TerminalKey.InterLock1_Monitor:
                case TerminalKey.InterLock1_Monitor_Common:
                case TerminalKey.InterlockMonitorSeries:
                    return (role227 & BitMaskReserved02) >> REPLY_SHIFT_BITLENGTH_02;
                case TerminalKey.InterLock2_Monitor:
                case TerminalKey.InterLock2_Monitor_Common:
                    return (role227 & BitMaskReserved03) >> REPLY_SHIFT_BITLENGTH_03;
                case TerminalKey.Reserved:
                default:
                    // Reserved and any unmapped key read as 0, which looks the same as a cleared
                    // bit.
                    return 0;
            }
        }


        /// <summary>
        /// Sets or clears one output bit in local copies of the 2.2.2 and 2.2.3 words, then writes
        /// both back. For example, starting from 2.2.2 = 0, ReadyOut true gives 0x2 and
        /// Get(ReadyOut) then returns 1, while false masks with ~0x2. Keys without a case here,
        /// including every input key, leave both words as they were.
        /// </summary>
        public void SetSimulatedValue(TerminalKey key, bool value)
        {
            // どのデータを取り出すか決める
            uint updatingRole222 = (uint)Source[OutputRoleIndex222];
            uint updatingRole223 = (uint)Source[OutputRoleIndex223];

            switch (key) {
                case TerminalKey.RemoteOut:
                    // Each case uses the same mask as the matching Get case, so a set bit reads
                    // back as 1.
                    updatingRole222 = value ? updatingRole222 | BitMaskReserved00 : updatingRole222 & ~BitMaskReserved00;
                    break;
                case TerminalKey.ReadyOut:
                    updatingRole222 = value ? updatingRole222 | BitMaskReserved01 : updatingRole222 & ~BitMaskReserved01;
                    break;
                case TerminalKey.LaserStandbyOut:
                    updatingRole222 = value ? updatingRole222 | BitMaskReserved02 : updatingRole222 & ~BitMaskReserved02;
                    break;
                case TerminalKey.AlarmOut:
                    updatingRole222 = value ? updatingRole222 | BitMaskReserved05 : updatingRole222 & ~BitMaskReserved05;
                    break;
                case TerminalKey.MaintenanceOut:
                    updatingRole222 = value ? updatingRole222 | BitMaskReserved06 : updatingRole222 & ~BitMaskReserved06;
                    break;
                case TerminalKey.WarningOut:
                    updatingRole222 = value ? updatingRole222 | BitMaskReserved07 : updatingRole222 & ~BitMaskReserved07;
                    break;
                case TerminalKey.MarkingOut:
                    updatingRole222 = value ? updatingRole222 | BitMaskReserved08 : updatingRole222 & ~BitMaskReserved08;
                    break;
                case TerminalKey.MarkendOut:
                    updatingRole222 = value ? updatingRole222 | BitMaskReserved09 : updatingRole222 & ~BitMaskReserved09;
                    break;
                case TerminalKey.MarkErrOut:
                    updatingRole222 = value ? updatingRole222 | BitMaskReserved10 : updatingRole222 & ~BitMaskReserved10;
                    break;
                case TerminalKey.SystemStandbyOut:
                    updatingRole222 = value ? updatingRole222 | BitMaskReserved11 : updatingRole222 & ~BitMaskReserved11;
                    break;
                case TerminalKey.LasingOut1:
                case TerminalKey.LaserSupplyOut:
                    updatingRole222 = value ? updatingRole222 | BitMaskReserved12 : updatingRole222 & ~BitMaskReserved12;
                    break;
                case TerminalKey.SetOkOut:
                    updatingRole223 = value ? updatingRole223 | BitMaskReserved00 : updatingRole223 & ~BitMaskReserved00;
                    break;
                case TerminalKey.DateGapOut:
                    updatingRole223 = value ? updatingRole223 | BitMaskReserved01 : updatingRole223 & ~BitMaskReserved01;
                    break;
                case TerminalKey.Cend0Out:
                    updatingRole223 = value ? updatingRole223 | BitMaskReserved02 : updatingRole223 & ~BitMaskReserved02;
                    break;
                case TerminalKey.Cend1Out:
                    updatingRole223 = value ? updatingRole223 | BitMaskReserved03 : updatingRole223 & ~BitMaskReserved03;
                    break;
                case TerminalKey.Cend2Out:
                    updatingRole223 = value ? updatingRole223 | BitMaskReserved04 : updatingRole223 & ~BitMaskReserved04;
                    break;
                case TerminalKey.Cend3Out:
                    updatingRole223 = value ? updatingRole223 | BitMaskReserved05 : updatingRole223 & ~BitMaskReserved05;
                    break;
                case TerminalKey.CheckOk:
                    updatingRole223 = value ? updatingRole223 | BitMaskReserved06 : updatingRole223 & ~BitMaskReserved06;
                    break;
                case TerminalKey.CheckNg:
                    updatingRole223 = value ? updatingRole223 | BitMaskReserved07 : updatingRole223 & ~BitMaskReserved07;
                    break;
                case TerminalKey.TimingWait:
                    updatingRole223 = value ? updatingRole223 | BitMaskReserved08 : updatingRole223 & ~BitMaskReserved08;
                    break;
                case TerminalKey.ScriptingOut:
                    updatingRole223 = value ? updatingRole223 | BitMaskReserved09 : updatingRole223 & ~BitMaskReserved09;
                    break;
                case TerminalKey.DataWaitOut:
                    updatingRole223 = value ? updatingRole223 | BitMaskReserved10 : updatingRole223 & ~BitMaskReserved10;
                    break;
                case TerminalKey.ShutterOpenOut:
                    updatingRole223 = value ? updatingRole223 | BitMaskReserved11 : updatingRole223 & ~BitMaskReserved11;
                    break;
                case TerminalKey.LasingOut2:
                    updatingRole223 = value ? updatingRole223 | BitMaskReserved12 : updatingRole223 & ~BitMaskReserved12;
                    break;
                default:
                    break;
            }

            // Both words are written back on every call; an unchanged word is stored with its own
            // value.
            Source[OutputRoleIndex222] = (int)updatingRole222;
            Source[OutputRoleIndex223] = (int)updatingRole223;
        }


        /// <summary>
        /// term_out is word 2.2.2 at position 3, and io_out is word 2.2.3 at position 2.
        /// </summary>
        public OutputSimulateInfo GetOutputSimulateInfo()
        {
            var info = new OutputSimulateInfo();
            info.term_out = (uint)Source[OutputRoleIndex222];;
            info.io_out = (uint)Source[OutputRoleIndex223];;

            return info;
        }


        /// <summary>
        /// Replaces both output-role words at once and leaves the two input words and 2.2.7
        /// untouched.
        /// </summary>
        public void SetOutputSimulateInfo(OutputSimulateInfo info)
        {
            Source[OutputRoleIndex222] = (Int32)info.term_out;
            Source[OutputRoleIndex223] = (Int32)info.io_out;
        }


        public override bool Equals(object obj)
        {
            if (obj is TerminalOutput other) {
                return this.Equals(other);
            }

            return false;
        }


        public bool Equals(TerminalOutput obj)
        {
            if (obj == null) {
                return false;
            }

            // Equality is by word contents, not by list identity.
            return Compare(this.Source, obj.Source);
        }


        private bool Compare(List<int> lhs, List<int> rhs)
        {
            // Lists of different length are never equal; otherwise the first differing word
            // decides.
            if (lhs.Count != rhs.Count ) {
                return false;
            }

            for (int i = 0; i < lhs.Count; i++ ) {
                if (lhs[i] != rhs[i]) {
                    return false;
                }
            }

            return true;
        }


        public override int GetHashCode()
        {
            return this.Source.GetHashCode();
        }


        internal int GetRawValue(int index)
        {
            // ElementAtOrDefault returns 0 for an index outside 0-4 instead of throwing, so a bad
            // index reads like a zero word.
            return this.Source.ElementAtOrDefault(index);
        }

        // ステータス[端子]
        // 2.2.0
        private const int OutputDataIndex220 = 1;
        // ステータス[端子]
        // 2.2.1
        private const int OutputDataIndex221 = 0;
        // ステータス[端子]
        // 2.2.2
        private const int OutputRoleIndex222 = 3;
        // ステータス[端子]
        // 2.2.3
        private const int OutputRoleIndex223 = 2;
        // ステータス[端子]
        // 2.2.7
        private const int OutputRoleIndex227 = 4;

        /// <summary>
        /// Each shift count equals the bit number of its matching mask, so a masked bit lands at
        /// bit 0.
        /// </summary>
        private const int REPLY_SHIFT_BITLENGTH_01 = 1;
        private const int REPLY_SHIFT_BITLENGTH_02 = 2;
        private const int REPLY_SHIFT_BITLENGTH_03 = 3;
        private const int REPLY_SHIFT_BITLENGTH_04 = 4;
        private const int REPLY_SHIFT_BITLENGTH_05 = 5;
        private const int REPLY_SHIFT_BITLENGTH_06 = 6;
        private const int REPLY_SHIFT_BITLENGTH_07 = 7;
        private const int REPLY_SHIFT_BITLENGTH_08 = 8;
        private const int REPLY_SHIFT_BITLENGTH_09 = 9;
        private const int REPLY_SHIFT_BITLENGTH_10 = 10;
        private const int REPLY_SHIFT_BITLENGTH_11 = 11;
        private const int REPLY_SHIFT_BITLENGTH_12 = 12;

        /// <summary>
        /// Shifts of 16 and 20-23 serve the SelectIn field and the single-bit flags of the 2.2.1
        /// word.
        /// </summary>
        private const int REPLY_SHIFT_BITLENGTH_16 = 16;
        private const int REPLY_SHIFT_BITLENGTH_20 = 20;
        private const int REPLY_SHIFT_BITLENGTH_21 = 21;
        private const int REPLY_SHIFT_BITLENGTH_22 = 22;
        private const int REPLY_SHIFT_BITLENGTH_23 = 23;

        // 0x220
        private const uint BitMaskReserved00 = 0b1;                                     // bit 0
        /// <summary>
        /// Each mask doubles the one before, so BitMaskReservedNN is 1 &lt;&lt; NN. Get and
        /// SetSimulatedValue apply these to every word, not only 2.2.0.
        /// </summary>
        private const uint BitMaskReserved01 = BitMaskReserved00 << 1;                  // bit 1
        private const uint BitMaskReserved02 = BitMaskReserved01 << 1;                  // bit 2
        private const uint BitMaskReserved03 = BitMaskReserved02 << 1;                  // bit 3
        private const uint BitMaskReserved04 = BitMaskReserved03 << 1;                  // bit 4
        private const uint BitMaskReserved05 = BitMaskReserved04 << 1;                  // bit 5
        private const uint BitMaskReserved06 = BitMaskReserved05 << 1;                  // bit 6
        private const uint BitMaskReserved07 = BitMaskReserved06 << 1;                  // bit 7
        private const uint BitMaskReserved08 = BitMaskReserved07 << 1;                  // bit 8
        private const uint BitMaskReserved09 = BitMaskReserved08 << 1;                  // bit 9
        private const uint BitMaskReserved10 = BitMaskReserved09 << 1;                  // bit 10
        private const uint BitMaskReserved11 = BitMaskReserved10 << 1;                  // bit 11

        // 0x221
        private const uint BitMaskReservedLoRole221 = 0xFFFF;                           // bit 0~15
        /// <summary>
        /// 0xF &lt;&lt; 16 = 0x000F0000, the four-bit SelectIn field.
        /// </summary>
        private const uint BitMaskReservedHiRole221 = 0xFu << 16;                       // bit 16~19
        /// <summary>
        /// 0b1 &lt;&lt; 20 = 0x00100000; the next three masks step up one bit each to bit 23.
        /// </summary>
        private const uint BitMaskReserved20 = 0b1 << 20;                               // bit 20
        private const uint BitMaskReserved21 = BitMaskReserved20 << 1;                  // bit 21
        private const uint BitMaskReserved22 = BitMaskReserved21 << 1;                  // bit 22
        private const uint BitMaskReserved23 = BitMaskReserved22 << 1;                  // bit 23

        // 0x222
        private const uint BitMaskReserved12 = 0b1 << 12;                               // bit 12

        /// <summary>
        /// Number of status words; Set rejects any other count.
        /// </summary>
        private const int SOURCE_LENGTH = 5;

        /// <summary>
        /// Backing field for Source. Set and Clone replace it as a whole, and the simulation
        /// setters edit it in place.
        /// </summary>
        private List<int> source;
    }
}
