/*
 * Provides the system INI file converter as a lazily created singleton. Its section converter list
 * holds the ZlmNetwork, ZlmUserCom, ZlmTrig, ZlmUser, ZlmSystem and ZlmFont converters.
 */
using System.Collections.Generic;

using LmData;

using LmCore.Conversion.Zlm.Internals.SectionConverters;

namespace LmCore.Conversion.Zlm
{
	#region クラス定義

	/// <summary>
	/// システムファイルからのデータ個別変換クラスです。
	/// </summary>
	internal class LmuSysIniFileConverter : SysIniFileConverter
	{
		#region シングルトン実装

		/// <summary>
		/// このクラスの唯一のインスタンスです。
		/// </summary>
		private static LmuSysIniFileConverter instance = null;

		/// <summary>
		/// LmuSysIniFileConverter クラスの新しいインスタンスを初期化します。
		/// </summary>
		private LmuSysIniFileConverter()
		{
		}

		/// <summary>
		/// このクラスのシングルトンインスタンスを返します。
		/// </summary>
		/// <returns>このクラスの唯一のインスタンスです。</returns>
		public static LmuSysIniFileConverter GetInstance()
		{
			if (instance == null)
			{
				instance = new LmuSysIniFileConverter();
			}
			return instance;
		}

		#endregion

		/// <summary>
		/// ZLB用システムファイルセクション変換オブジェクトの列挙値を構築します。
		/// </summary>
		/// <returns>システムファイルのセクション変換オブジェクトの列挙値です。</returns>
		protected override IEnumerable<SectionConverter> BuildConverters(string fontDirPath)
		{
			// fontDirPath reaches only the font converter, and a new list is built on each call.
			List<SectionConverter> sysConverters = new List<SectionConverter>()
			{
				new ZlmNetworkSectionConverter(),
				new ZlmUserComSectionConverter(),
				new ZlmTrigSectionConverter(),
				new ZlmUserSectionConverter(),
				new ZlmSystemSectionConverter(),
				new ZlmFontSectionConverter(fontDirPath),
			};

			return sysConverters;
		}
	}

	#endregion
}
