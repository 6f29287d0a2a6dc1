// Stand-in for the host editor and its native engine side, which load this module and are not here.
// It keeps one small world that a host (the example, the tests) fills: packages, objects with class
// and outer, the selection set and each package's source-control state. Called members only.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal enum EName
{
	Log = 0,
	Warning = 1,
}

internal enum ECallbackEventType
{
	Focused = 1,
	Lost_Focus = 2,
	ObjectPropertyChanged = 10,
	ObjectModified = 11,
	LoadSelectedAssetsIfNeeded = 25,
	PreGarbageCollection = 60,
	RefreshContentBrowser = 61,
	DisableBrowserWindow = 65,
	EnableBrowserWindow = 66,
}

internal enum ESourceControlState
{
	UNKNOWN = 0,
	NOT_IN_DEPOT = 1,
	CURRENT = 2,
	NOT_CURRENT = 3,
	CHECKED_OUT = 4,
	ADDED = 5,
	DELETED = 6,
	OPENED_FOR_MERGE = 7,
}

[StructLayout(LayoutKind.Sequential)]
internal struct VectorRegister
{
	public float X;
	public float Y;
	public float Z;
	public float W;
}

/// <summary>
/// Every engine object is one 84-byte native block; +0 is its index in the world.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 84)]
internal unsafe struct UObject
{
	[FieldOffset(0)] public int Index;
}

[StructLayout(LayoutKind.Explicit, Size = 84)]
internal unsafe struct UClass
{
	[FieldOffset(0)] public int Index;

	public UObject* GetDefaultObject(uint bForce)
	{
		return EngineWorld.Records[Index].DefaultObject;
	}
}

[StructLayout(LayoutKind.Explicit, Size = 84)]
internal unsafe struct UPackage
{
	[FieldOffset(0)] public int Index;
	[FieldOffset(4)] public int PackageFlags;

	public uint IsFullyLoaded()
	{
		return EngineWorld.Records[Index].bFullyLoaded ? 1u : 0u;
	}
}

/// <summary>
/// A factory's default object: its description is the FString at +72.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 84)]
internal unsafe struct UFactory
{
	[FieldOffset(0)] public int Index;
	[FieldOffset(72)] public FString Description;
}

/// <summary>
/// A browsable type: a description and the classes it shows, kept in the world's record.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 84)]
internal unsafe struct UGenericBrowserType
{
	[FieldOffset(0)] public int Index;
	[FieldOffset(72)] public FString Description;

	public FString* GetBrowserTypeDescription()
	{
		fixed (FString* Result = &Description)
		{
			return Result;
		}
	}
}

[StructLayout(LayoutKind.Explicit, Size = 20)]
internal unsafe struct FObjectThumbnail
{
	[FieldOffset(0)] public int ImageWidth;
	[FieldOffset(4)] public int ImageHeight;
	[FieldOffset(8)] public ByteArray ImageData;

	public ByteArray* AccessImageData()
	{
		fixed (ByteArray* Result = &ImageData)
		{
			return Result;
		}
	}

	public int GetImageWidth() { return ImageWidth; }

	public int GetImageHeight() { return ImageHeight; }
}

