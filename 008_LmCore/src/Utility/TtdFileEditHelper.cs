using System.Collections.Generic;
using LmCore.MarkingData;
using LmCore.MarkingEdit;

namespace LmCore.Utility
{
	/// <summary>
	/// TTFフォント編集の際の、TTDファイル編集処理を提供します。
	/// </summary>
	public class TtdFileEditHelper
	{
		/// <summary>
		/// インスタンスを取得します。
		/// </summary>
		/// <returns></returns>
		public static TtdFileEditHelper GetInstance()
		{
			// Created on first call, with no locking.
			return instance ?? (instance = new TtdFileEditHelper());
		}
		private static TtdFileEditHelper instance;

		/// <summary>
		/// 静的コンストラクタ。
		/// </summary>
		static TtdFileEditHelper()
		{
		}

		/// <summary>
		/// 外部から<see cref="TtdFileEditHelper"/> クラスの新しいインスタンスを生成するのを防ぐために、規定のコンストラクタを非公開に設定します。
		/// </summary>
		private TtdFileEditHelper()
		{
		}

		/// <summary>
		/// オブジェクトの<see cref="TrueTypeObject.IsEditing"/> を解除し、ベクトルの再生成を行います。
		/// </summary>
		/// <param name="obj">操作対象オブジェクト。</param>
		/// <remarks>TTF/TXF/TTDフォントのオブジェクトを受け取りますが、内部処理は TTD でのみ意味のあるものです。</remarks>
		public void EndEdit(TrueTypeObject obj)
		{
			if (null == obj ||					// 非null条件。
				!obj.IsEditing ||				// 編集中の場合のみ実行。
				(MarkingDataCondition.GetInstance().IsEditing)) {		// １度の操作の最初の一回だけ実行するための判定。
				return;
			}

			// The clone, with editing switched off, has its vectors reloaded from the TTD file.
			TrueTypeObject newObj = obj.CreateClone<TrueTypeObject>();
			newObj.IsEditing = false;
			LmVect.TrueTypeVecHelper.LoadFromTtdFile(newObj);

			// The original is replaced by the clone through UpdateMarkingData rather than changed
			// in place.
			var updateDic = new Dictionary<MarkingDataBase, MarkingDataBase>() { { obj, newObj } };
			CommonFeatures.UpdateMarkingData(updateDic, false, false, false);
		}
    }
}
