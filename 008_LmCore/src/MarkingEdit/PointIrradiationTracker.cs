/*
 * Edit tracker for a point-irradiation figure, which consists of a single start point.
 * TryCreateTrackerArea adds one NoAction handle at that point and registers the point, in world
 * coordinates, as the only snap point. IsHit undoes the group rotation on the mouse position and
 * tests a square margin around the start point. The bounding-rectangle candidates are the resolved
 * handle positions converted through the caller's delegate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LmCore.MarkingData;
using LmCore.Utility;
using Point = System.Drawing.Point;

namespace LmCore.MarkingEdit
{
	/// <summary>
	/// 点打ちマークインの実体描画用クラス
	/// </summary>
	internal class PointIrradiationTracker : TrackerBase
	{
		/// <summary>マークイン情報(点打ち)</summary>
		private readonly PointIrradFigure _pointIrradiation;

		/// <summary>
		///     新しいトラッカ クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="pointIrradiation">点打ちマークインの情報</param>
		public PointIrradiationTracker(PointIrradFigure pointIrradiation)
				: base(pointIrradiation)
		{
			_pointIrradiation = pointIrradiation;
			Type = TrackerType.PointIrradiation;
		}

		/// <summary>
		/// 派生クラスが実装する場合、値を返します。
		/// </summary>
		/// <returns>処理が正常に完了した場合は <c>true</c>。失敗した場合は <c>false</c></returns>
		protected override bool TryCreateTrackerArea()
		{
			var pointIrradiation = _pointIrradiation;
			// A missing figure or missing vector data gives no tracker area, so no handle or snap
			// point is added.
			if (pointIrradiation == null || pointIrradiation.Vector == null)
			{
				return false;
			}

			// 始点のハンドル生成
			var startPosition = LcsToTrackerCoord(new Point(_pointIrradiation.StartPointX, _pointIrradiation.StartPointY));
			// The start point is stored in LCS and converted to tracker coordinates for the
			// handle.
			HandleList.Add(new Handle(startPosition, this, HandleType.NoAction));

			// スナップ移動点設定
			List<Point> pos = new List<Point>(1) { TcsToWorldCoord(startPosition) };
			// The snap list holds exactly the one start point, converted back to world
			// coordinates.
			InitSnapPoints(pos);

			return true;
		}

		/// <summary>
		/// [override]指定位置がマーキングデータの上にあるか判定します。
		/// </summary>
		/// <param name="mouse">マウスの位置(WCS座標)</param>
		/// <param name="umPerPx">「１ｐｘ当たりの長さ」</param>
		/// <returns>マーキングデータの上にある?</returns>
		internal override bool IsHit(Point mouse, double umPerPx)
		{
			var pointIrradiation = _pointIrradiation;
			if (pointIrradiation == null || pointIrradiation.Vector == null)
			{
				return false;
			}

			// 角度 取得
			var ang = GeometryHelper.MdegToRad(pointIrradiation.ObjectGroupAngle);

			// WCS座標をローカル座標に変換
			var point = GeometryHelper.RotatePoint(mouse, pointIrradiation.ObjectGroupPos, -ang);

			// The mouse was rotated by the negative group angle about the group position, so it is
			// compared with the unrotated start point offset by the group position.
			var position = new Point(pointIrradiation.StartPointX + pointIrradiation.ObjectGroupPos.X, pointIrradiation.StartPointY + pointIrradiation.ObjectGroupPos.Y);
			var hitMargin = TrackerHitTest.CalcDefaultHitMargin<int>(umPerPx);

			// The bounds are inclusive, so a margin of 5 accepts an 11-by-11 square of integer
			// positions centred on the point.
			if (position.X - hitMargin <= point.X && point.X <= position.X + hitMargin &&
			    position.Y - hitMargin <= point.Y && point.Y <= position.Y + hitMargin)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// [override]このメソッドは、マーキングオブジェクトの最小外接済を求めるためのもので、対象となる点（座標）を返却するクラス（ジェネレータ）です。
		/// 呼び出し側はIEnumerable型を使用して「foreach」文で点の座標を受け取ります。この処理は呼び出し側のforeach(x in A())文でAに設定した箇所が実行されます。
		/// </summary>
		/// <param name="funcTcsToWcs">TCS座標をWCS座標へ変換するデリゲート</param>
		/// <param name="isInvertX">GridParameter.ChkLatterprocess_Invert_StateX</param>
		/// <param name="isInvertY">GridParameter.ChkLatterprocess_Invert_StateY</param>
		/// <returns>
		/// ジェネレータ：オブジェクトが保有している対象点をListで取得
		/// </returns>
		internal override IEnumerable<Point> GetMinimumBoundingRectangleCandidates(Func<Point, Point> funcTcsToWcs, bool isInvertX, bool isInvertY)
		{
			// A null figure or missing vector yields no candidates. Otherwise each handle in
			// HandleListResolved is converted from TCS to WCS by funcTcsToWcs.
			var pointIrradiation = _pointIrradiation;
			if (pointIrradiation != null)
			{
				if (pointIrradiation.Vector == null)
				{
					yield break;
				}

				// 点は中心点ハンドルの為、値を渡すのみ
				foreach (var handle in HandleListResolved)
				{
					yield return funcTcsToWcs(handle.Position);
				}
			}
		}
	}
}
