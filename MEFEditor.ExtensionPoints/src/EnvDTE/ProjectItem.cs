/*
 * Local COM interop declaration of the automation project item, exposing only its Document.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE
{
	[Guid("0B48100A-473E-433C-AB8F-66B9739AB620")]
	[TypeIdentifier]
	[DefaultMember("Name")]
	[ComImport]
	public interface ProjectItem
	{
		Document Document
		{
			[DispId(119)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
}
