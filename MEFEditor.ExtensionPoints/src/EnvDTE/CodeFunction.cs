/*
 * Local COM interop declaration of the Visual Studio code-function automation interface with two
 * members; TypeIdentifier with ComImport makes the runtime match it to the real interface by Guid.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE
{
	[DefaultMember("Name")]
	[Guid("0CFBC2B9-0D4E-11D3-8997-00C04F688DDE")]
	[TypeIdentifier]
	[ComImport]
	public interface CodeFunction
	{
		TextPoint EndPoint
		{
			[DispId(11)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// When called without an argument, the part is vsCMPartWholeWithAttributes (10).
		/// </summary>
		[DispId(15)]
		[return: MarshalAs(UnmanagedType.Interface)]
		TextPoint GetStartPoint([In] vsCMPart Part = vsCMPart.vsCMPartWholeWithAttributes);
	}
}
