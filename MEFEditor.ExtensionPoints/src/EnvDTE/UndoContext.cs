/*
 * Local COM interop undo context with three members: IsOpen, Open (a name plus a Strict flag that
 * defaults to false) and Close.
 */
using System;
using System.Runtime.InteropServices;

namespace EnvDTE
{
	[Guid("D8DEC44D-CAF2-4B39-A539-B91AE921BA92")]
	[TypeIdentifier]
	[ComImport]
	public interface UndoContext
	{
		bool IsOpen
		{
			[DispId(8)]
			get;
		}

		[DispId(3)]
		void Open([In] [MarshalAs(UnmanagedType.BStr)] string Name, [In] bool Strict = false);

		[DispId(4)]
		void Close();
	}
}
