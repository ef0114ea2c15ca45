/*
 * Turns a text marking object or a lookup text object into one XML character object element. Build
 * chooses the path by the object's runtime type, and both kinds go through BuildCharacterObject.
 * That method opens a build section for the object and adds, in order, the id, a type value, and
 * the general, character format, position/rotation and laser correction groups. The format and
 * position groups build a resolver from the object's runtime type and pass it to each section
 * build call, so the definition lookup can depend on which kind is being written. Any other object
 * type raises NotSupportedException, both in Build and in ResolveTypeValue.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;
using LmCore.Xml.Utilities;
using System;
using System.Xml.Linq;

namespace LmCore.Xml.Builders
{
    /// <summary>
    /// XMLの文字列オブジェクト要素を構築するクラスです。
    /// </summary>
    internal class XCharacterObjectBuilder : XMarkObjectBuilder
    {
        /// <summary>
        /// 構築したXMLの要素を返します。
        /// </summary>
        /// <param name="obj">構築対象の印字オブジェクト</param>
        /// <returns>構築したXMLの要素</returns>
        protected override XElement Build(MarkingObjectBase obj)
        {
            // Only TextObject and LookupTextObject are accepted, and both take the same path; what
            // differs between them is left to ResolveTypeValue and the type-based resolvers.
            switch (obj)
            {
                case TextObject txt: return BuildCharacterObject(txt);
                case LookupTextObject lup: return BuildCharacterObject(lup);
            }

            // Also reached when obj is null, because a null value matches no type pattern in the
            // switch.
            throw new NotSupportedException("指定した印字オブジェクトはサポートしていません。");
        }

        /// <summary>
        /// XMLの文字オブジェクト要素を構築して返します。
        /// </summary>
        /// <param name="obj">構築対象の文字列印字オブジェクト</param>
        /// <returns>構築したXMLの要素</returns>
        private XElement BuildCharacterObject(MarkingObjectBase obj)
        {
            // The section is disposed when the using block ends, so every sct.Build call for this
            // object must happen inside it, including those in the helper methods that receive
            // sct.
            using (var sct = BeginBuild(obj))
            {
                // The root element is created first and children are appended in the order below,
                // which fixes their order in the output.
                var element = Build(XCharacterObjectDef.CharacterObject);

                element.AddIfNotNull(sct.Build(XMarkObjectDef.Id));
                // The type value is taken from the section's component: for example, a TextObject
                // gives TypeValue_Direct and a LookupTextObject gives TypeValue_Reference.
                element.AddIfNotNull(Build(XCharacterObjectDef.Type, value: ResolveTypeValue(sct.GetComponent<MarkingObjectBase>())));
                element.AddIfNotNullOrEmpty(BuildGeneral(sct));
                element.AddIfNotNullOrEmpty(BuildCharacterFormat(sct));
                element.AddIfNotNullOrEmpty(BuildPositionRotation(sct));
                element.AddIfNotNullOrEmpty(BuildLaserCorrection(sct));

                return element;
            }
        }

        /// <summary>
        /// XMLの文字列フォーマット要素を構築して返します。
        /// </summary>
        /// <returns>構築したXMLの要素</returns>
        private XElement BuildCharacterFormat(XMarkDataBuildSection sct)
        {
            // The resolver is built from the runtime type of the section's component and is passed
            // to every entry below.
            var resolver = new XCharacterObjectDefResolver(sct.GetComponent<MarkingObjectBase>().GetType());
            var element = Build(XCharacterObjectDef.CharacterFormat);

            // Only the text and the two applied string numbers pass required: false; the remaining
            // format entries use the default for that parameter.
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_Text, required: false));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_AppliedCharacterStringsFirstStringNo, required: false));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_AppliedCharacterStringsLastStringNo, required: false));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_Font));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_CharacterArrangement));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_HorizontalAlignment));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_VerticalAlignment));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_CharacterSpacingType));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_CharacterHeight));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_CharacterWidth));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_CharacterSpacing));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_CharacterStringWidth));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_ArcRadius));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_CharacterSpacingAngle));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_ArcAngle));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_LinefeedSpacing));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_SpaceWidth));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.CharacterFormat_BoldLineWidth));

            return element;
        }

        /// <summary>
        /// XMLの位置と回転角度の要素を構築して返します。
        /// </summary>
        /// <returns>構築したXMLの要素</returns>
        protected override XElement BuildPositionRotation(XMarkDataBuildSection sct)
        {
            // Overrides the base position group so that every entry, including the shared X, Y and
            // rotation entries, is looked up through the resolver for the object's type.
            var resolver = new XCharacterObjectDefResolver(sct.GetComponent<MarkingObjectBase>().GetType());
            var element = Build(XMarkObjectDef.PositionRotation);

            element.AddIfNotNull(sct.Build(resolver, XMarkObjectDef.PositionRotation_XPosition));
            element.AddIfNotNull(sct.Build(resolver, XMarkObjectDef.PositionRotation_YPosition));
            element.AddIfNotNull(sct.Build(resolver, XMarkObjectDef.PositionRotation_RotationAngle));
            // The centre positions and start angle come from XCharacterObjectDef rather than
            // XMarkObjectDef and are written after the three common entries.
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.PositionRotation_CenterXPosition));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.PositionRotation_CenterYPosition));
            element.AddIfNotNull(sct.Build(resolver, XCharacterObjectDef.PositionRotation_StartAngle));

            return element;
        }

        /// <summary>
        /// 型の違いを解決して XML に対応する値を返します。
        /// </summary>
        /// <param name="obj">印字オブジェクト</param>
        /// <returns>XML に対応する値</returns>
        private static string ResolveTypeValue(MarkingObjectBase obj)
        {
            // Accepts the same two types as Build, so any object that passed the check in Build
            // always gets a type value here.
            switch (obj)
            {
                case TextObject _: return XCharacterObjectDef.TypeValue_Direct;
                case LookupTextObject _: return XCharacterObjectDef.TypeValue_Reference;
            }

            throw new NotSupportedException("指定した印字オブジェクトはサポートしていません。");
        }
    }
}
