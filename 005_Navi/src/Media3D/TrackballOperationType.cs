namespace Navi.Media3D
{
	/// <summary>
	/// トラックボール操作種別
	/// </summary>
	public enum TrackballOperationType
	{
		/// <summary>
		/// なし
		/// </summary>
		None,
		/// <summary>
		/// ズームイン
		/// </summary>
		ZoomIn,
		/// <summary>
		/// ズームアウト
		/// </summary>
		ZoomOut,
		/// <summary>
		/// 全体収まるよう拡大縮小
		/// </summary>
		FitToAll,
		/// <summary>
		/// すべてのワーク収まるよう拡大縮小
		/// </summary>
		FitToWorks,
		/// <summary>
		/// 現在のワーク収まるよう拡大縮小
		/// </summary>
		FitToWork,
		/// <summary>
		/// XY平面
		/// </summary>
		RotateToXyPlane,
		/// <summary>
		/// YZ平面
		/// </summary>
		RotateToYzPlane,
		/// <summary>
		/// XZ平面
		/// </summary>
		RotateToXzPlane,
		/// <summary>
		/// 平行移動
		/// </summary>
		Translate,
		/// <summary>
		/// 回転
		/// </summary>
		Rotate,
	}
}
