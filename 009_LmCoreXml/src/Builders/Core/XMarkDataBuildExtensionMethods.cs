namespace LmCore.Xml.Builders.Core
{
	/// <summary>
	/// <see cref="XMarkDataBuildExtensionMethods"/> クラス，
	/// <see cref="XMarkDataBuildError"/> 拡張機能を提供する．
	/// </summary>
	internal static class XMarkDataBuildExtensionMethods
	{
		/// <summary>
		/// Returns rather than throws, so call sites write throw err.CreateException().
		/// </summary>
		internal static XMarkDataBuildException CreateException( this XMarkDataBuildError errorType )
		{
			return new XMarkDataBuildException( errorType );
		}
	}
}
