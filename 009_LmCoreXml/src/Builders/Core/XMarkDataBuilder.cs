/*
 * Base class for builders that turn marking data into XML. The internal Build stores the context
 * and parameter, runs the subclass's abstract Build, and then clears both. Subclasses open an
 * XMarkDataBuildSection for each component. The section collects that component's property
 * descriptors once, then forwards each definition to the protected Build overloads. Those
 * overloads look up the descriptor by property name and pass it to XMarkDataPropertyBuilder for
 * conversion.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;
using LmCore.Utility;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;
using XDefResolver = LmCore.Xml.Definitions.Core.XDefResolver;

namespace LmCore.Xml.Builders.Core
{
	/// <summary>
	/// <see cref="XMarkDataBuilder"/>クラスは、MarkingDataから
	/// XMLファイルのデータを生成する機能のスーパークラス．
	/// </summary>
	internal abstract class XMarkDataBuilder
	{
		protected abstract XElement Build();

		protected XMarkDataBuilder()
		{

		}

		protected XMarkDataBuildContext Context { get; private set; }
		protected object Parameter { get; private set; }

		/// <summary>
		/// Context and Parameter are instance state, so builds on one instance must not overlap; an
		/// inner call's finally would leave the outer call with null values.
		/// </summary>
		internal XElement Build( XMarkDataBuildContext context, object parameter = null )
		{
			try {
				Context = context;
				Parameter = parameter;
				return Build();
			}
			finally {
				Context = null;
				Parameter = null;
			}
		}

		/// <summary>
		/// Creates only an empty, named element and throws NotImplementedException when the
		/// definition has no XmlName.
		/// </summary>
		protected static XElement Build( XCategoryDef def )
		{
			ThrowIf.Null( def, nameof( def ) );
			if ( string.IsNullOrEmpty( def.XmlName ) ) {
				throw new NotImplementedException( "XmlNameが定義されていません。" );
			}

			return new XElement( def.XmlName );
		}

		protected XAttribute Build( XAttributeDef def, object value )
		{
			return new XAttribute( def.XmlName, value );
		}

		protected XAttribute Build( object component, PropertyDescriptorCollection descriptors, XAttributeDef def )
		{
			// The lookup is case-sensitive. A property that was not collected yields a null
			// descriptor, and the property builder then returns null or throws, depending on
			// def.Required.
			var descriptor = descriptors.Find( def.PropertyName, false );
			return XMarkDataPropertyBuilder.Build( component, def, descriptor, Context );
		}

		protected XElement Build( XPropertyDef def, object value )
		{
			return new XElement( def.XmlName, value );
		}

		protected XElement Build( object component, PropertyDescriptorCollection descriptors, XPropertyDef def,
			bool throwOnNullDef = true, bool shouldSkipDefaultValue = false )
		{
			if ( def == null ) {
				// Null definitions come from resolvers that have no entry for a key; callers that
				// pass false get null back, and the element is left out.
				if ( !throwOnNullDef ) {
					return null;
				}

				throw new ArgumentNullException( nameof( def ) );
			}

			var descriptor = descriptors.Find( def.PropertyName, false );
			// A value the descriptor reports as its default is left out when asked; reading the
			// file then keeps the default.
			if ( shouldSkipDefaultValue && descriptor != null && !descriptor.ShouldSerializeValue( component ) ) {
				return null;
			}

			return XMarkDataPropertyBuilder.Build( component, def, descriptor, Context );
		}

		protected PropertyDescriptorCollection GetPropertyDescriptors( object component )
		{
			return XMarkDataPropertyBuilder.GetPropertyDescriptors( component, Context );
		}

		/// <summary>
		/// Must be called while Context is set, because the section's constructor collects
		/// descriptors through it; dispose the section when done.
		/// </summary>
		protected XMarkDataBuildSection BeginBuild( object component )
		{
			return new XMarkDataBuildSection( this, component );
		}

		protected class XMarkDataBuildSection : IDisposable
		{
			private XMarkDataBuilder _builder;
			private object _component;
			private PropertyDescriptorCollection _descriptors;

			internal XMarkDataBuildSection( XMarkDataBuilder builder, object component )
			{
				ThrowIf.Null( builder, nameof( builder ) );
				ThrowIf.Null( component, nameof( component ) );
				_builder = builder;
				_component = component;
				// Descriptors are collected once here and reused for every Build call on this
				// section.
				_descriptors = builder.GetPropertyDescriptors( component );
			}

			/// <summary>
			///  オブジェクト要素を取得します．
			/// </summary>
			/// <typeparam name="TComponentType">
			///   取得する要素の型．
			/// </typeparam>
			/// <returns>取得した要素．</returns>
			internal TComponentType GetComponent<TComponentType>()
			{
				switch ( _component ) {
					case TComponentType match: {
						return match;
					}
				}

				// On a type mismatch this is null for reference types and zero or empty for value
				// types.
				return default;
			}

			internal bool IsReadableProperty( XAttributeDef def )
			{
				return IsReadableProperty( def.PropertyName );
			}

			internal bool IsReadableProperty( XPropertyDef def )
			{
				return IsReadableProperty( def.PropertyName );
			}

			internal bool IsReadableProperty( string propertyName )
			{
				// A property counts as readable only if the collector returned a descriptor for
				// it.
				return _descriptors.Find( propertyName, false ) != null;
			}

			internal XAttribute Build( XAttributeDef def )
			{
				return _builder.Build( _component, _descriptors, def );
			}

			internal XElement Build( XPropertyDef def, bool throwOnNullDef = true, bool shouldSkipDefaultValue = false )
			{
				return _builder.Build( _component, _descriptors, def, throwOnNullDef, shouldSkipDefaultValue );
			}

			internal XElement Build( XDefResolver defResolver, XPropertyDef keyDef, bool required = true,
				bool shouldSkipDefaultValue = false )
			{
				// The required flag becomes throwOnNullDef: when the resolver gives null for
				// keyDef, true throws ArgumentNullException and false returns null.
				return _builder.Build( _component, _descriptors, defResolver.Resolve( keyDef ), required, shouldSkipDefaultValue );
			}

			public void Dispose()
			{
				// After disposal, any Build call on this section throws NullReferenceException.
				_builder = null;
				_component = null;
				_descriptors = null;
			}
		}
	}
}
