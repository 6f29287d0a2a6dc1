using System;
using System.Runtime.InteropServices;

// A native slot's 4-byte GCHandle root to managed data (see Module1's root functions).
internal unsafe static class NativeRoot
{
	public static T Target<T>(int Root) where T : class { return (T)GCHandle.FromIntPtr(new IntPtr(Root)).Target; }

	public static void SetTarget(int Root, object Data)
	{
		GCHandle Handle = GCHandle.FromIntPtr(new IntPtr(Root));
		Handle.Target = Data;
	}

	public static int Alloc(object Data) { return (int)GCHandle.ToIntPtr(GCHandle.Alloc(Data)).ToPointer(); }

	// A zeroed native block of T whose first 4 bytes root Data.
	public static T* New<T>(object Data) where T : unmanaged
	{
		T* Block = (T*)Module1.NativeNew((uint)sizeof(T));
		*(int*)Block = Alloc(Data);
		return Block;
	}

	// Frees the block's root, then the block.
	public static void Delete(void* Block)
	{
		GCHandle.FromIntPtr(new IntPtr(*(int*)Block)).Free();
		Module1.delete(Block);
	}
}
