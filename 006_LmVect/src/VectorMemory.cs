/*
 * Holds a vector array preallocated to a fixed byte budget, which callers fill through Mem.
 * CreateCopy copies out the leading entries into a new array.
 */
using System;
using LmCore.MarkingData;

namespace LmVect
{
    /// <summary>
    /// 
    /// </summary>
    class VectorMemory
    {
        //--------------------------------------------------
        //  Constant
        //

        /// <summary>
        /// ベクター配列バッファサイズ（デフォルト：16M）
        /// </summary>
        private const long DEFAULT_VMEM_SIZE = (1024 * 1024 * 16);

        //--------------------------------------------------
        //  Fields
        //

        /// <summary>
        /// ベクター配列バッファです
        /// </summary>
        private readonly TVVector[] _vmem;

        /// <summary>
        /// ベクター配列バッファサイズです
        /// </summary>
        private readonly uint _size;

        //--------------------------------------------------
        //  Constructor
        //

        /// <summary>
        /// 
        /// </summary>
        internal unsafe VectorMemory()
        {
            // The element count is the byte budget divided by the struct size. For example, a
            // 32-byte struct would give 524,288 entries.
            _size = (uint)(DEFAULT_VMEM_SIZE / sizeof(TVVector));
            _vmem = new TVVector[_size];
        }

        /// <summary>
        /// ベクター配列バッファです
        /// </summary>
        internal TVVector[] Mem
        {
            get { return _vmem; }
        }

        /// <summary>
        /// ベクター配列バッファサイズです
        /// </summary>
        internal uint Size
        {
            get { return _size; }
        }

        /// <summary>
        /// ベクター配列をコピーを作成します
        /// </summary>
        /// <param name="size">ベクターの長さ</param>
        internal TVVector[] CreateCopy(uint size)
        {
            var copyVmem = new TVVector[size];
            // If size exceeds the buffer, only the buffer's length is copied and the remaining
            // entries keep default values. A size of 0 gives an empty array.
            Array.Copy(_vmem, copyVmem, Math.Min(size, _vmem.Length));

            return copyVmem;
        }
    }
}
