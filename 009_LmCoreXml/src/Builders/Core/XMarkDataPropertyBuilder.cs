/*
 * Converts one property of a component into an XML attribute or element whose text is the
 * property's converted value. Descriptors come from XPropertyCollectorProxy, using a collector
 * context built from the build context. A null descriptor means the property was not collected. It
 * yields null for an optional definition and NotSupportedException for a required one. Otherwise
 * BuildCore chooses enum conversion or type-converter conversion. Both paths supply a callback
 * that throws an XMarkDataBuildException with InconvertibleValue.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;
using LmCore.Utility;
using LmCore.Xml.ConverterProxies;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.PropertyCollectors.Core;
using LmCore.Xml.TypeConverters.Core;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Builders.Core
{
	/// <summary>
	/// <see cref="XMarkDataPropertyBuilder"/>クラスは、MarkingDataから
	/// XMLファイルのデータを生成する機能．
	/// </summary>
	internal class XMarkDataPropertyBuilder
	{
		/// <summary>
		/// プロパティディスクリプタコレクションを取得します．
		/// </summary>
		/// <param name="component">
		/// 取得対象となるプロパティコレクションを持つオブジェクト.
		/// </param>
		/// <param name="buildContext">
		/// ビルド文脈.
		/// </param>
		/// <returns>取得したプロパティディスクリプタコレクション.</returns>
		internal static PropertyDescriptorCollection GetPropertyDescriptors( object component,
			XMarkDataBuildContext buildContext )
		{
			ThrowIf.Null( component, nameof( component ) );
			ThrowIf.Null( buildContext, nameof( buildContext ) );

			// The collector context carries the mark file and limit checker from the build
			// context, with no current object group.
			var context = new XPropertyCollectorContext( buildContext ) {
				MarkFile = buildContext.MarkFile,
				CurrentObjGroup = null,
				FuncLimChecker = buildContext.FuncLimChecker
			};

			return XPropertyCollectorProxy.GetPropertyDescriptors( context, component );
		}

		/// <summary>
		/// XMLデータ要素属性をビルドします．
		/// </summary>
		/// <param name="component">
		/// ビルド対象となるプロパティコレクションを持つオブジェクト．
		/// </param>
		/// <param name="def">XMLデータ要素定義．</param>
		/// <param name="descriptor">プロパティディスクリプタ．</param>
		/// <param name="buildContext">ビルド文脈.</param>
		/// <returns>属性として生成したXML要素</returns>
		internal static XAttribute Build( object component,
			XAttributeDef def,
			PropertyDescriptor descriptor,
			XMarkDataBuildContext buildContext )
		{
			ThrowIf.Null( def, nameof( def ) );

			// A descriptor missing from the collected set is tolerated only for non-required
			// definitions.
			if ( descriptor == null ) {
				if ( !def.Required ) {
					return null;
				}

				throw new NotSupportedException( "表示制限されるプロパティが必須要素に実装されています。" );
			}

			// The attribute's value is the converted string, not the raw property value.
			var str = BuildCore( component, descriptor, buildContext );
			return new XAttribute( def.XmlName, str );
		}

		/// <summary>
		/// XMLデータ要素プロパティまたはカテゴリをビルドします．
		/// </summary>
		/// <param name="component">
		/// ビルド対象となるプロパティコレクションを持つオブジェクト．
		/// </param>
		/// <param name="def">XMLデータ要素定義．</param>
		/// <param name="descriptor">プロパティディスクリプタ.</param>
		/// <param name="buildContext">ビルト文脈.</param>
		/// <returns>生成したXML要素.</returns>
		internal static XElement Build( object component,
			XPropertyDef def,
			PropertyDescriptor descriptor,
			XMarkDataBuildContext buildContext )
		{
			ThrowIf.Null( def, nameof( def ) );

			// This follows the same null-descriptor rule as the attribute overload.
			if ( descriptor == null ) {
				if ( !def.Required ) {
					return null;
				}

				throw new NotSupportedException( "表示制限されるプロパティが必須要素に実装されています。" );
			}

			var str = BuildCore( component, descriptor, buildContext );
			return new XElement( def.XmlName, str );
		}

		/// <summary>
		/// XMLデータ要素プロパティ/属性のコアビルダー．
		/// </summary>
		/// <param name="component">
		/// 取得対象となるプロパティコレクションを持つオブジェクト.
		/// </param>
		/// <param name="descriptor">プロパティディスクリプタ．</param>
		/// <param name="buildContext">XMLファイルのビルド文脈.</param>
		/// <returns>属性値の文字列.</returns>
		private static string BuildCore( object component,
			PropertyDescriptor descriptor,
			XMarkDataBuildContext buildContext )
		{
			ThrowIf.Null( component, nameof( component ) );
			ThrowIf.Null( descriptor, nameof( descriptor ) );

			// Wraps the descriptor and component so converters can read the property's value
			// through a type descriptor context.
			var context = new TypeDescriptorContextImpl( descriptor, component );

			// Define by Enum.
			if ( XEnumConverterProxy.IsTarget( descriptor ) ) {
				// The property's own type is passed as the enum type; this path receives only the
				// limit checker and not the mark file.
				return BuildByEnumConverter( context, descriptor.PropertyType, buildContext.FuncLimChecker );
			}

			// Define by Converter.
			var typeConverterContext = new XTypeConverterContext( buildContext, context ) {
				MarkFile = buildContext.MarkFile,
				FuncLimChecker = buildContext.FuncLimChecker
			};
			// Every property that is not an enum target goes through the type-converter proxy,
			// with the mark file and limit checker attached.
			return BuildByTypeConverter( typeConverterContext );
		}

		private static string BuildByTypeConverter( XTypeConverterContext context )
		{
			// If the proxy invokes the callback, it throws instead of returning a value, so a
			// failed conversion surfaces as XMarkDataBuildException with InconvertibleValue.
			return XTypeConverterProxy.ConvertTo(
				context,
				() => { throw XMarkDataBuildError.InconvertibleValue.CreateException(); }
			);
		}

		private static string BuildByEnumConverter(
			ITypeDescriptorContext context,
			Type xmlEnumType,
			IFunctionLimitChecker funcLimChecker )
		{
			return XEnumConverterProxy.ConvertTo( context, xmlEnumType, funcLimChecker,
				() => { throw XMarkDataBuildError.InconvertibleValue.CreateException(); } );
		}
	}
}
