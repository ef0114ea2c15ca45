using System;

namespace LmCore.MarkingData
{
	/// <summary>ロゴファイルのロゴファイル種類を表現する値</summary>
	[Serializable]
	public enum LogoFileType : byte
	{
		/// <summary>ベクトル変換ロゴ</summary>
		VEC,

		/// <summary>DXFロゴ</summary>
		DXF,

		/// <summary>HPGLロゴ</summary>
		HPGL,

		/// <summary>BMP（ビットマップ）ロゴ</summary>
		BMP,

		/// <summary>JPG（ビットマップ）ロゴ</summary>
		JPG,

		/// <summary>TrueType data, which needs no vector conversion</summary>
		TTD,

		/// <summary>Unknown file type</summary>
		UNKNOWN,

		/// <summary>Binary logo.</summary>
		Binary,

		/// <summary>CSV logo.</summary>
		CSV,

		/// <summary>System logo.</summary>
		System,
	}
}
