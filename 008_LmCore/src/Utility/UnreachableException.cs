/*
 * A sealed exception that adds only its own type and a message to Exception.
 */
using System;

namespace LmCore.Utility {
	public sealed class UnreachableException : Exception {
		public UnreachableException(string message) : base(message) { }
	}
}
