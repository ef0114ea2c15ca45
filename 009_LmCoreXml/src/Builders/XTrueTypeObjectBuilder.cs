/*
 * Builds the TrueType object element from one section, adding the id, general, character-format,
 * position/rotation and laser-correction parts in that order.
 */
using System;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Builders
{
	internal class XTrueTypeObjectBuilder : XMarkObjectBuilder
	{
		/// <summary>
		/// Any marking object other than a TrueTypeObject raises NotSupportedException.
		/// </summary>
		protected override XElement Build( MarkingObjectBase obj )
		{
			switch ( obj ) {
				case TrueTypeObject tObj: {
					return Build( tObj );
				}
			}

			throw new NotSupportedException( "指定した印字オブジェクトはサポートしていません。" );
		}

		private XElement Build( TrueTypeObject obj )
		{
			using ( var sct = BeginBuild( obj ) ) {
				var ret = XMarkDataBuilder.Build( XTrueTypeObjectDef.TrueTypeObject );
				ret.AddIfNotNull( sct.Build( XMarkObjectDef.Id ) );
				ret.AddIfNotNullOrEmpty( BuildGeneral( sct ) );
				ret.AddIfNotNullOrEmpty( BuildCharacterFormat( sct ) );
				ret.AddIfNotNullOrEmpty( BuildPositionRotation( sct ) );
				ret.AddIfNotNullOrEmpty( BuildLaserCorrection( sct ) );
				return ret;
			}
		}

		private XElement BuildCharacterFormat( XMarkDataBuilder.XMarkDataBuildSection sct )
		{
			var ret = XMarkDataBuilder.Build( XTrueTypeObjectDef.CharacterFormat );
			// The character format holds only the graphic file entry; true is throwOnNullDef, so
			// defaults are written.
			ret.AddIfNotNullOrEmpty( sct.Build( XTrueTypeObjectDef.CharacterFormat_GraphicTtdFile, true ) );
			return ret;
		}
	}
}
