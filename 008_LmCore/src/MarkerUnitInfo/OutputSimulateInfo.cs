using System;

namespace LmCore.MarkerUnitInfo {

    /// <summary>
    /// term_out selects the terminals in use, and io_out holds their I/O states.
    /// </summary>
    public struct OutputSimulateInfo {

        /// <summary>
        /// 使用端子を表すビット数
        /// </summary>
        public UInt32 term_out;

        /// <summary>
        /// I/O状態を表すビット数
        /// </summary>
        public UInt32 io_out;
    }
}
