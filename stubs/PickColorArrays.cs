// Stand-in for the host engine's arrays inside FPickColorStruct and their copy functions. Each is a
// native array of pointers to colours owned by the caller: da to 4-byte BGRA colours, db to linear
// colours of 4 floats (R, G, B, A), dc to 3-float RGB vectors, dd to 4-float vectors (R, G, B, A).
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct da { [FieldOffset(0)] public NativeArray Array; }

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct db { [FieldOffset(0)] public NativeArray Array; }

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct dc { [FieldOffset(0)] public NativeArray Array; }

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct dd { [FieldOffset(0)] public NativeArray Array; }

internal partial class Module1
{
	// Each copy constructs Dest as a copy of Source with storage of its own.
	internal unsafe static void cam(da* Dest, da* Source) { Dest->Array.CopyFrom(&Source->Array, sizeof(IntPtr)); }

	internal unsafe static void cap(db* Dest, db* Source) { Dest->Array.CopyFrom(&Source->Array, sizeof(IntPtr)); }

	internal unsafe static void cas(dc* Dest, dc* Source) { Dest->Array.CopyFrom(&Source->Array, sizeof(IntPtr)); }

	internal unsafe static void caw(dd* Dest, dd* Source) { Dest->Array.CopyFrom(&Source->Array, sizeof(IntPtr)); }

	internal unsafe static void cdg(ObjectSet* Dest, ObjectSet* Source) { Dest->Array.CopyFrom(&Source->Array, sizeof(IntPtr)); }
}
