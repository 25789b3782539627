/*
 * Code-element part values, matched to EnvDTE.vsCMPart by the scope and name given to
 * TypeIdentifier.
 */
using System.Runtime.InteropServices;

namespace EnvDTE
{
	[TypeIdentifier("80cc9f66-e7d8-4ddd-85b6-d9e6cd0e93e2", "EnvDTE.vsCMPart")]
	public enum vsCMPart
	{
		vsCMPartName = 1,
		/// <summary>
		/// Implicitly 2, because it follows 1.
		/// </summary>
		vsCMPartAttributes,
		vsCMPartHeader = 4,
		vsCMPartWhole = 8,
		vsCMPartBody = 16,
		vsCMPartNavigate = 32,
		vsCMPartAttributesWithDelimiter = 68,
		vsCMPartBodyWithDelimiter = 80,
		/// <summary>
		/// 6 is Header (4) plus Attributes (2).
		/// </summary>
		vsCMPartHeaderWithAttributes = 6,
		/// <summary>
		/// 10 is Whole (8) plus Attributes (2).
		/// </summary>
		vsCMPartWholeWithAttributes = 10
	}
}
