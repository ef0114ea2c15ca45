/*
 * Keeps one bit per file number from 0 to MAX_FILENO, where a set bit means free and a clear bit
 * means used. Synchronize replaces the bitmap with the device's copy, read as 32 pages of 512
 * bytes. After that, SetUsed and SetFree change only this in-memory copy, and every query and
 * update range-checks the number first.
 */
using System;
using VeltaLor;
using LmCore.Utility;

namespace LmCore.Session
{
    internal class FileTable
    {
        public static readonly int MAX_FILENO = 131071;
        protected static readonly int NUM_OF_PAGE  = 32;
        protected static readonly int PAGESIZE = 512;

        private const int BITWIDTH = 32;
        private readonly INaviCommands _commands;

        public FileTable(INaviCommands commands)
        {
            _commands = commands;
            // (131071 + 32) / 32 gives 4097 words. Every bit starts set, so before Synchronize
            // every number reads as free.
            Table = new uint[(MAX_FILENO + BITWIDTH) / BITWIDTH];
            for (int i = 0; i < Table.Length; i++)
            {
                Table[i] = UInt32.MaxValue;
            }
        }
		
        protected UInt32[] Table { get; set; }

        internal virtual bool Synchronize()
        {
            // 32 pages of 512 bytes give 16384 bytes, or 4096 words: one bit for each of the
            // 131072 numbers. Page n fills words from n*128 onward, since BlockCopy offsets count
            // bytes.
            for (int pageno = 0; pageno < NUM_OF_PAGE; pageno++)
            {
                byte[] pageData = new byte[PAGESIZE];
                // Starts as COMM_ERR, so a page counts as failed unless the command reports
                // Success. The first failed page returns false, with earlier pages already copied.
                Response response = Response.COMM_ERR;
                CommandExecuter.Execute(() =>
                {
                    response = this._commands.LmfsList((uint)pageno, pageData);
                    return;
                });
                if (response != Response.Success)
                {
                    return false;
                }
                Buffer.BlockCopy(pageData, 0, Table, pageno * PAGESIZE, pageData.Length);
            }
            return true;
        }

        internal bool IsFree(int fileno)
        {
            // Out-of-range numbers read as used, so they are never reported free.
            if (!IsRangeOK(fileno)) return false;

            // Example: file number 70 is word 2, bit 6.
            int byteindex = fileno / BITWIDTH;
            int bitindex = fileno % BITWIDTH;
            return ((Table[byteindex] & (1 << bitindex)) != 0);
        }
        internal virtual void SetFree(int fileno)
        {
            if (!IsRangeOK(fileno)) return;
            
            Table[fileno / BITWIDTH] |= (uint)(1 << (fileno % BITWIDTH));
        }
        internal virtual void SetUsed(int fileno)
        {
            if (!IsRangeOK(fileno)) return;

            Table[fileno / BITWIDTH] &= ~((uint)(1 << (fileno % BITWIDTH)));
        }

        /// <summary>
        /// Both bounds are inclusive. Either bound out of range, start greater than end, or no free
        /// number in between gives -1.
        /// </summary>
        internal int FindFreeFileno(int start, int end)
        {
            if (!IsRangeOK(start)) return -1;
            if (!IsRangeOK(end)) return -1;
            for (int i = start; i <= end; i++)
            {
                if (IsFree(i)) return i;
            }
            return -1;
        }

        private bool IsRangeOK(int fileno)
        {
            return (0 <= fileno && !(FileTable.MAX_FILENO < fileno));
        }
    }
}
