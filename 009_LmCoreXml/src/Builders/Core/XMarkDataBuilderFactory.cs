/*
 * Maps category XML names to builder instances, matching names without regard to case. Each
 * category is registered once in the constructor. Create returns that same shared instance on
 * every call, so builders keep per-build state only within a single Build call.
 */
using System;
using System.Collections.Generic;
using LmCore.Utility;
using LmCore.Xml.Builders.Barcode;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Builders.Core
{
	/// <summary>
	/// <see cref="XMarkDataBuilderFactory"/> クラス，XMLファイル生成の機能を提供する．
	/// </summary>
	internal class XMarkDataBuilderFactory
	{
		private readonly IDictionary<string, XMarkDataBuilder> _builders;

		internal XMarkDataBuilderFactory()
		{
			// Dictionary.Add throws on a duplicate name, so two definitions that share an XmlName,
			// even differing only in case, fail construction.
			void addItem( XCategoryDef def, XMarkDataBuilder parser ) => _builders.Add( def.XmlName, parser );
			// The dictionary must exist before the first addItem call, because the local function
			// writes into this field.
			_builders = new Dictionary<string, XMarkDataBuilder>( StringComparer.OrdinalIgnoreCase );
			addItem( XMarkFileDef.MarkFile, new XMarkFileBuilder() );
			addItem( XFileSettingsDef.FileSettings, new XFileSettingsBuilder() );
			addItem( XLaserSettingsDef.LaserSettings, new XLaserSettingsBuilder() );
			addItem( XFlyingSettingsDef.FlyingSettings, new XFlyingSettingsBuilder() );
			addItem( XCameraSettingsDef.CameraSettings, new XCameraSettingsBuilder() );
			addItem( XFunctionSettingsDef.FunctionSettings, new XFunctionSettingsBuilder() );
			addItem( XModel3DSettingsDef.Model3DSettings, new XModel3DSettingsBuilder() );
			addItem( XObjectSettingsDef.ObjectSettings, new XObjectSettingsBuilder() );
			// Barcode objects are registered to a selector instead of a single barcode builder.
			addItem( XBarcodeObjectDef.BarcodeObject, new XBarcodeObjectBuilderSelector() );
			addItem( XCharacterObjectDef.CharacterObject, new XCharacterObjectBuilder() );
			addItem( XGraphicObjectDef.GraphicObject, new XGraphicObjectBuilder() );
			addItem( XPointRadiationObjectDef.PointRadiationObject, new XPointRadiationObjectBuilder() );
			addItem( XShapesObjectDef.ShapesObject, new XShapesObjectBuilder() );
			addItem( XTrueTypeObjectDef.TrueTypeObject, new XTrueTypeObjectBuilder() );
		}

		internal virtual XMarkDataBuilder Create( XCategoryDef def )
		{
			ThrowIf.Null( def, nameof( def ) );
			// An unregistered name raises NotSupportedException rather than a
			// KeyNotFoundException.
			if ( !_builders.ContainsKey( def.XmlName ) ) {
				throw new NotSupportedException( "不明な要素名です。" );
			}

			return _builders[def.XmlName];
		}
	}
}
