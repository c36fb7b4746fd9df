/*
 * Bit flags combining pretty printing and omission of type hints.
 */
using System;

namespace InControl.TinyJSON
{
	[Flags]
	public enum EncodeOptions
	{
		None = 0,
		PrettyPrint = 1,
		NoTypeHints = 2
	}
}
