/*
 * Tests the module's standalone helpers: building and parsing system tags, trimming branch names,
 * comparing classes and strings, deep-copying an FPickColorStruct in raw memory, and the GC-handle
 * slots behind frame roots.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xunit;

namespace EditorCLR.Tests
{
	public unsafe class Module1Tests
	{
		[Fact]
		public void SystemTagsCarryTheirTypeAndValue()
		{
			string Shared = Module1.MakeSystemTag(ESystemTagType.SharedCollection, "Weapons");
			Assert.Equal("[SharedCollection]Weapons", Shared);
			Assert.Equal(ESystemTagType.SharedCollection, Module1.GetSystemTagType(Shared));
			Assert.Equal("Weapons", Module1.GetTagValue(Shared));
			Assert.True(Module1.IsCollectionTagOfType(Shared, EGADCollection.Type.SHARED_COLLECTION));
			Assert.False(Module1.IsCollectionTagOfType(Shared, EGADCollection.Type.PRIVATE_COLLECTION));

			// A private collection's value carries its owner before the delimiter.
			string Private = Module1.MakeSystemTag(ESystemTagType.PrivateCollection, "Mine");
			// The private tag embeds the current user name and the delimiter before the collection
			// name.
			Assert.StartsWith("[PrivateCollection]" + Environment.UserName + GADDefs.PrivateCollectionUserDelimiter, Private);
			Assert.Equal("Mine", Module1.GetTagValue(Private));
			Assert.True(Module1.IsCollectionTagOfType(Private, EGADCollection.Type.PRIVATE_COLLECTION));

			Assert.Equal(ESystemTagType.Invalid, Module1.GetSystemTagType("Weapons"));
			Assert.Equal(ESystemTagType.Invalid, Module1.GetSystemTagType("[NoSuchType]Weapons"));
			// Without a closing bracket the tag yields an empty value.
			Assert.Equal("", Module1.GetTagValue("[SharedCollection"));
			Assert.False(Module1.IsCollectionTagOfType("Weapons", EGADCollection.Type.SHARED_COLLECTION));
		}

		[Fact]
		public void ValidateBranchNameKeepsTheFirstPartOfAPath()
		{
			Assert.Equal("main", Module1.ValidateBranchName("main"));
			// Only the part before the first slash is kept.
			Assert.Equal("main", Module1.ValidateBranchName("main/sub"));
			// A name that begins with a slash is expected back unchanged.
			Assert.Equal("/main", Module1.ValidateBranchName("/main"));
		}

		[Fact]
		public void ClassesAndStringsCompareWithoutCase()
		{
			UClass* Beta = EngineWorld.NewClass("BetaFactory");
			UClass* Alpha = EngineWorld.NewClass("AlphaFactory");
			((UFactory*)Beta->GetDefaultObject(0))->Description.Set("beta");
			((UFactory*)Alpha->GetDefaultObject(0))->Description.Set("Alpha");
			// The factory descriptions differ in case as well as letters, and the expected order
			// follows the letters.
			Assert.True(Module1.CompareClassNames(Beta, Alpha) > 0);
			Assert.True(Module1.CompareClassNames(Alpha, Beta) < 0);

			FString A = default(FString), B = default(FString);
			A.Set("Texture");
			B.Set("TEXTURE");
			Assert.Equal(0, Module1.CompareStrings(&A, &B));
			B.Set("Textures");
			// A string that is a prefix of another sorts first.
			Assert.True(Module1.CompareStrings(&A, &B) < 0);
			Module1.DestructString(&A);
			Module1.DestructString(&B);
		}

		[Fact]
		public void CopyPickColorStructCopiesEveryFieldAndArray()
		{
			// Raw buffers in the layout the test assumes: ints at offsets 0, 4, 68 and 72, and
			// five arrays 12 bytes apart starting at 8 (8 + 5 × 12 = 68). They are zeroed first so
			// each array starts empty.
			byte* Source = stackalloc byte[76];
			byte* Copy = stackalloc byte[76];
			for (int Offset = 0; Offset < 76; Offset++)
			{
				Source[Offset] = 0;
			}
			int[] Ints = { 0, 4, 68, 72 };
			foreach (int Offset in Ints)
			{
				*(int*)(Source + Offset) = Offset + 1000;
			}
			int[] Arrays = { 8, 20, 32, 44, 56 };
			foreach (int Offset in Arrays)
			{
				NativeArray* Array = (NativeArray*)(Source + Offset);
				*(IntPtr*)Array->AddZeroed(sizeof(IntPtr)) = new IntPtr(Offset);
				*(IntPtr*)Array->AddZeroed(sizeof(IntPtr)) = new IntPtr(Offset + 1);
			}

			// The copy returns the destination pointer.
			Assert.True(Module1.CopyPickColorStruct((FPickColorStruct*)Copy, (FPickColorStruct*)Source) == (FPickColorStruct*)Copy);

			foreach (int Offset in Ints)
			{
				Assert.Equal(Offset + 1000, *(int*)(Copy + Offset));
			}
			foreach (int Offset in Arrays)
			{
				NativeArray* Original = (NativeArray*)(Source + Offset);
				NativeArray* Copied = (NativeArray*)(Copy + Offset);
				Assert.Equal(2, Copied->ArrayNum);
				// Different data pointers show that each array was copied into a buffer of its
				// own.
				Assert.NotEqual(Original->Data, Copied->Data);
				Assert.Equal(new IntPtr(Offset), *(IntPtr*)Copied->Item(0, sizeof(IntPtr)));
				Assert.Equal(new IntPtr(Offset + 1), *(IntPtr*)Copied->Item(1, sizeof(IntPtr)));
				// Both arrays are emptied so each copy's buffer is released.
				Original->Empty(0, sizeof(IntPtr));
				Copied->Empty(0, sizeof(IntPtr));
			}
		}

		[Fact]
		public void RootsHoldTheirTargetUntilDestructed()
		{
			int Slot = 0;
			// Construct stores a GCHandle, with no target yet, in the slot.
			Module1.FrameRootConstruct((FrameRoot*)&Slot);
			GCHandle Handle = GCHandle.FromIntPtr(new IntPtr(Slot));
			Assert.Null(Handle.Target);

			// What the Assign functions do: the slot keeps its handle, the handle takes the target.
			Dictionary<string, int> Map = new Dictionary<string, int> { { "Tag", 1 } };
			Handle.Target = Map;
			// Reading the slot as a dictionary root resolves through the same handle.
			Assert.Same(Map, Module1.DictionaryRootToDictionary((DictionaryRoot*)&Slot));

			Module1.FrameRootDestruct((FrameRoot*)&Slot);
			// Destruct zeroes the slot.
			Assert.Equal(0, Slot);
		}
	}
}
