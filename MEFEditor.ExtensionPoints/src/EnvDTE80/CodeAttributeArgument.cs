/*
 * Local COM interop declaration of an automation attribute argument, exposing its Value as a
 * read-write BSTR string under dispatch id 200.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE80
{
	[DefaultMember("Name")]
	[Guid("80F4779B-835D-4873-8356-2F34A759A514")]
	[TypeIdentifier]
	[ComImport]
	public interface CodeAttributeArgument
	{
		string Value
		{
			[DispId(200)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(200)]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}
}
