/*
 * Registers one parser instance for each top-level XML category, keyed by the category's XML name,
 * and returns it on request. Lookup ignores case, so names differing only in letter case reach the
 * same parser. Create returns the same instance each time, so its per-call state is shared by all
 * callers.
 */
using System;
using System.Collections.Generic;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Parsers.Barcode;

namespace LmCore.Xml.Parsers.Core
{
    internal class XMarkDataParserFactory
    {
        internal XMarkDataParserFactory()
        {
            // ネスト クラスにして隠蔽化を目指したが、ネスト クラスにすると分かりにくくなるため、断念。
            // → 見えないところに書いてあるよりはまし。
            void addItem(XCategoryDef def, XMarkDataParser parser)
            {
                this._parsers.Add(def.XmlName, parser);
            }

            // Must run before the addItem calls below; the local function reads _parsers only when
            // it is called.
            this._parsers = new Dictionary<string, XMarkDataParser>(StringComparer.OrdinalIgnoreCase);

            // マーキング データ全体
            addItem(XMarkFileDef.MarkFile, new XMarkFileParser());
            // ファイル設定
            addItem(XFileSettingsDef.FileSettings, new XFileSettingsParser());
            // レーザー設定
            addItem(XLaserSettingsDef.LaserSettings, new XLaserSettingsParser());
            // フライング設定
            addItem(XFlyingSettingsDef.FlyingSettings, new XFlyingSettingsParser());
            // カメラ設定
            addItem(XCameraSettingsDef.CameraSettings, new XCameraSettingsParser());
            // 機能セレクト設定
            addItem(XFunctionSettingsDef.FunctionSettings, new XFunctionSettingsParser());
            // 3D FORM設定
            addItem(XModel3DSettingsDef.Model3DSettings, new XModel3DSettingsParser());
            // マーキング設定
            addItem(XObjectSettingsDef.ObjectSettings, new XObjectSettingsParser());

            // BarcodeObject
            addItem(XBarcodeObjectDef.BarcodeObject, new XBarcodeObjectParserSelector());

            // CharacterObject
            addItem(XCharacterObjectDef.CharacterObject, new XCharacterObjectParser());

            // GraphicObject
            addItem(XGraphicObjectDef.GraphicObject, new XGraphicObjectParser());

            // PointRadiationObject
            addItem(XPointRadiationObjectDef.PointRadiationObject, new XPointRadiationObjectParser());

            // ShapesObject
            addItem(XShapesObjectDef.ShapesObject, new XShapesObjectParser());

            // TrueTypeObject
            addItem(XTrueTypeObjectDef.TrueTypeObject, new XTrueTypeObjectParser());
        }

        internal virtual XMarkDataParser Create(XCategoryDef def)
        {
            ThrowIf.Null(def, nameof(def));

            // An element name with no registered parser raises NotSupportedException rather than
            // returning null.
            if (!this._parsers.ContainsKey(def.XmlName))
            {
                throw new NotSupportedException("不明な要素名です。");
            }

            return this._parsers[def.XmlName];
        }

        private readonly IDictionary<string, XMarkDataParser> _parsers;
    }
}
