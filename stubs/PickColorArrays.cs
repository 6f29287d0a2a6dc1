// Stand-in for the host engine's arrays inside FPickColorStruct and their copy functions. Each is a
// native array of pointers to colours owned by the caller: ColorPointerArray to 4-byte BGRA colours,
// LinearColorPointerArray to linear colours of 4 floats (R, G, B, A), VectorPointerArray to 3-float
// RGB vectors, Vector4PointerArray to 4-float vectors (R, G, B, A).
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct ColorPointerArray { [FieldOffset(0)] public NativeArray Array; }

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct LinearColorPointerArray { [FieldOffset(0)] public NativeArray Array; }

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct VectorPointerArray { [FieldOffset(0)] public NativeArray Array; }

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct Vector4PointerArray { [FieldOffset(0)] public NativeArray Array; }

internal partial class Module1
{
	// Each copy constructs Dest as a copy of Source with storage of its own.
	internal unsafe static void CopyColorPointerArray(ColorPointerArray* Dest, ColorPointerArray* Source) { Dest->Array.CopyFrom(&Source->Array, sizeof(IntPtr)); }

	internal unsafe static void CopyLinearColorPointerArray(LinearColorPointerArray* Dest, LinearColorPointerArray* Source) { Dest->Array.CopyFrom(&Source->Array, sizeof(IntPtr)); }

	internal unsafe static void CopyVectorPointerArray(VectorPointerArray* Dest, VectorPointerArray* Source) { Dest->Array.CopyFrom(&Source->Array, sizeof(IntPtr)); }

	internal unsafe static void CopyVector4PointerArray(Vector4PointerArray* Dest, Vector4PointerArray* Source) { Dest->Array.CopyFrom(&Source->Array, sizeof(IntPtr)); }

	internal unsafe static void CopyObjectSet(ObjectSet* Dest, ObjectSet* Source) { Dest->Array.CopyFrom(&Source->Array, sizeof(IntPtr)); }
}
