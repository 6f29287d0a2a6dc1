// Stand-in for the host engine's native memory, strings and arrays (the native half of the module is
// not here). Layouts follow a 32-bit native build: an array is 12 bytes (a 4-byte GCHandle to its
// pinned element storage, Num, Max), an FString is such an array of null-terminated UTF-16 chars.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// The 12-byte native array header every array stand-in starts with.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct NativeArray
{
	[FieldOffset(0)] public int Data;
	[FieldOffset(4)] public int ArrayNum;
	[FieldOffset(8)] public int ArrayMax;

	public byte* Item(int Index, int ElementSize)
	{
		return (byte*)GCHandle.FromIntPtr(new IntPtr(Data)).AddrOfPinnedObject() + Index * ElementSize;
	}

	/// <summary>
	/// Appends one zeroed element and returns its address.
	/// </summary>
	public byte* AddZeroed(int ElementSize)
	{
		if (ArrayNum == ArrayMax)
		{
			Reallocate(ArrayMax * 2 + 4, ElementSize);
		}
		return Item(ArrayNum++, ElementSize);
	}

	public void RemoveAt(int Index, int ElementSize)
	{
		byte* Slot = Item(Index, ElementSize);
		Buffer.MemoryCopy(Slot + ElementSize, Slot, (ArrayNum - Index - 1) * ElementSize, (ArrayNum - Index - 1) * ElementSize);
		ArrayNum--;
	}

	/// <summary>
	/// Frees the storage, keeping room for Slack elements.
	/// </summary>
	public void Empty(int Slack, int ElementSize)
	{
		ArrayNum = 0;
		Reallocate(Slack, ElementSize);
	}

	/// <summary>
	/// Makes this array a copy of Other with storage of its own.
	/// </summary>
	public void CopyFrom(NativeArray* Other, int ElementSize)
	{
		Data = 0;
		ArrayNum = 0;
		ArrayMax = 0;
		Reallocate(Other->ArrayNum, ElementSize);
		if (Other->ArrayNum > 0)
		{
			Buffer.MemoryCopy(Other->Item(0, ElementSize), Item(0, ElementSize), Other->ArrayNum * ElementSize, Other->ArrayNum * ElementSize);
		}
		ArrayNum = Other->ArrayNum;
	}

	private void Reallocate(int NewMax, int ElementSize)
	{
		int OldData = Data;
		Data = 0;
		if (NewMax > 0)
		{
			GCHandle Storage = GCHandle.Alloc(new byte[NewMax * ElementSize], GCHandleType.Pinned);
			Data = (int)GCHandle.ToIntPtr(Storage).ToPointer();
			if (OldData != 0 && ArrayNum > 0)
			{
				byte* Old = (byte*)GCHandle.FromIntPtr(new IntPtr(OldData)).AddrOfPinnedObject();
				Buffer.MemoryCopy(Old, Item(0, ElementSize), ArrayNum * ElementSize, ArrayNum * ElementSize);
			}
		}
		if (OldData != 0)
		{
			GCHandle.FromIntPtr(new IntPtr(OldData)).Free();
		}
		ArrayMax = NewMax;
	}
}

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct FString
{
	[FieldOffset(0)] public NativeArray Chars;

	/// <summary>
	/// Sets the text, replacing any storage this string held.
	/// </summary>
	public void Set(string Text)
	{
		Chars.Empty(Text.Length + 1, sizeof(char));
		for (int i = 0; i <= Text.Length; i++)
		{
			*(char*)Chars.AddZeroed(sizeof(char)) = i < Text.Length ? Text[i] : '\0';
		}
	}
}

/// <summary>
/// A file name: an FString underneath.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct FFilename
{
	[FieldOffset(0)] public FString Path;
}

/// <summary>
/// A native array of FStrings.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct StringArray
{
	[FieldOffset(0)] public NativeArray Array;

	public int Num() { return Array.ArrayNum; }

	public FString* ItemAt(int Index) { return (FString*)Array.Item(Index, sizeof(FString)); }
}

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct PackageArray
{
	[FieldOffset(0)] public NativeArray Array;

	public int Num() { return Array.ArrayNum; }

	public UPackage** ItemAt(int Index) { return (UPackage**)Array.Item(Index, sizeof(IntPtr)); }

	public void Add(UPackage* Package) { *(UPackage**)Array.AddZeroed(sizeof(IntPtr)) = Package; }

	public void Empty(int Slack) { Array.Empty(Slack, sizeof(IntPtr)); }
}

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct ClassArray
{
	[FieldOffset(0)] public NativeArray Array;

	public int Num() { return Array.ArrayNum; }

	public UClass** ItemAt(int Index) { return (UClass**)Array.Item(Index, sizeof(IntPtr)); }

	public void Add(UClass* Class) { *(UClass**)Array.AddZeroed(sizeof(IntPtr)) = Class; }
}

