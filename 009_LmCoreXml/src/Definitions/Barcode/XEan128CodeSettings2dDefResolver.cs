/*
 * Builds the definition map for the 2D part of an Ean128 composite code, picking a list by
 * CompositeCodeType. Each list yields (out2d, orig) pairs, and the map is keyed by out2d.XmlName
 * with orig as the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions.Barcode {
	/// <summary>
	/// Ean128 2次元コード固有メンバ要素定義
	/// </summary>
	internal class XEan128CodeSettings2dDefResolver : XDefResolver {
		/// <summary>
		/// Passes a delegate that captures codeType, not a built map. An unsupported type therefore
		/// throws only when that delegate runs.
		/// </summary>
		public XEan128CodeSettings2dDefResolver(EANCodeObject.CompositeCodeType codeType)
			: base(() => CreateDefs(codeType)) {
		}

		/// <summary>
		/// 定義リストを作成する
		/// </summary>
		static IDictionary<string, XPropertyDef> CreateDefs(EANCodeObject.CompositeCodeType codeType) {
			switch (codeType) {
				case EANCodeObject.CompositeCodeType.CCA_CCB:
					// ToDictionary throws ArgumentException on a repeated out2d.XmlName, so each
					// list must yield distinct output names.
					return CreateForCCA_CCB().ToDictionary(i => i.out2d.XmlName, i => i.orig);

				case EANCodeObject.CompositeCodeType.CCC:
					return CreateForCCC().ToDictionary(i => i.out2d.XmlName, i => i.orig);

				case EANCodeObject.CompositeCodeType.None:
					return CreateForNone().ToDictionary(i => i.out2d.XmlName, i => i.orig);

				default:
					throw new NotSupportedException("指定した合成シンボルタイプはサポートしていません。");
			}
		}

		/// <summary>
		/// Yields nothing, so None produces an empty map rather than an exception.
		/// </summary>
		static IEnumerable<(XPropertyDef out2d, XPropertyDef orig)> CreateForNone() {
			yield break;
		}

		static IEnumerable<(XPropertyDef out2d, XPropertyDef orig)> CreateForCCA_CCB() {
			yield return Create(XEan128ObjectDef.CodeSettings2d_RowHeightToModuleWidthRatio);
			// The CCC list passes CompositeRowsCCC for this same definition instead.
			yield return Create(XEan128ObjectDef.CodeSettings2d_NumberOfRows,
				"CompositeRows");
			yield return Create(XEan128ObjectDef.CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio);
			yield return Create(XEan128ObjectDef.CodeSettings2d_SeparatorHeightToModuleWidthRatio);
		}

		/// <summary>
		/// Eight entries: the four from CCA_CCB plus column count, row minimisation, error
		/// correction level and a vertical quiet zone ratio.
		/// </summary>
		static IEnumerable<(XPropertyDef out2d, XPropertyDef orig)> CreateForCCC() {
			yield return Create(XEan128ObjectDef.CodeSettings2d_RowHeightToModuleWidthRatio);
			yield return Create(XEan128ObjectDef.CodeSettings2d_NumberOfColumns);
			yield return Create(XEan128ObjectDef.CodeSettings2d_MinimizeNumberOfRows);
			yield return Create(XEan128ObjectDef.CodeSettings2d_NumberOfRows,
				"CompositeRowsCCC");
			yield return Create(XEan128ObjectDef.CodeSettings2d_ErrorCorrectionLevel);
			yield return Create(XEan128ObjectDef.CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio);
			yield return Create(XEan128ObjectDef.CodeSettings2d_VerticalQuietZoneToModuleWidthRatio);
			yield return Create(XEan128ObjectDef.CodeSettings2d_SeparatorHeightToModuleWidthRatio);
		}
	}
}
