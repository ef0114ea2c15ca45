using System;
using System.ComponentModel;
using System.Linq;

using LmCore.Utility;

using LmData.Properties;

namespace LmCore.MarkingData
{
	/// <summary>
	/// ランク番号設定の設定を表すクラスです。
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(RankConditionConverter))]
	[LocalizedDisplayName("RES_RankNumberSettingName")]
	public class RankNumberSetting :
		 FunctionSettingBase,
		 ICloneable
	{
		/// <summary>ランクテキストリスト</summary>
		[NonSerialized]
		private System.Collections.Generic.List<RankText> rankTextList = new System.Collections.Generic.List<RankText>();

		/// <summary>
		/// 初期化処理を行います
		/// </summary>
		/// <param name="scope">以前の媒体</param>
		/// <param name="rankTextCount">ランクテキストの数</param>
		/// <param name="id">ID</param>
		public RankNumberSetting(MarkingDataBase scope, int rankTextCount, RankIDType id)
			: base(scope, SettingType.RankConditionSetting)
		{
			// The enum value is narrowed to a byte, so only its low eight bits are kept.
			this.ID = (byte)id;
			this.Name = "ランク番号";
			this.SysNamePrefix = "INP";

			// One RankText child is added per requested slot. A zero or negative count adds none
			// and leaves MarkingCharacter empty.
			for (int i = 0; i < rankTextCount; i++)
			{
				this.Add(new RankText(this));
			}

			// The cache is built after the children are added and keeps their order in Settings.
			this.rankTextList = this.Settings.OfType<RankText>().ToList();
		}

		/// <summary>
		/// ランク文字を取得します。
		/// </summary>
		/// <value>ランク文字</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		[LocalizedDisplayName("RankMarkCharName")]
		public System.Collections.ObjectModel.ReadOnlyCollection<RankText> MarkingCharacter
		{
			get
			{
				// Returns a read-only view over the cached list, not a copy.
				return this.rankTextList.AsReadOnly();
			}

			private set
			{
				// ここにきたら、セッターを使っているのでエラーにする
				throw new System.InvalidOperationException();
			}
		}

		/// <summary>
		/// オブジェクトのデシリアライズを終了したときのイベント
		/// </summary>
		/// <param name="context">コンテキスト</param>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		[System.Runtime.Serialization.OnDeserialized]
		private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// The field is NonSerialized and its initializer does not run on deserialization, so
			// without this it would be null.
			this.rankTextList = this.Settings.OfType<RankText>().ToList(); // this.MarkingCharacterをデシリアライズ時に復元する
		}

		/// <summary>ランクIDからランク番号設定の表示名称を取得。</summary>
		/// <param name="type"> ランクテキストID。 </param>
		/// <returns> プログラムで指定したタイプの名称。 </returns>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		public static string GetDisplayNameFromRankID(RankIDType type)
		{
			int id = (int)type;
			return FunctionSettingBase.GetDisplayNameFromPrefixAndId(LmData.Properties.Resources.RES_RankNumberSettingName, id);
		}

		/// <summary> ランク番号設定のレンジロケ。 </summary>
		/// <param name="id"> ランク番号のID。 </param>
		/// <param name="parallelInputType"> 参照するランクテキスト範囲の種類。 </param>
		/// <returns> レンジロケ文字列。 </returns>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		public static string GetIoRange(int id, ParallelInputType parallelInputType)
		{
			var consts = LmData.Properties.Constants.Default;

			int start, end;

			// Only INPUT_8BIT uses the 8-bit block size; every other type uses the 4-bit one. Each
			// ID owns one block, so with a block size of 8, ID 2 covers 16 to 23.
			if (parallelInputType == ParallelInputType.EIGHT_BITS)
			{
				start = id * consts.RankText8bitIoRange;
				end = (consts.RankText8bitIoRange - 1) + (id * consts.RankText8bitIoRange);
			}
			else
			{
				start = id * consts.RankText4bitIoRange;
				end = (consts.RankText4bitIoRange - 1) + (id * consts.RankText4bitIoRange);
			}

			// The format receives start as {0} and end as {1}.
			string rangeFormat = LmData.Properties.Constants.Default.RankNumberSettingTableRangeFormat;
			return string.Format(rangeFormat, start, end);
		}

		/// <summary> 表示順序を表す列挙型です。  </summary>
		private enum DisplayOrder
		{
			CharacterSettings,
		}
	}
}
