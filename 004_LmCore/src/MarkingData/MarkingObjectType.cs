/*
 * Byte-backed object kinds with explicit codes 3 to 16, so each code stays fixed whatever the
 * member order. Most members have localized display names.
 */
using System;
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
	/// <summary>
	/// オブジェクトタイプを表現する値
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum MarkingObjectType : byte
	{

		/// <summary>
		/// Codes 0 to 2 are unassigned, so a zeroed field or cast byte there holds an unnamed
		/// value.
		/// </summary>
		[LocalizedEnumDisplayName("RES_BasicTextObjectName")]			TEXT			= 3,

		[LocalizedEnumDisplayName("ObjTypeLogoName")]					LOGO			= 4,

		[LocalizedEnumDisplayName("ObjTypeBarName")]					BARCODE			= 5,

		[LocalizedEnumDisplayName("ObjTypeFigureName")]					FIGURE			= 6,

		[LocalizedEnumDisplayName("CompositeFigureName")]				COMPOSITE		= 7,

		/// <summary>
		/// SCRIPT has no display-name attribute, unlike its neighbours.
		/// </summary>
		SCRIPT = 8,

		[LocalizedEnumDisplayName("ObjTypeTrueTypeName")]				TRUETYPE		= 9,

		[LocalizedEnumDisplayName("RES_LookupTextObjectName")]			LOOKUP_TEXT		= 10,

		[LocalizedEnumDisplayName("RES_PointRadiationObjectName")]		POINTRAD		= 11,

		[LocalizedEnumDisplayName("RES_CustomShapeName")]				CUSTOM_SHAPE	= 12,

		/// <summary>QR code, which has no 3D preview vector</summary>
		QR_CODE = 13,

		/// <summary>Shape text.</summary>
		ShapeText = 14,

		/// <summary>Dot code.</summary>
		DotCode = 15,

		/// <summary>Bitmap.</summary>
		Bitmap = 16,
    }
}
