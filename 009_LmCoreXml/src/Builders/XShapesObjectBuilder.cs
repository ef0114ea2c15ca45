/*
 * Builds the shapes XML element from a CustomShapeObject. It adds the id, general,
 * position/rotation and laser-correction parts, then one child for each enabled shape element in
 * list order. Each shape element gets its own section. An XShapesObjectDefResolver created from
 * that element's ShapeType maps the generic keys to definitions for that type. Keys passed with
 * false are dropped when the resolver has no definition for them. The dash keys are passed with
 * true and must resolve for every shape type.
 */
using System;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;

// ReSharper disable RedundantStringFormatCall
namespace LmCore.Xml.Builders
{
	/// <summary>
	/// <see cref="XShapesObjectBuilder"/>クラスは、<see cref="CustomShapeObject"/>型から
	/// XMLファイルのデータを生成する機能．
	/// </summary>
	internal class XShapesObjectBuilder : XMarkObjectBuilder
	{
		protected override XElement Build( MarkingObjectBase obj )
		{
			switch ( obj ) {
				case CustomShapeObject sObj: {
					return Build( sObj );
				}
			}

			throw new NotSupportedException( "指定した印字オブジェクトはサポートしていません。" );
		}

		/// <summary>
		/// The object's section stays open while each shape element opens its own, since those
		/// sections wrap different components.
		/// </summary>
		private XElement Build( CustomShapeObject obj )
		{
			using ( var sct = BeginBuild( obj ) ) {
				var ret = XMarkDataBuilder.Build( XShapesObjectDef.ShapesObject );
				ret.AddIfNotNull( sct.Build( XMarkObjectDef.Id ) );
				ret.AddIfNotNullOrEmpty( BuildGeneral( sct ) );
				ret.AddIfNotNullOrEmpty( BuildPositionRotation( sct ) );
				ret.AddIfNotNullOrEmpty( BuildLaserCorrection( sct ) );
				foreach ( var shapeElem in obj.Elements ) {
					ret.AddIfNotNullOrEmpty( BuildShapeElement( shapeElem ) );
				}

				return ret;
			}
		}

		/// <summary>
		/// The X and Y offsets use shapes-specific definitions, while rotation uses the shared
		/// mark-object definition.
		/// </summary>
		protected override XElement BuildPositionRotation( XMarkDataBuilder.XMarkDataBuildSection sct )
		{
			var re = XMarkDataBuilder.Build( XMarkObjectDef.PositionRotation );
			// The true argument is throwOnNullDef, not shouldSkipDefaultValue, so default values
			// are still written.
			re.AddIfNotNull( sct.Build( XShapesObjectDef.PositionRotation_XOffset, true ) );
			re.AddIfNotNull( sct.Build( XShapesObjectDef.PositionRotation_YOffset, true ) );
			re.AddIfNotNull( sct.Build( XMarkObjectDef.PositionRotation_RotationAngle, true ) );
			return re;
		}

		private XElement BuildShapeElement( CustomShapeElement shapeElem )
		{
			// Disabled elements produce null, and they do not appear in the output.
			if ( !shapeElem.IsEnabled ) {
				return null;
			}

			using ( var sct = BeginBuild( shapeElem ) ) {
				var resolver = new XShapesObjectDefResolver( shapeElem.ShapeType );
				var ret = XMarkDataBuilder.Build( XShapesObjectDef.ShapeElement );
				ret.AddIfNotNull( sct.Build( XShapesObjectDef.ShapeElement_Id ) );
				ret.AddIfNotNull( sct.Build( XShapesObjectDef.ShapeElement_Type ) );
				// With false, a coordinate that has no definition for this shape type is skipped
				// instead of throwing.
				ret.AddIfNotNull( sct.Build( resolver, XShapesObjectDef.ShapeElement_XPositionOfStartPoint, false ) );
				ret.AddIfNotNull( sct.Build( resolver, XShapesObjectDef.ShapeElement_YPositionOfStartPoint, false ) );
				ret.AddIfNotNull( sct.Build( resolver, XShapesObjectDef.ShapeElement_XPositionOfEndPoint, false ) );
				ret.AddIfNotNull( sct.Build( resolver, XShapesObjectDef.ShapeElement_YPositionOfEndPoint, false ) );
				ret.AddIfNotNull( sct.Build( resolver, XShapesObjectDef.ShapeElement_XPositionOfCenter, false ) );
				ret.AddIfNotNull( sct.Build( resolver, XShapesObjectDef.ShapeElement_YPositionOfCenter, false ) );
				ret.AddIfNotNull( sct.Build( resolver, XShapesObjectDef.ShapeElement_Radius, false ) );
				ret.AddIfNotNull( sct.Build( resolver, XShapesObjectDef.ShapeElement_Direction, false ) );
				ret.AddIfNotNull( sct.Build( resolver, XShapesObjectDef.ShapeElement_Angle, false ) );
				// With true, a missing dash definition for the shape type throws
				// ArgumentNullException.
				ret.AddIfNotNull( sct.Build( resolver, XShapesObjectDef.ShapeElement_DashLine, true ) );
				ret.AddIfNotNull( sct.Build( resolver, XShapesObjectDef.ShapeElement_DashLength, true ) );
				ret.AddIfNotNull( sct.Build( resolver, XShapesObjectDef.ShapeElement_GapLength, true ) );
				return ret;
			}
		}
	}
}
