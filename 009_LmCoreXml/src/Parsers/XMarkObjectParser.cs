/*
 * Two parsers live here. The abstract object parser requires its Parameter to be an ObjectGroup
 * and stores it in Context.CurrentObjGroup while the derived Parse(element, group) runs. It clears
 * the group afterwards, even on failure. Its protected helpers read the object ID, general items,
 * position and rotation, and laser corrections into a parse section, and the ID helper rejects IDs
 * already used in the current group. The 3D settings parser needs Context.FuncLimChecker and
 * Context.MarkFile to be set already. It rejects the block unless 3D is allowed and the file is in
 * 3D mode, then builds one shape per Shape3D item and adds each to the mark file.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Parsers.Core;
using LmCore.Xml.Utilities;
using System;
using System.Linq;
using System.Xml.Linq;

namespace LmCore.Xml.Parsers
{
    /// <summary>
    /// .markのXMLに含まれるオブジェクトを解釈するためのクラスです。
    /// </summary>
    internal abstract class XMarkObjectParser : XMarkDataParser
    {
        #region メンバ

        /// <summary>
        /// 解釈を開始します。
        /// ※ 派生クラスでこのメソッッドをオーバーライドしないで下さい。
        ///    代わりに Parse の新しいオーバーロードでの解釈を実装して下さい。
        /// </summary>
        protected override void Parse(XElement element)
        {
            // A null Parameter and a non-ObjectGroup Parameter both fall through to the exception
            // below.
            var tempGroup = this.Parameter;
            if (tempGroup != null)
            {
                // オブジェクトは、最上位のオブジェクトのグループに追加することとなる。
                if (tempGroup is ObjectGroup group)
                {
                    try
                    {
                        // ParseObjectNo reads CurrentObjGroup, so the helpers only work when
                        // called from within the derived Parse.
                        this.Context.CurrentObjGroup = group;
                        this.Parse(element, group); //「派生への」委譲
                    }
                    finally
                    {
                        // Clearing in finally means a failed object parse does not leave its group
                        // set for the next parse.
                        this.Context.CurrentObjGroup = null;
                    }

                    // Returning here skips the exception, which is reached only when no
                    // ObjectGroup was given.
                    return;
                }
            }

            throw new NotImplementedException("追加対象のオブジェクトグループが指定されていません。");
        }

        /// <summary>
        /// 解釈を開始します。
        /// </summary>
        /// <param name="element">解釈対象の要素</param>
        /// <param name="targetGroup">オブジェクトが属するべき、派生の元になったオブジェクトのグループ。</param>
        protected abstract void Parse(XElement element, ObjectGroup targetGroup);

        #endregion

        #region 保護メソッド

        /// <summary>
        /// オブジェクトＮｏを解釈します。
        /// </summary>
        /// <param name="element">解釈対象の要素</param>
        /// <param name="sct">解釈セクション</param>
        protected void ParseObjectNo(XElement element, XMarkDataParseSection sct)
        {
            // The object ID comes from an attribute of the object element, not from a child
            // element.
            XAttributeDef def = XMarkObjectDef.Id;
            var attribute = ParsingElementResolver.FindAttribute(element, def); // オブジェクト要素のＩＤ属性を解釈

            // オブジェクトＩＤのプロパティの値を設定。但し、型チェック、UIFromToプロパティ設定（UIの値が“フィジカル値”に更新される。）を無効にするためにＩＤプロパティについ　　　　　　　　　　　
            // ては独自に型チェック、プロパティ設定を行うこととする。
            sct.ParseAndSetValue(attribute, def, false);
            // The component already holds the ID parsed on the line above. It is compared with the
            // objects FindObjects yields from the current group, and a match raises
            // DuplicateUniqueData on the object element.
            var obj = sct.GetComponent<MarkingObjectBase>();

            // ※ オブジェクトＩＤが他のオブジェクトと重複していないかどうかの判定処理。
            if (Context.CurrentObjGroup.FindObjects(o => o.ID == obj.ID).Any())
            {
                // オブジェクトＩＤが重複している時エラー
                throw element.CreateException(XMarkDataParseError.DuplicateUniqueData);
            }
        }

        /// <summary>
        /// 一連の汎用項目を解釈します。
        /// </summary>
        /// <param name="element">解釈対象の要素</param>
        /// <param name="sct">解釈セクション</param>
        protected void ParseGeneral(XElement element, XMarkDataParseSection sct)
        {
            // A null element returns at once and leaves the section's values as they were; the
            // other helpers handle null the same way.
            if (element == null)
                return;

            var loader = new ParsingElementLoader(element);
            loader.Load(XMarkObjectDef.General_LayerNo);
            loader.Load(XMarkObjectDef.General_ObjectName);
            loader.Load(XMarkObjectDef.General_MarkingOnOff);
            loader.Load(XMarkObjectDef.General_GuideLaserDisplay);
            // All four child elements are loaded before one validation call, and only then are
            // values set.
            loader.ValidateElements();

            sct.ParseAndSetValue(loader, XMarkObjectDef.General_LayerNo, false);
            sct.ParseAndSetValue(loader, XMarkObjectDef.General_ObjectName, false);
            sct.ParseAndSetValue(loader, XMarkObjectDef.General_MarkingOnOff, false);
            // Descriptors are read again after layer, name and marking on/off are set, so the
            // guide laser display is parsed against descriptors that reflect those values. Moving
            // it above the refresh would parse it against the earlier descriptors.
            sct.RefreshPropertyDescriptors();
            sct.ParseAndSetValue(loader, XMarkObjectDef.General_GuideLaserDisplay, false);
        }

        /// <summary>
        /// 一連の位置補正関係を解釈します。
        /// </summary>
        /// <param name="element">解釈対象の要素</param>
        /// <param name="sct">解釈セクション</param>
        protected virtual void ParsePositionRotation(XElement element, XMarkDataParseSection sct)
        {
            // The method is virtual, so a derived parser can replace how position and rotation are
            // read; the base version reads X, Y and the rotation angle in that order.
            if (element == null)
                return;

            var loader = new ParsingElementLoader(element);
            loader.Load(XMarkObjectDef.PositionRotation_XPosition);
            loader.Load(XMarkObjectDef.PositionRotation_YPosition);
            loader.Load(XMarkObjectDef.PositionRotation_RotationAngle);
            loader.ValidateElements();

            sct.ParseAndSetValue(loader, XMarkObjectDef.PositionRotation_XPosition, false);
            sct.ParseAndSetValue(loader, XMarkObjectDef.PositionRotation_YPosition, false);
            sct.ParseAndSetValue(loader, XMarkObjectDef.PositionRotation_RotationAngle, false);
        }

        /// <summary>
        /// 一連のレーザー補正を解釈します。
        /// </summary>
        /// <param name="element">解釈対象の要素</param>
        /// <param name="sct">解釈セクション</param>
        protected void ParseLaserCorrection(XElement element, XMarkDataParseSection sct)
        {
            // Power, scan speed and pulse cycle corrections are loaded and set in that fixed
            // order.
            if (element == null)
                return;

            var loader = new ParsingElementLoader(element);
            loader.Load(XMarkObjectDef.LaserCorrection_LaserPowerCorrection);
            loader.Load(XMarkObjectDef.LaserCorrection_ScanSpeedCorrection);
            loader.Load(XMarkObjectDef.LaserCorrection_PulseCycleCorrection);
            loader.ValidateElements();

            sct.ParseAndSetValue(loader, XMarkObjectDef.LaserCorrection_LaserPowerCorrection, false);
            sct.ParseAndSetValue(loader, XMarkObjectDef.LaserCorrection_ScanSpeedCorrection, false);
            sct.ParseAndSetValue(loader, XMarkObjectDef.LaserCorrection_PulseCycleCorrection, false);
        }

        #endregion
    }

    /// <summary>
    /// ３次元サポート設定
    /// </summary>
    internal class XModel3DSettingsParser : XMarkDataParser
    {
        /// <summary>
        /// 解釈を開始する。
        /// </summary>
        protected override void Parse(XElement element)
        {
            // With no element, no shapes are added and the mark file keeps the shapes it already
            // has.
            if (null == element)
                return;

            // ３Ｄサポート機能のないモデル数値が記載（指定されている）されていないか
            // ※ ２次元の場合は次の判定で弾かれるので不要だが、例外処理では判定する。
            if (Context.FuncLimChecker.IsNotSupported(FunctionLimitKeys.FLK_3DMARKING))
                throw element.CreateException(XMarkDataParseError.InconsistentData);

            // The function-limit check above comes first, and both failures are reported as
            // InconsistentData on the settings element.
            if (!Context.MarkFile.Is3DMode())
                throw element.CreateException(XMarkDataParseError.InconsistentData);

            // Shape3D is loaded as a collection keyed by its Id attribute rather than as a single
            // element.
            XCategoryDef cdef = XModel3DSettingsDef.Shape3D;
            var loader = new ParsingElementLoader(element);
            loader.LoadCollection(cdef, XModel3DSettingsDef.Shape3D_Id);
            loader.ValidateElements();

            var elements = loader.GetLoadedItems(cdef);
            foreach (var itemElement in elements)
            {
                // The shape starts with ID 0, and ParseModelNo then overwrites it with the value
                // from the Id attribute.
                int shapeId = 0;
                var shape = new ThreeDimensionalShape(Context.MarkFile, shapeId);
                // The section is disposed before AddDirect, so the shape is added only after all
                // its values have been parsed.
                using (var sct = this.BeginParse(shape)) // ３次元形状単位の解釈セクションここから・・・
                {
                    this.ParseModelNo(itemElement, sct);
                    this.ParseShape(itemElement, sct);
                } // ３次元形状単位の解釈セクションここまで・・・
                // Adding each shape right away lets the next item's duplicate check find it. For
                // example, with two Shape3D items whose Id is 1, the first is added and the second
                // fails with DuplicateUniqueData.
                Context.MarkFile.AddDirect(shape);
            }
        }

        /// <summary>
        /// 機種IDを解釈する。
        /// </summary>
        /// <param name="element">機種ID要素</param>
        /// <param name="sct">データ要素の解釈セクションデータ</param>
        private void ParseModelNo(XElement element, XMarkDataParseSection sct)
        {
            XAttributeDef def = XModel3DSettingsDef.Shape3D_Id;
            var attribute = ParsingElementResolver.FindAttribute(element, def);
            // 機種ＩＤのプロパティの値を設定。但し、型チェック、UIFromToプロパティ設定（UIの値が“フィジカル値”に更新される。）を他のプロパティのように行うと機能限界（集合単位機能サポート数値）
            // の判定に当たってしまう為、独自に型チェック、プロパティ設定を行うこととする。
            sct.ParseAndSetValue(attribute, def, false); // 型チェック＆属性値をプロパティ値へ設定
            // The lookup uses the ID just parsed into the shape and runs before this shape is
            // added, so it only matches shapes added earlier.
            var shape = sct.GetComponent<ThreeDimensionalShape>();
            if (Context.MarkFile.FindShapeByShapeId(shape.ID) != null)
                throw element.CreateException(XMarkDataParseError.DuplicateUniqueData);
        }

        /// <summary>
        /// ３次元サポート設定の３次元形状解析メソッド
        /// </summary>
        /// <param name="element">３次元形状要素</param>
        /// <param name="sct">データ要素の解釈セクションデータ</param>
        private void ParseShape(XElement element, XMarkDataParseSection sct)
        {
            // All sixteen shape children are loaded and validated before any of them is parsed.
            var loader = new ParsingElementLoader(element);
            loader.Load(XModel3DSettingsDef.Shape3D_ModelName);
            loader.Load(XModel3DSettingsDef.Shape3D_Shape);
            loader.Load(XModel3DSettingsDef.Shape3D_Surface);
            loader.Load(XModel3DSettingsDef.Shape3D_DataMapping);
            loader.Load(XModel3DSettingsDef.Shape3D_Length);
            loader.Load(XModel3DSettingsDef.Shape3D_Height);
            loader.Load(XModel3DSettingsDef.Shape3D_Width);
            loader.Load(XModel3DSettingsDef.Shape3D_Diameter);
            loader.Load(XModel3DSettingsDef.Shape3D_TopDiameter);
            loader.Load(XModel3DSettingsDef.Shape3D_BottomDiameter);
            loader.Load(XModel3DSettingsDef.Shape3D_CenterXPosition);
            loader.Load(XModel3DSettingsDef.Shape3D_CenterYPosition);
            loader.Load(XModel3DSettingsDef.Shape3D_CenterZPosition);
            loader.Load(XModel3DSettingsDef.Shape3D_XRotationAngle);
            loader.Load(XModel3DSettingsDef.Shape3D_YRotationAngle);
            loader.Load(XModel3DSettingsDef.Shape3D_ZRotationAngle);
            loader.ValidateElements();

            // 形状値の解釈
            XPropertyDef prop = XModel3DSettingsDef.Shape3D_Shape;
            // The shape type is parsed alone and first, because the resolver built below depends
            // on it.
            sct.ParseAndSetValue(loader, prop, false);
            // After the refresh, the property descriptors reflect the parsed shape type, so the
            // later properties are read against them.
            sct.RefreshPropertyDescriptors(); // 　定義解釈のためディスクリプタ再取得

            // 形状値の解釈結果によって解釈する定義クラスを導出
            var def = new XModel3DSettingsDefResolver(sct.GetComponent<ThreeDimensionalShape>().ShapeType);

            // 形状依存プロパティを解釈
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_ModelName, false);
            // Every remaining property is parsed through the resolver built from the parsed
            // ShapeType, so the definitions used depend on the shape value set above.
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_Surface, false);
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_DataMapping, false);
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_Length, false);
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_Height, false);
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_Width, false);
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_Diameter, false);
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_TopDiameter, false);
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_BottomDiameter, false);
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_CenterXPosition, false);
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_CenterYPosition, false);
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_CenterZPosition, false);
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_XRotationAngle, false);
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_YRotationAngle, false);
            sct.ParseAndSetValue(loader, def, XModel3DSettingsDef.Shape3D_ZRotationAngle, false);
        }
    }
}
