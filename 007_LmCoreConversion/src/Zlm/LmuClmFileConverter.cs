/*
 * Provides the CLM sequence file converter as a lazily created singleton. Its section converter
 * list holds the ZlmCnt, ZlmLim and ZlmSft converters, which ZlmFileConverter also uses.
 */
using System.Collections.Generic;

using LmCore.Conversion.Zlm.Internals.SectionConverters;

namespace LmCore.Conversion.Zlm
{
	/// <summary>
	/// CLM形式ファイルからのデータ個別変換クラスです。
	/// </summary>
	internal class LmuClmFileConverter : ClmFileConverter
	{
		#region シングルトン実装

		/// <summary>
		/// このクラスの唯一のインスタンスです。
		/// </summary>
		private static LmuClmFileConverter instance = null;

		/// <summary>
		/// LmuClmFileConverter クラスの新しいインスタンスを初期化します。
		/// </summary>
		private LmuClmFileConverter()
		{
		}

		/// <summary>
		/// このクラスのシングルトンインスタンスを返します。
		/// </summary>
		/// <returns>このクラスの唯一のインスタンスです。</returns>
		public static LmuClmFileConverter GetInstance()
		{
			if (instance == null)
			{
				instance = new LmuClmFileConverter();
			}
			return instance;
		}

		#endregion

		/// <summary>
		/// ZLB用CLM形式シーケンスデータセクション変換オブジェクトの列挙値を構築します。
		/// </summary>
		/// <returns>CLM形式シーケンスデータのセクション変換オブジェクトの列挙値です。</returns>
		protected override IEnumerable<SectionConverter> BuildConverters()
		{
			// A new list is built on each call, in the order CNT, LIM, SFT.
			List<SectionConverter> clmConverters = new List<SectionConverter>()
			{
				new ZlmCntSectionConverter(),
				new ZlmLimSectionConverter(),
				new ZlmSftSectionConverter(),
			};

			return clmConverters;
		}
	}
}
