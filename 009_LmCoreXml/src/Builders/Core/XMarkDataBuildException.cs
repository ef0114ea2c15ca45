/*
 * Exception carrying an XMarkDataBuildError; the message embeds the error, for example "Build
 * error occurred. (InconvertibleValue)".
 */
using System;

namespace LmCore.Xml.Builders.Core
{
	internal class XMarkDataBuildException : Exception
	{
		internal XMarkDataBuildError ErrorType { get; private set; } = XMarkDataBuildError.Unknown;

		internal XMarkDataBuildException( XMarkDataBuildError errorType ) : 
			base( string.Format( "Build error occurred. ({0})", errorType ) )
		{
			ErrorType = errorType;
		}
	}
}
