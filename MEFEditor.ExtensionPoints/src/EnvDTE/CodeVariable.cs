/*
 * Local COM interop declaration of the automation code-variable interface, exposing only
 * InitExpression as a read-write object marshalled as a VARIANT.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE
{
	[DefaultMember("Name")]
	[Guid("0CFBC2BA-0D4E-11D3-8997-00C04F688DDE")]
	[TypeIdentifier]
	[ComImport]
	public interface CodeVariable
	{
		object InitExpression
		{
			[DispId(33)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[DispId(33)]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;
		}
	}
}
