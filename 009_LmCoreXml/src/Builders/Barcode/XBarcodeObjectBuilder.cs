/*
 * Converts one barcode marking object into a barcode XML element. Build accepts any BarcodeObject,
 * casts it to TBarcodeType and hands it to BuildCore. BuildCore opens a build section, keeps it in
 * _section while it runs, and appends child categories in a fixed order through
 * AddIfNotNullOrEmpty. Subclasses must fill the CODE, MODULE and HUMANREADABLETEXT elements, and
 * may fill the quiet-zone, 2D code-settings and 2D laser-correction elements by overriding the
 * virtual hooks. The hooks, BarcodeObj and the Build helpers all read _section, so they work only
 * while BuildCore is running.
 */
using System;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Builders.Barcode
{
	/// <summary>
	/// <see cref="XBarcodeObjectBuilder{TBarcodeType}"/>クラスは、
	/// <typeparamref name="TBarcodeType"/>型からデータを生成する機能のスーパークラス．
	/// </summary>
	/// <typeparam name="TBarcodeType">
	/// 印字オブジェクトの型．
	/// </typeparam>
	internal abstract class
		XBarcodeObjectBuilder<TBarcodeType> : XMarkObjectBuilder where TBarcodeType : BarcodeObject
	{
		/// <summary>
		/// Holds the open section only for the duration of BuildCore and is null otherwise; any
		/// member that reads it outside that window throws NullReferenceException.
		/// </summary>
		private XMarkDataBuildSection _section = null;

		/// <summary>
		/// 「CODE」要素のビルド処理で各バーコードプログラムによるビルド処理を実装します．
		/// </summary>
		protected abstract void BuildCode( XElement element );

		/// <summary>
		/// 「MODULE」要素のビルド処理で各バーコードプログラムによるビルド処理を実装します．
		/// </summary>
		protected abstract void BuildModule( XElement element );

		/// <summary>
		/// 「HUMANREADABLETEXT」要素のビルド処理で各バーコードプログラムによるビルド処理を実装します．
		/// </summary>
		protected abstract void BuildHumanReadableText( XElement element );

		/// <summary>
		/// GetComponent returns null when the section's component is not a TBarcodeType.
		/// </summary>
		protected TBarcodeType BarcodeObj => _section.GetComponent<TBarcodeType>();

		protected override XElement Build( MarkingObjectBase obj )
		{
			switch ( obj ) {
				case BarcodeObject bObj: {
					// A BarcodeObject that is not a TBarcodeType fails this cast with
					// InvalidCastException, not with the NotSupportedException below.
					return BuildCore( (TBarcodeType)bObj );
				}
			}

			throw new NotSupportedException( "指定した印字オブジェクトはサポートしていません。" );
		}

		private XElement BuildCore( TBarcodeType obj )
		{
			using ( var sct = BeginBuild( obj ) ) {
				try {
					// The section must be stored before the first Build* call, because every hook
					// reads it.
					_section = sct;
					var ret = BuildRoot();
					ret.AddIfNotNullOrEmpty( BuildGeneral() );
					ret.AddIfNotNullOrEmpty( BuildCode() );
					ret.AddIfNotNullOrEmpty( BuildModule() );
					ret.AddIfNotNullOrEmpty( BuildQuietZoneFill() );
					ret.AddIfNotNullOrEmpty( BuildPositionRotation() );
					ret.AddIfNotNullOrEmpty( BuildLaserCorrection() );
					ret.AddIfNotNullOrEmpty( BuildCodeSettings2d() );
					ret.AddIfNotNullOrEmpty( BuildLaserCorrection2d() );
					ret.AddIfNotNullOrEmpty( BuildHumanReadableText() );
					return ret;
				}
				finally {
					// The section is cleared even when a step throws, and the using block then
					// disposes it.
					_section = null;
				}
			}
		}

		protected XElement Build( XPropertyDef def )
		{
			return _section.Build( def );
		}

		internal XElement Build( XDefResolver defResolver, XPropertyDef keyDef, bool throwOnNullDef = true )
		{
			return _section.Build( defResolver, keyDef, throwOnNullDef );
		}

		protected XElement BuildRoot()
		{
			var ret = XMarkDataBuilder.Build( XBarcodeObjectDef.BarcodeObject );
			ret.AddIfNotNull( _section.Build( XMarkObjectDef.Id ) );
			ret.AddIfNotNull( _section.Build( XBarcodeObjectDef.Type ) );
			return ret;
		}

		protected XElement BuildGeneral()
		{
			return BuildGeneral( _section );
		}

		private XElement BuildCode()
		{
			var ret = XMarkDataBuilder.Build( XBarcodeObjectDef.Code );
			BuildCode( ret );
			return ret;
		}

		private XElement BuildModule()
		{
			var ret = XMarkDataBuilder.Build( XBarcodeObjectDef.Module );
			BuildModule( ret );
			return ret;
		}


		private XElement BuildQuietZoneFill()
		{
			var ret = XMarkDataBuilder.Build( XBarcodeObjectDef.QuietZoneFill );
			BuildQuietZoneFill( ret );
			return ret;
		}

		/// <summary>
		/// The default hook adds nothing, so the element stays as XMarkDataBuilder.Build created
		/// it.
		/// </summary>
		protected virtual void BuildQuietZoneFill( XElement element )
		{

		}

		protected XElement BuildPositionRotation()
		{
			return BuildPositionRotation( _section );
		}

		protected virtual XElement BuildLaserCorrection()
		{
			return BuildLaserCorrection( _section );
		}

		private XElement BuildCodeSettings2d()
		{
			var ret = XMarkDataBuilder.Build( XBarcodeObjectDef.CodeSettings2d );
			BuildCodeSettings2d( ret );
			return ret;
		}

		protected virtual void BuildCodeSettings2d( XElement element )
		{

		}

		private XElement BuildLaserCorrection2d()
		{
			var ret = XMarkDataBuilder.Build( XBarcodeObjectDef.LaserCorrection2d );
			BuildLaserCorrection2d( ret );
			return ret;
		}

		protected virtual void BuildLaserCorrection2d( XElement element )
		{

		}

		private XElement BuildHumanReadableText()
		{
			var ret = XMarkDataBuilder.Build( XBarcodeObjectDef.HumanReadableText );
			BuildHumanReadableText( ret );
			return ret;
		}
	}
}
