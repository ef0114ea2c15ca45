/*
 * Builds the rectangular edit tracker for a logo and turns a drag back into an updated logo.
 * TryCreateTrackerArea reads the logo's angle, position and vector centre to find where the
 * unrotated box should sit. It stores that position and the unrotated vector size, lays out the
 * handle grid and then picks each outer handle's type from the file type and aspect ratio.
 * TransformCore passes the mouse position to ExtendObject with a rate lock chosen from the aspect
 * ratio. MakeUpdateData scales the stored position about the base point handle and writes position
 * and size or scale into a clone of the logo. Both later steps read the size and position that
 * TryCreateTrackerArea stored.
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
	/// トラッカクラスです。ロゴに対して使用します。.  
	/// </summary>
	internal class LogoTracker : RectTrackerBase
	{
		/// <summary>マークイン情報(ロゴ)</summary>
		private readonly LogoObject _logo;

		/// <summary>ロゴ想定画素サイズ(mm)  回転考慮前</summary>
		private Size _logoSize;

		/// <summary>
		///     新しいトラッカ クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="logo">ロゴ</param>
		public LogoTracker(LogoObject logo)
				: base(logo)
		{
			_logo = logo;
			Type = TrackerType.Logo;
		}

		/// <summary>
		/// 取得 / 設定：ベクターオブジェクトの位置情報(TCS座標)を取得 / 設定します。
		/// </summary>
		private Point TrackerPosition { get; set; }

		/// <summary>
		/// 派生クラスが実装する場合、値を返します。
		/// </summary>
		/// <returns>処理が正常に完了した場合は <c>true</c>。失敗した場合は <c>false</c></returns>
		protected override bool TryCreateTrackerArea()
		{
			// A missing logo or a logo without vector data yields no tracker area, and no handles
			// are created.
			var logo = _logo;
			if (logo == null || logo.Vector == null) return false;

			// 変更時の状態を保持しておく
			_logoSize = new Size(logo.VectorWidth, logo.VectorHeight);

			// 回転考慮
			var ang = GeometryHelper.MdegToRad(logo.Angle);
			// The box is laid out unrotated, so its origin is moved by the difference between the
			// rotated and unrotated centre offset. For example, with centre offset (100, 0) and
			// 180 degrees, the rotated offset is (-100, 0), so pos0 = position + (-200, 0) and the
			// box centre pos0 + (100, 0) lands at position - 100, where the rotated logo's centre
			// lies.
			var position = new Point(logo.PositionX, logo.PositionY);
			var center = logo.VectorCenter;

			var dv0 = new TMathVector(center.X, center.Y);

			var pos1 = position + dv0.Rotate(ang);
			var pos0 = pos1 - dv0;

			// LocalX, LocalY 座標で、実際の表示位置を示したもの。
			TrackerPosition = GeometryHelper.MovePoint(pos0, logo.ObjectGroupPos.X, logo.ObjectGroupPos.Y);

			// Integer division truncates, so a width of 101 puts left at centre - 50. The top edge
			// adds half the height, so top is the larger Y value in these coordinates.
			var left = TrackerPosition.X + logo.VectorCenter.X - _logoSize.Width / 2;             // 左座標
			var top = TrackerPosition.Y + logo.VectorCenter.Y + _logoSize.Height / 2;            // 上座標

			// ハンドルの生成(レイアウトも設定する必要あり)
			MakeHandles(
					left, top,
					_logoSize.Width, _logoSize.Height);

			// The centre handle gets its settings here because SetHandleType only assigns the
			// eight outer handles, so these values survive it.
			Handles[CENTER, CENTER].Type = HandleType.NoAction;
			Handles[CENTER, CENTER].IsRotateCenter = true;

			// ハンドルをタイプ別に設定
			SetHandleType();

			return true;
		}

		/// <summary>
		/// [override]指定位置がマーキングデータの上にあるか判定します。
		/// </summary>
		/// <param name="wcsMouse">マウスの位置(WCS座標)</param>
		/// <param name="umPerPx">「１ｐｘ当たりの長さ」</param>
		/// <returns>マーキングデータの上にある?</returns>
		internal override bool IsHit(Point wcsMouse, double umPerPx)
		{
			var logo = _logo;
			if (logo == null || logo.Vector == null) return false;

			// umPerPx is not used here: a logo counts as hit whenever the mouse lies inside the
			// tracker rectangle.
			return ContainsRect(wcsMouse);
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
			// A null logo or missing vector data yields no points, so the logo adds nothing to the
			// bounding rectangle. Otherwise the candidates come from the tracker's
			// left/top/right/bottom edges.
			var vector = _logo;
			if (vector != null)
			{
				if (vector.Vector == null)
				{
					yield break;
				}

				// ロゴは長方形ハンドルな為、直線ハンドルの取得処理を呼ぶ
				foreach (var point in GetMinimumBoundingRectangleCandidatesFromLTRB(funcTcsToWcs))
				{
					yield return point;
				}
			}
		}

		/// <summary>
		/// 変形　（Transform）　処理を行います（本メソッドの派生クラスは変形時に何をしなければならなにかを定義します）。
		/// TransformCoreでは、派生クラスで変形時の動き（どのように変形するか）を定義するか、姿勢自体の定義を定義します。
		/// </summary>
		/// <param name="wcsMouse">変形時のマウス座標</param>
		/// <param name="lockAspectRatio">trueなら縦横比を維持する。falseなら縦横比を考慮しない。</param>
		protected override void TransformCore(Point wcsMouse, bool lockAspectRatio)
		{
			// 固定サイズが有効ならば縦横比を固定する
			var aspectRatio = _logo.AspectRatio;
			// Bitmaps ignore the stored aspect ratio and are always resized as FREE, so only the
			// lockAspectRatio flag constrains them.
			if (_logo.FileType == LogoFileType.BMP)
			{
				aspectRatio = AspectRatioType.FREE;
			}

			// アスペクト比に従うか （AspectRatio：　変倍モード名で表現）
			switch (aspectRatio)
			{
					// 縦のみ
					case AspectRatioType.HEIGHT:
						// For HEIGHT the extension uses LockYRate against the stored unrotated
						// size; WIDTH below uses LockXRate.
						ExtendObject(WcsToTrackerCoord(wcsMouse), _logoSize, Rate.LockYRate);
						break;

					// 横のみ
					case AspectRatioType.WIDTH:
						ExtendObject(WcsToTrackerCoord(wcsMouse), _logoSize, Rate.LockXRate);
						break;

					// 自由
					default:
						// FREE and any unlisted ratio fall here, where the caller's
						// lockAspectRatio flag alone picks LockXYRate or LockNone.
						var rate = lockAspectRatio ? Rate.LockXYRate : Rate.LockNone;
						ExtendObject(WcsToTrackerCoord(wcsMouse), _logoSize, rate);
						break;
			}
		}

		/// <summary>
		///     トラッカを元に、マーキング パラメータ クラスを作成して返します。
		/// </summary>
		/// <returns>新しいマーキング パラメータ クラス。</returns>
		protected override MarkingDataBase MakeUpdateData()
		{
			// 変形コア処理から原点(基準位置)を取得
			var basePos = BasePointHandle.Position;

			// 基準位置をベースに新しい座標を算出
			var currentPos = new Point
			{
				X = (int)Math.Round(ScaleX * (this.TrackerPosition.X - basePos.X) + basePos.X),
				Y = (int)Math.Round(ScaleY * (this.TrackerPosition.Y - basePos.Y) + basePos.Y)
			};

			// 算出した座標をローカル座標に変換
			var positionLocal = TcsToLocalCoord(currentPos);

			// LogoObjectをクローン
			var logo = _logo.CreateClone<LogoObject>();

			// 変倍率が0では無い場合
			if (!DoubleOperations.AreVirtuallyEqual(this.ScaleX, 0.0))
			{
				// X座標をローカル座標に変換したX座標に設定
				logo.PositionX = positionLocal.X;

				// Each axis is updated only when its scale is not virtually zero; otherwise
				// position and size on that axis stay as cloned. Bitmaps store a scale, not a
				// size, and the product is truncated: 99 * 1.5 = 148.5 becomes 148.
				if (_logo.FileType == LogoFileType.BMP)
				{
					//ビットマップの場合
					// X方向スケールを設定
					logo.ScaleX = (int)(logo.ScaleX * this.ScaleX);
				}
				else
				{
					// For vector logos the width changes only for FREE or HEIGHT; for any other
					// ratio the X position still moves but the width is kept. Truncation applies,
					// e.g. 1001 * 0.5 = 500.5 gives 500.
					switch (_logo.AspectRatio)
					{
						//-は縦または横のみの場合
						case AspectRatioType.FREE:
						case AspectRatioType.HEIGHT:
							// 横のみ可能な場合
							logo.Width = (int)(logo.Width * ScaleX);
							break;
					}
				}
			}

			// 変倍率が0では無い場合
			if (!DoubleOperations.AreVirtuallyEqual(this.ScaleY, 0.0))
			{
				// Y座標をローカル座標に変換したY座標に設定
				logo.PositionY = positionLocal.Y;

				// The Y axis mirrors the X branch; for vector logos the height changes only for
				// FREE or WIDTH.
				if (_logo.FileType == LogoFileType.BMP)
				{
					//ビットマップの場合
					// Y方向スケールを設定
					logo.ScaleY = (int)(logo.ScaleY * this.ScaleY);
				}
				else
				{
					switch (_logo.AspectRatio)
					{
						//-は縦または横のみの場合
						case AspectRatioType.FREE:
						case AspectRatioType.WIDTH:
							// 横のみ可能な場合
							logo.Height = (int)(logo.Height * ScaleY);
							break;
					}
				}
			}

			// The edits go to a clone, so _logo itself is unchanged and TrackerPosition and
			// _logoSize still describe the state before the drag.
			return logo;
		}

		/// <summary>
		/// ロゴトラッカの表示用ハンドルを生成します。
		/// </summary>
		private void SetHandleType()
		{
			// 固定サイズ値と画像の縦横比からトラッカのハンドルを設定
			switch (_logo.FileType)
			{
					// Binary, CSV and DXF logos get Outline on all eight outer handles.
					case LogoFileType.Binary:
					case LogoFileType.CSV:
					case LogoFileType.DXF:
						Handles[LEFT, TOP].Type = HandleType.Outline;
						Handles[CENTER, TOP].Type = HandleType.Outline;
						Handles[RIGHT, TOP].Type = HandleType.Outline;
						Handles[LEFT, MIDDLE].Type = HandleType.Outline;
						Handles[RIGHT, MIDDLE].Type = HandleType.Outline;
						Handles[LEFT, BOTTOM].Type = HandleType.Outline;
						Handles[CENTER, BOTTOM].Type = HandleType.Outline;
						Handles[RIGHT, BOTTOM].Type = HandleType.Outline;
						break;

					case LogoFileType.VEC:
						// A VEC logo's handles depend on whether its scale is variable; with fixed
						// parameters every outer handle is Outline.
						if (_logo.UseVariableParameters)
						{
							// 変倍率が可変パラメータの場合
							switch (_logo.AspectRatio)
							{
									// 自由
									case AspectRatioType.FREE:
										// FREE makes all eight outer handles Expand.
										Handles[LEFT, TOP].Type = HandleType.Expand;
										Handles[CENTER, TOP].Type = HandleType.Expand;
										Handles[RIGHT, TOP].Type = HandleType.Expand;
										Handles[LEFT, MIDDLE].Type = HandleType.Expand;
										Handles[RIGHT, MIDDLE].Type = HandleType.Expand;
										Handles[LEFT, BOTTOM].Type = HandleType.Expand;
										Handles[CENTER, BOTTOM].Type = HandleType.Expand;
										Handles[RIGHT, BOTTOM].Type = HandleType.Expand;
										break;

									// 縦のみ
									case AspectRatioType.HEIGHT:
										// HEIGHT leaves only the left and right middle handles as
										// Expand.
										Handles[LEFT, TOP].Type = HandleType.Outline;
										Handles[CENTER, TOP].Type = HandleType.Outline;
										Handles[RIGHT, TOP].Type = HandleType.Outline;
										Handles[LEFT, MIDDLE].Type = HandleType.Expand;
										Handles[RIGHT, MIDDLE].Type = HandleType.Expand;
										Handles[LEFT, BOTTOM].Type = HandleType.Outline;
										Handles[CENTER, BOTTOM].Type = HandleType.Outline;
										Handles[RIGHT, BOTTOM].Type = HandleType.Outline;
										break;

									// 横のみ
									case AspectRatioType.WIDTH:
										// WIDTH leaves only the top and bottom centre handles as
										// Expand.
										Handles[LEFT, TOP].Type = HandleType.Outline;
										Handles[CENTER, TOP].Type = HandleType.Expand;
										Handles[RIGHT, TOP].Type = HandleType.Outline;
										Handles[LEFT, MIDDLE].Type = HandleType.Outline;
										Handles[RIGHT, MIDDLE].Type = HandleType.Outline;
										Handles[LEFT, BOTTOM].Type = HandleType.Outline;
										Handles[CENTER, BOTTOM].Type = HandleType.Expand;
										Handles[RIGHT, BOTTOM].Type = HandleType.Outline;
										break;

									default:
										Handles[LEFT, TOP].Type = HandleType.Outline;
										Handles[CENTER, TOP].Type = HandleType.Outline;
										Handles[RIGHT, TOP].Type = HandleType.Outline;
										Handles[LEFT, MIDDLE].Type = HandleType.Outline;
										Handles[RIGHT, MIDDLE].Type = HandleType.Outline;
										Handles[LEFT, BOTTOM].Type = HandleType.Outline;
										Handles[CENTER, BOTTOM].Type = HandleType.Outline;
										Handles[RIGHT, BOTTOM].Type = HandleType.Outline;
										break;
							}
						}
						else
						{
							// 固定パラメータの場合
							Handles[LEFT, TOP].Type = HandleType.Outline;
							Handles[CENTER, TOP].Type = HandleType.Outline;
							Handles[RIGHT, TOP].Type = HandleType.Outline;
							Handles[LEFT, MIDDLE].Type = HandleType.Outline;
							Handles[RIGHT, MIDDLE].Type = HandleType.Outline;
							Handles[LEFT, BOTTOM].Type = HandleType.Outline;
							Handles[CENTER, BOTTOM].Type = HandleType.Outline;
							Handles[RIGHT, BOTTOM].Type = HandleType.Outline;
						}

						break;

					// Any file type not listed above, including BMP, gets Expand on all eight
					// outer handles.
					default:
						Handles[LEFT, TOP].Type = HandleType.Expand;
						Handles[CENTER, TOP].Type = HandleType.Expand;
						Handles[RIGHT, TOP].Type = HandleType.Expand;
						Handles[LEFT, MIDDLE].Type = HandleType.Expand;
						Handles[RIGHT, MIDDLE].Type = HandleType.Expand;
						Handles[LEFT, BOTTOM].Type = HandleType.Expand;
						Handles[CENTER, BOTTOM].Type = HandleType.Expand;
						Handles[RIGHT, BOTTOM].Type = HandleType.Expand;
						break;
			}
		}
	}
}
