/*
 * Pairs a file number with a modification time; the parameterless constructor leaves both at their
 * default values.
 */
using System;

namespace LmCore.Session
{
	public class LmRootFileInfo
	{
		public LmRootFileInfo()
		{
			// empty
		}

		public LmRootFileInfo(int fileno, DateTime dateModified)
		{
			Fileno = fileno;
			DateModified = dateModified;
		}

		public int Fileno { get; set; }

		public DateTime DateModified { get; set; }
	}
}
