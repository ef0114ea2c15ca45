/*
 * Base for parsers that turn XML elements into objects through property descriptors. Parse binds
 * Context and Parameter for one call, the subclass's Parse does the work, and both are cleared
 * afterwards, so helpers that read Context only work during that call. The helpers look up a
 * descriptor by name, convert the XML value with XMarkDataPropertyParser and write it to the
 * component, using reflection on read-only properties only when asked. XMarkDataParseSection
 * bundles a component with its current descriptors so subclasses need not pass them on each call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using LmCore.Utility;
using LmCore.Xml.ConverterProxies;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Parsers.Core
{
    internal abstract class XMarkDataParser
    {
        protected XMarkDataParseContext Context { get; private set; }

        protected object Parameter { get; private set; }

        /// <summary>
        /// Context and Parameter are instance state, so one instance handles one Parse call at a
        /// time; the factories hand out shared instances.
        /// </summary>
        internal void Parse(XMarkDataParseContext context, XElement element, object parameter = null)
        {
            try
            {
                this.Context   = context;
                this.Parameter = parameter;

                this.Parse(element);
            }
            finally
            {
                // Cleared even when parsing throws, so no context from a failed parse stays on a
                // shared instance.
                this.Context   = null;
                this.Parameter = null;
            }
        }

        protected abstract void Parse(XElement element);

        /// <summary>
        /// The overloads differ only in what names the property: an attribute def, an element def
        /// or a raw name. All end in ParseAndSetValueCore, where a null XML node changes nothing.
        /// </summary>
        protected void ParseAndSetValue(
            XAttribute attribute, object component, PropertyDescriptorCollection descriptors,
            XAttributeDef def, bool ignoreReadOnly)
        {
            this.ParseAndSetValueCore(attribute, component, descriptors, def.PropertyName, ignoreReadOnly);
        }

        protected void ParseAndSetValue(
            XElement element, object component, PropertyDescriptorCollection descriptors,
            XPropertyDef def, bool ignoreReadOnly)
        {
            this.ParseAndSetValueCore(element, component, descriptors, def.PropertyName, ignoreReadOnly);
        }

        protected void ParseAndSetValue(
            XElement element, object component, PropertyDescriptorCollection descriptors,
            string propertyName, bool ignoreReadOnly)
        {
            this.ParseAndSetValueCore(element, component, descriptors, propertyName, ignoreReadOnly);
        }

        /// <summary>
        /// Takes a handler instead of the standard conversion; the handler gets the node and the
        /// component cast to TObjType and returns the value to write.
        /// </summary>
        protected void SetValue<TObjType>(
            XElement element, object component, PropertyDescriptorCollection descriptors,
            XPropertyDef def, CustomParseHandler<XElement, TObjType> parseHandler, bool ignoreReadOnly)
        {
            this.SetValueCore<XElement, TObjType>(element, component, descriptors, def.PropertyName, parseHandler,
                ignoreReadOnly);
        }

        /// <summary>
        /// Unlike ParseAndSetValue, these return the converted value without writing it, and throw
        /// when the node is null.
        /// </summary>
        protected object Parse(
            XAttribute attribute, object component, PropertyDescriptorCollection descriptors, XAttributeDef def)
        {
            return this.ParseCore(attribute, component, descriptors, def.PropertyName);
        }

        protected object Parse(
            XElement element, object component, PropertyDescriptorCollection descriptors, XPropertyDef def)
        {
            return this.ParseCore(element, component, descriptors, def.PropertyName);
        }

        /// <summary>
        /// Needs only the component's type, not an instance, because enum conversion does not use
        /// the component.
        /// </summary>
        protected object ParseEnum(XAttribute attribute, Type componentType, XAttributeDef def)
        {
            return this.ParseEnumCore(attribute, componentType, def.PropertyName);
        }

        protected object ParseEnum(XElement element, Type componentType, XPropertyDef def)
        {
            return this.ParseEnumCore(element, componentType, def.PropertyName);
        }

        /// <summary>
        /// With idMin 1 and idMax 99, a value of 100 converts but falls outside the inclusive range
        /// and raises UnimportableData, while text that does not convert raises InconvertibleValue.
        /// </summary>
        protected static int ParseId(XElement element, XAttributeDef idDef, int idMin, int idMax)
        {
            // 変換不可・不正値ならエラー
            if (Int32Util.TryParse(ParsingElementResolver.FindAttribute(element, idDef)?.Value ?? string.Empty,
                    out var id))
            {
                if (idMin <= id && id <= idMax)
                {
                    return id;
                }

                throw XMarkDataParseExtensionMethods.CreateException(XMarkDataParseError.UnimportableData, element);
            }

            throw XMarkDataParseExtensionMethods.CreateException(XMarkDataParseError.InconvertibleValue, element);
        }

        /// <summary>
        /// The caller owns parsedIdList and keeps it across elements; an id is recorded only after
        /// the check, so the first occurrence passes and the second raises DuplicateUniqueData.
        /// </summary>
        protected static void PreventDuplicateId(int id, IList<int> parsedIdList, XElement element)
        {
            if (parsedIdList.Contains(id))
            {
                throw XMarkDataParseExtensionMethods.CreateException(XMarkDataParseError.DuplicateUniqueData, element);
            }

            parsedIdList.Add(id);
        }

        /// <summary>
        /// An override context is placed on the shared Context only for the lookup and then set to
        /// null, not back to whatever it held before.
        /// </summary>
        protected PropertyDescriptorCollection GetPropertyDescriptors(object component,
            TargetDependentContext forceOverrideContext = null)
        {
            try
            {
                if (forceOverrideContext != null)
                {
                    this.Context.OverridingTargetDependentContext = forceOverrideContext;
                }

                return XMarkDataPropertyParser.GetPropertyDescriptors(component, this.Context);
            }
            finally
            {
                if (forceOverrideContext != null)
                {
                    this.Context.OverridingTargetDependentContext = null;
                }
            }
        }

        protected XMarkDataParseSection BeginParse(object component,
            TargetDependentContext forceOverrideContext = null)
        {
            // プロパティ群は変化するため(他のプロパティが特定の値の時だけ現れる等)、
            // プロパティを設定するたびに取得し直す。
            return new XMarkDataParseSection(this, component, forceOverrideContext);
        }

        #region 補助メソッド

        /// <summary>
        /// Only finds the descriptor by exact, case-sensitive name; writability is decided later in
        /// SetPropertyValue. A missing name means the XML names a property the component does not
        /// currently expose, raised as InconsistentData.
        /// </summary>
        private static PropertyDescriptor GetWritablePropertyDescriptor(
            XObject xObject, PropertyDescriptorCollection descriptors, string propertyName)
        {
            ThrowIf.Null(xObject, nameof(xObject));
            ThrowIf.Null(descriptors, nameof(descriptors));
            ThrowIf.NullOrEmpty(propertyName, nameof(propertyName));

            var descriptor = descriptors.Find(propertyName, false);
            if (descriptor == null)
            {
                throw XMarkDataParseExtensionMethods.CreateException(XMarkDataParseError.InconsistentData, xObject);
            }

            return descriptor;
        }

        private void ParseAndSetValueCore(XObject xObject, object component,
            PropertyDescriptorCollection descriptors, string propertyName, bool ignoreReadOnly)
        {
            // An absent optional element or attribute leaves the property unchanged.
            if (xObject == null)
            {
                return;
            }

            var descriptor = GetWritablePropertyDescriptor(xObject, descriptors, propertyName);
            var value      = XMarkDataPropertyParser.Parse(xObject, component, descriptor, this.Context);

            SetPropertyValue(component, descriptor, value, ignoreReadOnly);
        }

        private void SetValueCore<TXObjType, TObjType>(TXObjType xObject, object component,
            PropertyDescriptorCollection descriptors, string propertyName,
            CustomParseHandler<TXObjType, TObjType> parseHandler, bool ignoreReadOnly)
            where TXObjType : XObject
        {
            // The handler is checked before the node, so a null handler throws even when there is
            // nothing to parse.
            ThrowIf.Null(parseHandler, nameof(parseHandler));

            if (xObject == null)
            {
                return;
            }

            var descriptor = GetWritablePropertyDescriptor(xObject, descriptors, propertyName);
            // The cast throws if component is not a TObjType.
            var value      = parseHandler(xObject, (TObjType)component);

            SetPropertyValue(component, descriptor, value, ignoreReadOnly);
        }

        private object ParseCore(XObject xObject, object component, PropertyDescriptorCollection descriptors,
            string propertyName)
        {
            ThrowIf.Null(xObject, nameof(xObject));

            var descriptor = GetWritablePropertyDescriptor(xObject, descriptors, propertyName);
            return XMarkDataPropertyParser.Parse(xObject, component, descriptor, this.Context);
        }

        private object ParseEnumCore(XObject xObject, Type componentType, string propertyName)
        {
            ThrowIf.Null(xObject, nameof(xObject));
            ThrowIf.Null(componentType, nameof(componentType));

            var descriptor = PropertyNameHelper.GetPropertyDescriptor(componentType, propertyName);
            if (descriptor == null)
            {
                throw new NotSupportedException("プロパティが不明であるため、列挙値を取得できません。");
            }

            // Passing null as the component works only because XMarkDataPropertyParser.Parse takes
            // its enum path before it requires a component; a descriptor that is not an enum
            // target would fail there.
            return XMarkDataPropertyParser.Parse(xObject, null, descriptor, this.Context);
        }

        // readonlyは普通変更できないが、変更できる場合がある。(例 : BarcodeObject.DataBarSettings.SymbolsInline)
        // この挙動は非常〜〜に分かりにくい上、未仕様であるため、サポート外。(副作用を行う可能性がある。)
        private static void SetPropertyValue(object component, PropertyDescriptor descriptor, object value,
            bool ignoreReadOnly)
        {
            // A read-only property with ignoreReadOnly false is skipped without error.
            if (!descriptor.IsReadOnly)
            {
                // 通常 (bind先で)Setterが無い場合はここに入らない。
                descriptor.SetValue(component, value);
            }
            else if (ignoreReadOnly)
            {
                ForceSetToReadOnlyProperty(component, descriptor, value);
            }
        }

        /// <summary>
        /// Takes whichever set accessor the property has, public or not; no property by that name,
        /// or no setter at all, raises NotSupportedException.
        /// </summary>
        private static void ForceSetToReadOnlyProperty(object component, PropertyDescriptor descriptor, object value)
        {
            const System.Reflection.BindingFlags FLAGS = System.Reflection.BindingFlags.Public |
                                                         System.Reflection.BindingFlags.NonPublic |
                                                         System.Reflection.BindingFlags.Instance;

            // バインドの都合上、プロパティ自体は公開されていなければならないはず。(read-only or write-only だったとしても。)
            // だが、念のためNonPublicも指定しておく。
            var property = descriptor.ComponentType.GetProperty(descriptor.Name, FLAGS);
            if (property == null)
            {
                throw new NotSupportedException("指定したプロパティが見つかりません。");
            }

            var publicSetter  = property.SetMethod;
            var privateSetter = property.GetSetMethod(true);
            var setter        = publicSetter ?? privateSetter;
            if (setter == null)
            {
                throw new NotSupportedException("指定したプロパティにsetがありません。");
            }

            setter.Invoke(component, new[] {value});
        }

        #endregion

        #region ネスト クラス

        /// <summary>
        /// Ties a parser, one component and that component's descriptor set together for one parse
        /// pass. BeginParse creates it for use in a using block, and Dispose drops all three
        /// references, so any call afterwards fails.
        /// </summary>
        protected class XMarkDataParseSection : IDisposable
        {
            private XMarkDataParser             _parser;
            private object                      _component;
            private PropertyDescriptorCollection _descriptors;

            private readonly TargetDependentContext _forceOverrideContext;

            internal XMarkDataParseSection(
                XMarkDataParser parser, object component, TargetDependentContext forceOverrideContext)
            {
                ThrowIf.Null(parser, nameof(parser));
                ThrowIf.Null(component, nameof(component));

                this._parser  = parser;
                this._component = component;

                this._forceOverrideContext = forceOverrideContext;

                // Descriptors are loaded once here and change afterwards only through
                // RefreshPropertyDescriptors.
                this.RefreshPropertyDescriptors();
            }

            internal TComponentType GetComponent<TComponentType>()
            {
                // A null component and a component of another type both give default, so callers
                // cannot tell them apart.
                switch (this._component)
                {
                    case null:
                        return default;
                    case TComponentType typedComponent:
                        return typedComponent;
                    default:
                        return default;
                }
            }

            internal void RefreshPropertyDescriptors()
            {
                // Each refresh reuses the override context given at creation, so descriptors are
                // always collected under the same override.
                this._descriptors = this._parser.GetPropertyDescriptors(this._component, this._forceOverrideContext);
            }

            internal void ParseAndSetValue(
                XAttribute attribute, XAttributeDef def, bool ignoreReadOnly = false)
            {
                this._parser.ParseAndSetValue(attribute, this._component, this._descriptors, def, ignoreReadOnly);
            }

            internal void ParseAndSetValue(
                XElement element, XPropertyDef def, bool ignoreReadOnly = false)
            {
                this._parser.ParseAndSetValue(element, this._component, this._descriptors, def, ignoreReadOnly);
            }

            internal void ParseAndSetValue(
                XElement element, string propertyName, bool ignoreReadOnly = false)
            {
                this._parser.ParseAndSetValue(element, this._component, this._descriptors, propertyName,
                    ignoreReadOnly);
            }

            internal void ParseAndSetValue(
                ParsingElementLoader loader, XPropertyDef def, bool ignoreReadOnly = false)
            {
                // If the loader returns null for def, the call below sets nothing.
                var element = loader[def];
                this.ParseAndSetValue(element, def, ignoreReadOnly);
            }

            internal void ParseAndSetValue(
                ParsingElementLoader loader, XDefResolver defResolver, XPropertyDef keyDef,
                bool ignoreReadOnly = false)
            {
                // Presence is checked before resolving, so an absent element never needs a def. A
                // present element whose key the resolver cannot map is inconsistent data.
                var element = loader[keyDef];
                if (element == null)
                {
                    return;
                }

                var def = defResolver.Resolve(keyDef);
                if (def == null)
                {
                    throw XMarkDataParseExtensionMethods.CreateException(XMarkDataParseError.InconsistentData, element);
                }

                this.ParseAndSetValue(element, def, ignoreReadOnly);
            }

            internal void SetValue<TObjType>(
                XElement element, XPropertyDef def, CustomParseHandler<XElement, TObjType> parseHandler,
                bool ignoreReadOnly = false)
            {
                this._parser.SetValue(element, this._component, this._descriptors, def, parseHandler, ignoreReadOnly);
            }

            /// <summary>
            /// Returns the converted value without assigning it.
            /// </summary>
            internal object Parse(XAttribute attribute, XAttributeDef def)
            {
                return this._parser.Parse(attribute, this._component, this._descriptors, def);
            }

            internal object Parse(XElement element, XPropertyDef def)
            {
                return this._parser.Parse(element, this._component, this._descriptors, def);
            }

            public void Dispose()
            {
                this._parser   = null;
                this._component  = null;
                this._descriptors = null;
            }
        }

        #endregion

        #region デリゲート型定義

        /// <summary>
        /// Both type parameters are contravariant, so a handler written for a base type can be
        /// passed where a derived type is expected.
        /// </summary>
        internal delegate object CustomParseHandler<in TXObjType, in TObjType>(TXObjType xObject, TObjType obj)
            where TXObjType : XObject;

        #endregion
    }
}