/// <summary>
/// A set of objects, kept in insertion order.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct ObjectSet
{
	[FieldOffset(0)] public NativeArray Array;

	public int Num() { return Array.ArrayNum; }

	public UObject** ItemAt(int Index) { return (UObject**)Array.Item(Index, sizeof(IntPtr)); }

	public void Add(UObject* Object)
	{
		for (int i = 0; i < Num(); i++)
		{
			if (*ItemAt(i) == Object)
			{
				return;
			}
		}
		*(UObject**)Array.AddZeroed(sizeof(IntPtr)) = Object;
	}

	public void Empty(int Slack) { Array.Empty(Slack, sizeof(IntPtr)); }

	/// <summary>
	/// Removes and returns the first object, or null when the set is empty.
	/// </summary>
	public UObject* PopFirst(int bAllowShrinking)
	{
		if (Num() == 0)
		{
			return null;
		}
		UObject* First = *ItemAt(0);
		Array.RemoveAt(0, sizeof(IntPtr));
		return First;
	}
}

/// <summary>
/// A native array of names (FStrings) read by index.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct NameArray
{
	[FieldOffset(0)] public StringArray Names;

	public FString* GetNameString(int Index) { return Names.ItemAt(Index); }
}

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct ByteArray
{
	[FieldOffset(0)] public NativeArray Array;

	public int Num() { return Array.ArrayNum; }

	public byte* ItemAt(int Index) { return Array.Item(Index, 1); }
}

/// <summary>
/// The 12-byte containers behind DestructContainerA-D and DestructObjectArray: native arrays of
/// pointers, freed by DestructContainerBaseA, DestructContainerBaseB and
/// DestructObjectArrayBase.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct ContainerA { [FieldOffset(0)] public NativeArray Array; }

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct ContainerB { [FieldOffset(0)] public NativeArray Array; }

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct ContainerC { [FieldOffset(0)] public NativeArray Array; }

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct ContainerD { [FieldOffset(0)] public NativeArray Array; }

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct ContainerBaseA { [FieldOffset(0)] public NativeArray Array; }

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct ContainerBaseB { [FieldOffset(0)] public NativeArray Array; }

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct ObjectArray { [FieldOffset(0)] public NativeArray Array; }

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct ObjectArrayBase { [FieldOffset(0)] public NativeArray Array; }

internal partial class Module1
{
	private static readonly GCHandle EmptyChars = GCHandle.Alloc(new char[1], GCHandleType.Pinned);

	/// <summary>
	/// Native heap: zeroed blocks from the process heap.
	/// </summary>
	internal unsafe static void* NativeNew(uint Size)
	{
		byte* Block = (byte*)Marshal.AllocHGlobal((int)Size).ToPointer();
		for (uint i = 0; i < Size; i++)
		{
			Block[i] = 0;
		}
		return Block;
	}

	internal unsafe static void delete(void* Block)
	{
		if (Block != null)
		{
			Marshal.FreeHGlobal(new IntPtr(Block));
		}
	}

	/// <summary>
	/// The characters of a native string; an empty string gives "".
	/// </summary>
	internal unsafe static char* StringChars(FString* String)
	{
		if (String->Chars.ArrayNum == 0)
		{
			return (char*)EmptyChars.AddrOfPinnedObject();
		}
		return (char*)String->Chars.Item(0, sizeof(char));
	}

	/// <summary>
	/// Constructs Dest as a copy of Source.
	/// </summary>
	internal unsafe static FString* CopyString(FString* Dest, FString* Source)
	{
		Dest->Chars.CopyFrom(&Source->Chars, sizeof(char));
		return Dest;
	}

	internal unsafe static void DestructString(FString* String)
	{
		String->Chars.Empty(0, sizeof(char));
	}

	internal unsafe static string appStringFromFString(FString* String)
	{
		return new string(StringChars(String));
	}

	internal unsafe static int appStricmp(char* A, char* B)
	{
		return string.Compare(new string(A), new string(B), StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Frees an array of strings: each string, then the array's storage.
	/// </summary>
	internal unsafe static void DestructStringArray(StringArray* Strings)
	{
		for (int i = 0; i < Strings->Num(); i++)
		{
			DestructString(Strings->ItemAt(i));
		}
		Strings->Array.Empty(0, sizeof(FString));
	}

	internal unsafe static List<string> StringArrayToList(StringArray* Strings)
	{
		List<string> Result = new List<string>(Strings->Num());
		for (int i = 0; i < Strings->Num(); i++)
		{
			Result.Add(appStringFromFString(Strings->ItemAt(i)));
		}
		return Result;
	}

	/// <summary>
	/// Writes the strings into the native array, replacing what it held.
	/// </summary>
	internal unsafe static void ListToStringArray(List<string> Strings, StringArray* OutStrings)
	{
		DestructStringArray(OutStrings);
		foreach (string Text in Strings)
		{
			((FString*)OutStrings->Array.AddZeroed(sizeof(FString)))->Set(Text);
		}
	}

	internal unsafe static void DestructContainerBaseA(ContainerBaseA* Container)
	{
		Container->Array.Empty(0, sizeof(IntPtr));
	}

	internal unsafe static void DestructContainerBaseB(ContainerBaseB* Container)
	{
		Container->Array.Empty(0, sizeof(IntPtr));
	}

	internal unsafe static void DestructObjectArrayBase(ObjectArrayBase* Container)
	{
		Container->Array.Empty(0, sizeof(IntPtr));
	}
}
