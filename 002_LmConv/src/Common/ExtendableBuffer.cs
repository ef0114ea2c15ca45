/*
 * Keeps a byte array that grows in whole blocks, with Length counting the bytes reserved so far.
 * Callers reserve room with Alloc and then write into Buffer themselves. Growing replaces the
 * array, so Buffer must be fetched again after each Alloc.
 */
using System;

namespace LmConv.Common
{
	/// <summary>
	/// 内部バッファに対して、必要に応じたバッファ拡張処理を行う。
	/// </summary>
	internal class ExtendableBuffer
	{
		#region -- Constants --

		/// <summary>
		/// 標準のブロックサイズ (4KB)
		/// </summary>
		public const int DEFAULT_BLOCK_SIZE = 4096;

		#endregion


		#region -- Constructor --

		/// <summary>
		/// <see cref="ExtendableBuffer"/> クラスのインスタンスを生成します。
		/// </summary>
		internal ExtendableBuffer()
			: this(DEFAULT_BLOCK_SIZE)
		{ }

		/// <summary>
		/// 指定されたブロックサイズで、<see cref="ExtendableBuffer"/> クラスのインスタンスを生成します。
		/// </summary>
		internal ExtendableBuffer(int blockSize)
		{
			this.blockSize = blockSize;
			buf = new byte[this.blockSize];
		}

		#endregion


		#region -- Properties --

		/// <summary>
		/// 内部バッファ
		/// </summary>
		internal byte[] Buffer
		{
			get { return buf; }
		}

		/// <summary>
		/// 現在の内部バッファ中の有効データ数
		/// </summary>
		internal int Length
		{
			get { return used; }
		}

		#endregion


		#region -- Methods --

		/// <summary>
		/// 現在の内部バッファサイズに、指定された量のデータを格納できる空きがなければ内部バッファを拡張します。
		/// </summary>
		/// <exception cref="System.OutOfMemoryException">サイズの拡張が失敗した場合</exception>
		internal void Alloc(int size)
		{
			int newUsed = used + size;

			if (newUsed > buf.Length)
			{
				int extension = newUsed - buf.Length;
				// Adds enough whole blocks to cover the shortfall, plus one more block. For
				// example, with 4096-byte blocks, Length 4000 and size 200, the shortfall is 104,
				// so the array grows to 8192.
				Array.Resize(ref buf, buf.Length + (blockSize * ((extension / blockSize) + 1)));
			}

			// Length advances even when no growth was needed.
			used = newUsed;
		}

		#endregion


		#region -- Fields --

		private byte[] buf;

		private readonly int blockSize;

		private int used = 0;

		#endregion
	}
}
