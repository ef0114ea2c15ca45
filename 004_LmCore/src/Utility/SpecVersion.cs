/*
 * Represents a specification version whose major, minor and build parts come from a
 * ComponentVersion. Current parses the "SpecVersion" metadata entry of the assembly returned by
 * AssemblyHelper.GetLmDataAssembly and caches it. The versions accepted when reading XML are a
 * fixed entry plus Current, also cached. Comparisons delegate to ComponentVersionComparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace LmCore.Utility
{
	/// <summary>
	/// 仕様バージョンクラス
	/// </summary>
	public class SpecVersion : ComponentVersion
	{
		/// <summary>
		/// Both caches are filled on first use and not reset afterwards.
		/// </summary>
		private static SpecVersion CachedVersion;

		private static SpecVersion[] CachedXmlSupportedVersions;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SpecVersion(ComponentVersion version)
		{
			// Only Major, Minor and Build are copied.
			if (version == null)
				throw new ArgumentNullException("version");

			this.Major = version.Major;
			this.Minor = version.Minor;
			this.Build = version.Build;
		}

		/// <summary>
		/// 現在の仕様バージョン
		/// </summary>
		public static SpecVersion Current
		{
			get
			{
				if (CachedVersion == null)
				{
					var assemblyMetadataAttribute = AssemblyHelper.GetLmDataAssembly()?.GetCustomAttributes(typeof(AssemblyMetadataAttribute))?.OfType<AssemblyMetadataAttribute>()?.FirstOrDefault(a => a.Key == "SpecVersion");
					// A missing assembly or entry, or unparsable text, throws and leaves the cache
					// null, so the next read tries again.
					if (assemblyMetadataAttribute == null)
						throw new NotImplementedException("仕様バージョンのメタデータが見つかりません。");

					var version = SpecVersion.Parse(assemblyMetadataAttribute.Value);
					if (version == null)
						throw new NotImplementedException("仕様バージョンを生成できませんでした。");

					CachedVersion = version;
				}

				return CachedVersion;
			}
		}

		public static string CurrentAsText
		{
			get { return SpecVersion.Current.ToString(); }
		}

		/// <summary>
		/// パースしてSpecVersionのインスタンスを返す
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static SpecVersion Parse(string text)
		{
			var version = ComponentVersion.Parse(text);
			if (version == null)
				return null;

			return new SpecVersion(version);
		}

		/// <summary>
		/// 渡した仕様バージョンが今より新しいか
		/// </summary>
		/// <param name="specVersionText"></param>
		/// <returns></returns>
		public bool IsNewerVersion(string specVersionText)
		{
			// Empty text and text that fails to parse both give false.
			if (string.IsNullOrEmpty(specVersionText))
				return false;
			else
				return this.IsNewerVersion(SpecVersion.Parse(specVersionText));
		}

		/// <summary>
		/// 渡した仕様バージョンが今より新しいか
		/// </summary>
		/// <param name="specVersion"></param>
		/// <returns></returns>
		public bool IsNewerVersion(SpecVersion specVersion)
		{
			if (specVersion == null)
				return false;
			else
				return ComponentVersionComparer.Compare(specVersion, this) == VersionCompareResult.New;
		}

		/// <summary>
		/// XML読み込みで対応しているバージョン化
		/// </summary>
		/// <param name="specVersion"></param>
		/// <returns></returns>
		public static bool IsXmlSupportedVersion(SpecVersion specVersion)
		{
			if (specVersion == null)
				return false;
			else
				return GetXmlSupportedVersions().Any(
					v => VersionCompareResult.Equal == ComponentVersionComparer.Compare(v, specVersion));
		}

		/// <summary>
		/// XML読み込みで対応しているバージョンのコレクションを返す
		/// </summary>
		/// <returns></returns>
		public static IEnumerable<SpecVersion> GetXmlSupportedVersions()
		{
			// Building the list reads Current, so a missing metadata entry surfaces here and
			// leaves this cache null too.
			if (CachedXmlSupportedVersions == null)
				CachedXmlSupportedVersions = EnumerateXmlSupportedVersions().ToArray();

			return CachedXmlSupportedVersions;
		}

		/// <summary>
		/// Lazy iterator yielding the fixed entry and then Current. GetXmlSupportedVersions
		/// materializes it once.
		/// </summary>
		internal static IEnumerable<SpecVersion> EnumerateXmlSupportedVersions()
		{
			// ====================
			// ★変更履歴
			// ====================
			// 761までのXmlのVersionは3.5.0を返す
			yield return SpecVersion.Parse("3.5.0");
			// 761以降のXmlのVersionはXmlから取得したものを返す
			yield return SpecVersion.Current;
			// 新しいバージョンを使っている場合は、追加しなければならない。
			// ====================
		}
	}
}
