/*
 * Local COM interop edit point that extends TextPoint with reading and replacing text; the
 * point-or-count argument is marshalled as a VARIANT and text as a BSTR.
 */
using System;
using System.Runtime.InteropServices;

namespace EnvDTE
{
	[TypeIdentifier]
	[Guid("C1FFE800-028B-4475-A907-14F51F19BB7D")]
	[ComImport]
	public interface EditPoint : TextPoint
	{
		[DispId(134)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetText([In] [MarshalAs(UnmanagedType.Struct)] object PointOrCount);

		[DispId(164)]
		void ReplaceText([In] [MarshalAs(UnmanagedType.Struct)] object PointOrCount, [In] [MarshalAs(UnmanagedType.BStr)] string Text, [In] int Flags);
	}
}
