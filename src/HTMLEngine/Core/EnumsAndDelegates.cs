/*
 * Declares shared enums for alignment, text decoration, style flags, draw effects and log levels,
 * plus delegate signatures taking a reader or a pooled object.
 */
using HTMLEngine;
using HTMLEngine.Core.MemoryPools;
using HTMLEngine.Core;
using System;
using System.Diagnostics;
using UnityEngine;

namespace HTMLEngine.Core {
	internal enum TextAlign {
		Left, Right, Center, Justify
	}

	internal enum VertAlign {
		Top, Middle, Bottom
	}

	/// <summary>
	/// Powers of two, so Underline and Strike can combine; 3 means both.
	/// </summary>
	[Flags]
	internal enum DrawTextDeco {
		None=0,
		Underline=1,
		Strike=2,
	}
	
	public enum DrawTextEffect {
		None, Shadow, Outline
	}
	
	/// <summary>
	/// Bits combine, e.g. Bold|Italic is 3.
	/// </summary>
	[Flags]
	internal enum FontStyle {
		Normal=0,
		Bold=1,
		Italic=2,
		Underline=4,
		Strike=8
	}
	
	internal delegate bool ReaderDelegate(Reader reader);
}

namespace HTMLEngine {
	public enum HtLogLevel {
		Debug, Info, Warning, Error
	}

	internal delegate void ObjectPoolHandler(PoolableObject obj);
}
