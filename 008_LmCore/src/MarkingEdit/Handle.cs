using System.Drawing;

namespace LmCore.MarkingEdit
{
	/// <summary>
	///     トラッカのハンドルです。
	/// </summary>
	public class Handle : System.ICloneable
	{
		#region 定数

		/// <summary>ハンドルの一辺のサイズ(ピクセル)です。</summary>
		internal const int SizePx = 16;

		#endregion

		#region メンバ変数

		/// <summary>ハンドルの位置 (TCS 座標)</summary>
		private Point position;

		/// <summary>ハンドルの形状</summary>
		private HandleType type;

		/// <summary>ハンドルを管理しているトラッカー</summary>
		private readonly TrackerBase owner;

		/// <summary>
		/// Every constructor leaves this false. Only the IsRotateCenter setter changes it, which
		/// LogoTracker does for its centre handle.
		/// </summary>
		private bool isRotateCenter;

		/// <summary>
		/// Every constructor leaves this false, so CanSelect reads false until it is set.
		/// </summary>
		private bool canSelect;

		/// <summary>ハンドルのレイアウトタイプ(回転ハンドルが対象かどうかを決定する)</summary>
		private readonly HandleLayoutType layoutType;

		/// <summary>関数DrawHandleで使用して、ハンドルを描画するマージンを保持するメンバ変数です。</summary>
		private int drawingMargin;

		/// <summary>移動ハンドルの場合のベース座標</summary>
		private Point _basePosition;

		/// <summary>
		/// ロゴ(画像)の回転角度
		/// </summary>
		private double? _imageRotateAngle;

		#endregion

		#region 構築/消滅

		/// <summary>
		///     新しいハンドル クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="position">ハンドルの位置 (TCS 座標)</param>
		/// <param name="owner">複写元</param>
		public Handle(Point position, TrackerBase owner) : this(position, owner, HandleType.Expand)
		{
		}

		/// <summary>
		///     新しいハンドル クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="position">ハンドルの位置 (TCS 座標)</param>
		/// <param name="owner">複写元</param>
		/// <param name="type">ハンドルの形状</param>
		public Handle(Point position, TrackerBase owner, HandleType type)
		{
			this.type = type;
			// Position must be assigned before BasePosition copies it below, so both start out
			// equal. BasePosition is virtual, so a derived override already runs here, before the
			// derived constructor body.
			this.position = position;
			this.owner = owner;

			// 移動ハンドルの場合のベース座標を設定
			BasePosition = this.position;
		}

		/// <summary>
		///     新しいハンドル クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="position">ハンドルの位置 (TCS 座標)</param>
		/// <param name="owner">複写元</param>
		/// <param name="layoutType">ハンドルのレイアウトタイプ</param>
		/// <param name="type">ハンドルの形状</param>
		public Handle(Point position, TrackerBase owner, HandleLayoutType layoutType, HandleType type = HandleType.Expand)
				: this(position, owner, type)
		{
			// The other constructors leave this readonly field at the enum's default value.
			this.layoutType = layoutType;
		}

		#endregion

		#region 公開プロパティ

		/// <summary>
		///     取得/設定：    ハンドルの形状を取得または設定します。
		/// </summary>
		/// <value>ハンドルのタイプ。</value>
		public HandleType Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		///     ハンドルのレイアウトタイプを取得します。
		/// </summary>
		/// <value>ハンドルのレイアウトタイプ</value>
		public HandleLayoutType LayoutType
		{
			get { return layoutType; }
		}

		/// <summary>
		///     回転中心の計算に含めるか否かを指定します。(回転中心は、次文字列の中でハンドルタイプがExpandのものが対象)
		/// </summary>
		public bool IsRotateCenter
		{
			get { return isRotateCenter; }
			set { isRotateCenter = value; }
		}

		/// <summary>
		///     選択可能か否かを指定します。
		/// </summary>
		public bool CanSelect
		{
			get { return canSelect; }
			set { canSelect = value; }
		}

		#endregion

		#region 内部プロパティ

		/// <summary>
		///     ハンドルを管理しているトラッカー
		/// </summary>
		internal TrackerBase Owner
		{
			get { return owner; }
		}

		/// <summary>
		///     取得/設定：    ハンドルの位置を取得または設定します。
		/// </summary>
		/// <value>ハンドルの位置 (TCS座標)。</value>
		internal virtual Point Position
		{
			get { return position; }
			set { position = value; }
		}

		/// <summary>
		///     取得/設定：    ハンドルの基準位置を取得または設定します。
		/// </summary>
		/// <value>ハンドルの位置 (TCS座標)。</value>
		internal virtual Point BasePosition
		{
			get { return _basePosition; }
			set { _basePosition = value; }
		}

		/// <summary>
		///     取得/設定：ハンドルを描画する際のマージンを取得または設定します。
		/// </summary>
		/// <value>マージン</value>
		internal int DrawingMargin
		{
			get { return drawingMargin; }
			set { drawingMargin = value; }
		}

		/// <summary>
		/// 取得/設定：ロゴ(画像)の回転角度を取得または設定します。
		/// </summary>
		/// <value>
		/// ロゴ(画像)の回転角度(度)
		/// </value>
		internal double? ImageRotateAngle
		{
			get { return _imageRotateAngle; }
			set { _imageRotateAngle = value; }
		}

		#endregion

		#region 内部関数

		/// <summary>
		///     指定のハンドルが指定のマウスカーソル位置にあるかどうか検索します。
		/// </summary>
		/// <param name="tcsMouse">マウスカーソルのトラッカ座標</param>
		/// <param name="umPerPx">「１ｐｘ当たりの長さ」（微小　（＝上限サイズを考慮しない。ハンドルは常にサイズ固定のため））</param>
		/// <returns>マウスが指定のハンドルに接しているか?</returns>
		internal bool SelectHandle(Point tcsMouse, double umPerPx)
		{
			double x = this.Position.X;
			double y = this.Position.Y;
			// f is half the hit length, so the hit area is a square of that length centred on
			// Position, whatever the drawn size. Example: hit length 20 at (100, 50) gives x
			// 90..110 and y 40..60.
			double f = TrackerHitTest.CalcHandleHitLength(umPerPx) / 2.0;
			double left = x - f;
			double right = x + f;
			double bottom = y + f;
			double top = y - f;

			// All four edges count as hits.
			return left <= tcsMouse.X && tcsMouse.X <= right && top <= tcsMouse.Y &&
					tcsMouse.Y <= bottom;
		}

		#endregion

		#region 再定義メソッド

		/// <summary>「形状 + ", " + レイアウトタイプ」のフォーマットで表現した文字列を返します。</summary>
		/// <returns>「形状の列挙体名」+「, 」+「レイアウトタイプの列挙体名」のフォーマット。</returns>
		public override string ToString()
		{
			return Type.ToString() + ", " + LayoutType.ToString();
		}

		/// <summary>ハンドルインスタンスをシャロー コピーして返します。</summary>
		/// <returns>インスタンスのシャローコピー。</returns>
		public object Clone()
		{
			// The copy shares the same Owner reference, while position and base position are
			// copied as values.
			return MemberwiseClone();
		}

		#endregion
	}
}