[StructLayout(LayoutKind.Explicit, Size = 24)]
internal struct FObjectSupportedCommandType
{
	[FieldOffset(0)] public int CommandId;
	[FieldOffset(4)] public int ParentCommandIndex;
	[FieldOffset(8)] public FString LocalizedName;
	[FieldOffset(20)] public int Flags;
}

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct SupportedCommandArray
{
	[FieldOffset(0)] public NativeArray Array;

	public int Num() { return Array.ArrayNum; }

	public FObjectSupportedCommandType* ItemAt(int Index)
	{
		return (FObjectSupportedCommandType*)Array.Item(Index, sizeof(FObjectSupportedCommandType));
	}
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
internal struct FSelectedAssetInfo
{
	[FieldOffset(4)] public FString AssetFullName;
}

/// <summary>
/// The host's file dialog: its chosen path is all this side keeps.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct wxFileDialog
{
	[FieldOffset(0)] public FString Path;
}

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct WxFileDialog
{
	[FieldOffset(0)] public wxFileDialog Dialog;
}

internal struct HWND__
{
}

/// <summary>
/// A docked browser window of the host: its dock id.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct WxBrowser
{
	[FieldOffset(0)] public int DockID;
}

[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct WxContentBrowserHost
{
	[FieldOffset(0)] public WxBrowser Browser;
}

/// <summary>
/// The editor application's remembered paths.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 48)]
internal struct FEditorApp
{
	[FieldOffset(0)] public FString LastExportPath;
	[FieldOffset(12)] public FString LastImportPath;
	[FieldOffset(24)] public FString LastOpenPath;
	[FieldOffset(36)] public FString LastSavePath;
}

/// <summary>
/// The host's browser manager: which docked browsers are shown, and which one has focus.
/// </summary>
internal class WxBrowserManager
{
	public readonly HashSet<int> VisibleDockIDs = new HashSet<int>();
	public IntPtr FocusedBrowser;
}

/// <summary>
/// The engine's objects. Each object is a native block whose +0 indexes its record here.
/// </summary>
internal unsafe static partial class EngineWorld
{
	internal class ObjectRecord
	{
		public string Name;
		public UClass* Class;
		public UObject* Outer;
		public UObject* Object;
		public UObject* DefaultObject;
		public bool bFullyLoaded = true;
		public bool bMap;
		public ESourceControlState SCCState = ESourceControlState.NOT_IN_DEPOT;
	}

	public static readonly List<ObjectRecord> Records = new List<ObjectRecord>();

	/// <summary>
	/// The global selection set.
	/// </summary>
	public static readonly List<IntPtr> Selection = new List<IntPtr>();

	public static readonly WxBrowserManager BrowserManager = new WxBrowserManager();

	public static UObject* NewObject(UClass* Class, UObject* Outer, string Name)
	{
		UObject* Object = (UObject*)Module1.NativeNew((uint)sizeof(UObject));
		Object->Index = Records.Count;
		Records.Add(new ObjectRecord { Name = Name, Class = Class, Outer = Outer, Object = Object });
		return Object;
	}

	/// <summary>
	/// A class named Name with a default object of its own.
	/// </summary>
	public static UClass* NewClass(string Name)
	{
		UClass* Class = (UClass*)NewObject(StaticClass("Class"), null, Name);
		Records[Class->Index].DefaultObject = NewObject(Class, null, "Default__" + Name);
		return Class;
	}

	public static UPackage* NewPackage(string Name, UPackage* Outer)
	{
		return (UPackage*)NewObject(StaticClass("Package"), (UObject*)Outer, Name);
	}

	public static UClass* StaticClass(string Name)
	{
		foreach (ObjectRecord Record in Records)
		{
			if (Record.Class != null && Records[Record.Class->Index].Name == "Class" && Record.Name == Name)
			{
				return (UClass*)Record.Object;
			}
		}
		if (Name == "Class")
		{
			UObject* Object = NewObject(null, null, "Class");
			Records[Object->Index].Class = (UClass*)Object;
			return (UClass*)Object;
		}
		return NewClass(Name);
	}

	public static ObjectRecord Record(void* Object)
	{
		return Records[((UObject*)Object)->Index];
	}

	public static UObject* GetOutermost(UObject* Object)
	{
		while (Record(Object).Outer != null)
		{
			Object = Record(Object).Outer;
		}
		return Object;
	}

	/// <summary>
	/// "Package.Group.Name"
	/// </summary>
	public static string GetPathName(UObject* Object)
	{
		ObjectRecord ObjectRecord = Record(Object);
		return ObjectRecord.Outer == null ? ObjectRecord.Name : GetPathName(ObjectRecord.Outer) + "." + ObjectRecord.Name;
	}

	/// <summary>
	/// "ClassName Package.Group.Name"
	/// </summary>
	public static string GetFullName(UObject* Object)
	{
		return Record(Record(Object).Class).Name + " " + GetPathName(Object);
	}

	/// <summary>
	/// The top-level package named by the first part of an asset path, or null.
	/// </summary>
	public static ObjectRecord FindPackageOfPath(string AssetPathName)
	{
		string PackageName = AssetPathName.Split('.')[0];
		foreach (ObjectRecord Record in Records)
		{
			if (Record.Outer == null && Record.Class != null && Records[Record.Class->Index].Name == "Package" && Record.Name.Equals(PackageName, StringComparison.OrdinalIgnoreCase))
			{
				return Record;
			}
		}
		return null;
	}
}

namespace UnrealEd
{
	internal static class ObjectTools
	{
		internal enum EInUseSearchOption
		{
			ObjectTools_eInUseSearchOption_LoadedLevelsOnly = 0,
			ObjectTools_eInUseSearchOption_VisibleLevelsOnly = 1,
			ObjectTools_eInUseSearchOption_AllLevels = 2,
		}

		/// <summary>
		/// The objects found in use by the last search, and the levels it searched.
		/// </summary>
		internal static readonly List<IntPtr> InUseObjects = new List<IntPtr>();
		internal static EInUseSearchOption LastSearchOption;

		/// <summary>
		/// Marks the objects of the map packages (the levels) as in use. Levels not fully loaded
		/// count only when all levels are searched.
		/// </summary>
		internal unsafe static void TagInUseObjects(EInUseSearchOption Option)
		{
			LastSearchOption = Option;
			InUseObjects.Clear();
			foreach (EngineWorld.ObjectRecord Record in EngineWorld.Records)
			{
				if (Record.Outer == null)
				{
					continue;
				}
				EngineWorld.ObjectRecord Level = EngineWorld.Record(EngineWorld.GetOutermost(Record.Object));
				if (Level.bMap && (Level.bFullyLoaded || Option == EInUseSearchOption.ObjectTools_eInUseSearchOption_AllLevels))
				{
					InUseObjects.Add(new IntPtr(Record.Object));
				}
			}
		}
	}
}

internal partial class Module1
{
	internal static int GIsUnitTesting = 0;

	internal static int GIsPlayInEditorWorld = 0;

	internal unsafe static FEditorApp* GApp = (FEditorApp*)NativeNew((uint)sizeof(FEditorApp));

	/// <summary>
	/// The editor engine object.
	/// </summary>
	internal unsafe static UObject* GUnrealEd = null;

	private static readonly Stopwatch SecondsClock = Stopwatch.StartNew();

	internal static double appSeconds()
	{
		return SecondsClock.Elapsed.TotalSeconds;
	}

	internal static void WriteLog(EName Event, string Text)
	{
		Console.Error.WriteLine(Event + ": " + Text);
	}

	internal static VectorRegister MakeVectorRegister(float X, float Y, float Z, float W)
	{
		VectorRegister Result;
		Result.X = X;
		Result.Y = Y;
		Result.Z = Z;
		Result.W = W;
		return Result;
	}

	internal unsafe static WxBrowserManager GetBrowserManager(UObject* Editor)
	{
		return EngineWorld.BrowserManager;
	}

	internal unsafe static int GetBrowserDockID(WxBrowser* Browser)
	{
		return Browser->DockID;
	}

	internal static void ShowBrowserWindow(WxBrowserManager Manager, int DockID, int bShow)
	{
		if (bShow != 0)
		{
			Manager.VisibleDockIDs.Add(DockID);
		}
		else
		{
			Manager.VisibleDockIDs.Remove(DockID);
		}
	}

	/// <summary>
	/// The browser tells the host it has taken focus.
	/// </summary>
	internal unsafe static void NotifyBrowserFocused(FContentBrowser* Browser)
	{
		EngineWorld.BrowserManager.FocusedBrowser = new IntPtr(Browser);
	}

	internal unsafe static void DestructWxFileDialog(wxFileDialog* Dialog)
	{
		DestructString(&Dialog->Path);
	}

	internal static bool NativeIsMapPackageAsset(string AssetPathName)
	{
		EngineWorld.ObjectRecord Package = EngineWorld.FindPackageOfPath(AssetPathName);
		return Package != null && Package.bMap;
	}

	/// <summary>
	/// A path whose top-level package the engine knows.
	/// </summary>
	internal static bool NativeIsAssetValidForLoading(string AssetPathName)
	{
		return AssetPathName.Length > 0 && EngineWorld.FindPackageOfPath(AssetPathName) != null;
	}

	/// <summary>
	/// A loadable asset that is not inside a map.
	/// </summary>
	internal static bool NativeIsAssetValidForPlacing(string AssetPathName)
	{
		return NativeIsAssetValidForLoading(AssetPathName) && !NativeIsMapPackageAsset(AssetPathName);
	}

	/// <summary>
	/// A full name "Class Path" whose asset is loadable and not inside a map.
	/// </summary>
	internal static bool NativeIsAssetValidForTagging(string AssetFullName)
	{
		int Space = AssetFullName.IndexOf(' ');
		return Space > 0 && NativeIsAssetValidForPlacing(AssetFullName.Substring(Space + 1));
	}

	internal unsafe static void NativeCheckOutRootPackages(PackageArray* Packages)
	{
		for (int i = 0; i < Packages->Num(); i++)
		{
			UPackage* Package = *Packages->ItemAt(i);
			if (Package != null)
			{
				EngineWorld.Record(EngineWorld.GetOutermost((UObject*)Package)).SCCState = ESourceControlState.CHECKED_OUT;
			}
		}
	}

	[DllImport("user32.dll")]
	internal unsafe static extern int ShowWindow(HWND__* hWnd, int nCmdShow);

	[DllImport("user32.dll")]
	internal unsafe static extern int SetWindowPos(HWND__* hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

	[DllImport("user32.dll")]
	internal unsafe static extern int EnableWindow(HWND__* hWnd, int bEnable);

	[DllImport("user32.dll")]
	internal unsafe static extern int IsWindowVisible(HWND__* hWnd);
}
