/*
 * Local COM interop declaration of the automation document interface, cut down to its read-write
 * ReadOnly flag under dispatch id 106.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE
{
	[Guid("63EB5C39-CA8F-498E-9A66-6DD4A27AC95B")]
	[TypeIdentifier]
	[DefaultMember("Name")]
	[ComImport]
	public interface Document
	{
		bool ReadOnly
		{
			[DispId(106)]
			get;
			[DispId(106)]
			[param: In]
			set;
		}
	}
}
