/*
 * Gives builders the builder factory and read-only views of a file write context. Both arguments
 * are checked for null when the context is created.
 */
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Xml.Builders.Core
{
	/// <summary>
	/// <see cref="XMarkDataBuildContext"/>クラスは、
	/// XMLファイルのデータ生成処理で使用する文脈情報．
	/// </summary>
	internal class XMarkDataBuildContext
	{
		private readonly XMarkFileWriteContext _context;
		internal XMarkDataBuildContext( XMarkDataBuilderFactory factory, XMarkFileWriteContext context )
		{
			ThrowIf.Null( factory, nameof( factory ) );
			ThrowIf.Null( context, nameof( context ) );
			Factory = factory;
			_context = context;
		}

		internal XMarkDataBuilderFactory Factory { get; }

		internal MarkingFile MarkFile => _context.MarkFile;
		internal IFunctionLimitChecker FuncLimChecker => _context.FuncLimChecker;
		/// <summary>
		/// The flying mode is resolved against the current MarkFile on every access and is not
		/// cached.
		/// </summary>
		internal FlyingModeOptions FlyingMode => _context.ResolveFlyingMode( MarkFile );
		internal FlyingTriggerOptions FlyingTriggerMode => _context.ResolveFlyingTriggerMode( MarkFile );
		internal PlatformCompatibleMode PlatformCompatibleMode => _context.PlatformCompatibleMode;

		/// <summary>
		/// Lets a build context be passed wherever a TargetDependentContext is expected, by handing
		/// over the wrapped write context.
		/// </summary>
		public static implicit operator TargetDependentContext( XMarkDataBuildContext context )
		{
			return context._context;
		}
	}
}
