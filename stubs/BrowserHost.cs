// Stand-in for the host engine's side of the content browser: the containers the browser hands to
// the engine (name sets, type maps, package maps), the engine's package filtering and package
// commands (load, unload, save, check for errors), and what the host's world keeps for the browser
// (browsable types, factories, shared-thumbnail classes, collection admins, floating and cloned
// browser windows, recent assets). Called members only.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;

// Asset full names in the order they were added, each once (case ignored).
internal sealed class AssetNames : KeyedCollection<string, string>
{
	public AssetNames() : base(StringComparer.OrdinalIgnoreCase) { }

	protected override string GetKeyForItem(string Name) { return Name; }

	protected override void InsertItem(int Index, string Name)
	{
		if (!Contains(Name))
		{
			base.InsertItem(Index, Name);
		}
	}
}

// The names of the assets an asset query found in the asset database.
[StructLayout(LayoutKind.Explicit, Size = 72)]
internal unsafe struct AssetNameSet
{
	[FieldOffset(0)] public int Root;
	public AssetNames Names { get { return NativeRoot.Target<AssetNames>(Root); } set { NativeRoot.SetTarget(Root, value); } }

	public int Num() { return Names.Count; }

	public static AssetNameSet* Construct(AssetNameSet* Set)
	{
		Set->Root = NativeRoot.Alloc(new AssetNames());
		return Set;
	}
}

// The names of the loaded assets an asset query found.
[StructLayout(LayoutKind.Explicit, Size = 60)]
internal unsafe struct LoadedAssetNameSet
{
	[FieldOffset(0)] public int Root;
	public AssetNames Names { get { return NativeRoot.Target<AssetNames>(Root); } set { NativeRoot.SetTarget(Root, value); } }

	public static LoadedAssetNameSet* Construct(LoadedAssetNameSet* Set)
	{
		Set->Root = NativeRoot.Alloc(new AssetNames());
		return Set;
	}
}

// Class -> the browsable types that show it.
[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct ClassToBrowsableTypeMap
{
	[FieldOffset(0)] public int Root;
	public Dictionary<IntPtr, List<IntPtr>> Map { get { return NativeRoot.Target<Dictionary<IntPtr, List<IntPtr>>>(Root); } }
}

// Browsable type -> the classes it shows.
[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct BrowsableTypeToClassMap
{
	[FieldOffset(0)] public int Root;
	public Dictionary<IntPtr, List<IntPtr>> Map { get { return NativeRoot.Target<Dictionary<IntPtr, List<IntPtr>>>(Root); } }
}

[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct BrowserTypeArray
{
	[FieldOffset(0)] public NativeArray Array;
	public int Num() { return Array.ArrayNum; }
	public UGenericBrowserType** ItemAt(int Index) { return (UGenericBrowserType**)Array.Item(Index, sizeof(IntPtr)); }
	public void Add(UGenericBrowserType* Type) { *(UGenericBrowserType**)Array.AddZeroed(sizeof(IntPtr)) = Type; }
}

[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct PackageSet
{
	[FieldOffset(0)] public int Root;
	public HashSet<IntPtr> Packages { get { return NativeRoot.Target<HashSet<IntPtr>>(Root); } }
}

// Package -> the full names of its assets.
[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct PackageAssetMap
{
	[FieldOffset(0)] public int Root;
	public Dictionary<IntPtr, List<string>> Map { get { return NativeRoot.Target<Dictionary<IntPtr, List<string>>>(Root); } }
}

internal unsafe static partial class EngineWorld
{
	// A browsable type: its object (whose Description names it), the classes it shows and the border
	// color (ARGB) of their assets.
	internal class BrowserTypeInfo
	{
		public UGenericBrowserType* Type;
		public List<IntPtr> Classes = new List<IntPtr>();
		public uint BorderColor;
	}

	public static readonly List<BrowserTypeInfo> BrowserTypes = new List<BrowserTypeInfo>();

	// Factory class (its default object a UFactory with a Description) -> the class it creates.
	public static readonly Dictionary<IntPtr, IntPtr> Factories = new Dictionary<IntPtr, IntPtr>();

	// Classes whose thumbnails all show one shared image.
	public static readonly List<IntPtr> SharedThumbnailClasses = new List<IntPtr>();

	// User names allowed to rename and destroy shared collections.
	public static readonly HashSet<string> CollectionsAdmins = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

	public static readonly HashSet<int> FloatingDockIDs = new HashSet<int>();

	// The content browsers the host opened for clones; the host ticks and tears them down.
	public static readonly List<IntPtr> ContentBrowsers = new List<IntPtr>();

	// The user's recently used assets (full names), newest first, as the editor saved them.
	public static readonly List<string> RecentAssetFullNames = new List<string>();

	public static string GetClassName(void* Object) { return Record(Record(Object).Class).Name; }

	// The object whose path name is PathName (case ignored), or null.
	public static UObject* FindObject(string PathName)
	{
		return (UObject*)Records.Where(Candidate => Candidate.Class != null && GetPathName(Candidate.Object).Equals(PathName, StringComparison.OrdinalIgnoreCase)).Select(Found => new IntPtr(Found.Object)).FirstOrDefault();
	}

	// The object of a full name "Class Package.Group.Name", loaded (with its missing outer packages)
	// when it is not in memory.
	public static UObject* LoadObject(string FullName)
	{
		int Space = FullName.IndexOf(' ');
		string PathName = FullName.Substring(Space + 1);
		UObject* Object = FindObject(PathName);
		if (Object == null)
		{
			int Dot = PathName.LastIndexOf('.');
			UObject* Outer = Dot < 0 ? null : LoadObject("Package " + PathName.Substring(0, Dot));
			Object = NewObject(StaticClass(FullName.Substring(0, Space)), Outer, PathName.Substring(Dot + 1));
		}
		return Object;
	}
}

internal partial class Module1
{
	// Sorts the packages of the engine's assets: a package holding an asset of one of the classes in
	// ObjectTypes goes into OutFilteredPackageMap with those assets (and into OutPackageList), one
	// holding another asset into OutGroupPackages.
	internal unsafe static void NativeGetFilteredPackageList(ClassToBrowsableTypeMap* ObjectTypes, PackageAssetMap* OutFilteredPackageMap, PackageSet* OutGroupPackages, PackageArray* OutPackageList)
	{
		foreach (EngineWorld.ObjectRecord Asset in EngineWorld.Records)
		{
			if (Asset.Outer == null || EngineWorld.GetClassName(Asset.Object) == "Package" || EngineWorld.GetClassName(Asset.Outer) != "Package")
			{
				continue;
			}
			IntPtr Package = new IntPtr(Asset.Outer);
			if (!ObjectTypes->Map.ContainsKey(new IntPtr(Asset.Class)))
			{
				OutGroupPackages->Packages.Add(Package);
			}
			else if (OutFilteredPackageMap->Map.ContainsKey(Package))
			{
				OutFilteredPackageMap->Map[Package].Add(EngineWorld.GetFullName(Asset.Object));
			}
			else
			{
				OutFilteredPackageMap->Map.Add(Package, new List<string> { EngineWorld.GetFullName(Asset.Object) });
				OutPackageList->Add((UPackage*)Package);
			}
		}
	}

	// Opens a new browser window (on a free dock id) and starts a content browser in it.
	internal unsafe static FContentBrowser* CloneBrowser(HWND__* ParentWindow)
	{
		WxContentBrowserHost* Host = (WxContentBrowserHost*)NativeNew((uint)sizeof(WxContentBrowserHost));
		Host->Browser.DockID = EngineWorld.BrowserManager.VisibleDockIDs.DefaultIfEmpty(0).Max() + 1;
		ShowBrowserWindow(EngineWorld.BrowserManager, Host->Browser.DockID, 1);
		FContentBrowser* Browser = ContentBrowserCreate(Host, ParentWindow);
		EngineWorld.ContentBrowsers.Add(new IntPtr(Browser));
		return Browser;
	}

	// The host fully loads the packages, loading by name those not in memory (null entries).
	internal unsafe static void NativeFullyLoadPackages(PackageArray* Packages, NameArray* PackageNames)
	{
		for (int PackageIndex = 0; PackageIndex < Packages->Num(); PackageIndex++)
		{
			UPackage* Package = *Packages->ItemAt(PackageIndex);
			UObject* Loaded = Package != null ? (UObject*)Package : EngineWorld.LoadObject("Package " + appStringFromFString(PackageNames->GetNameString(PackageIndex)));
			EngineWorld.Record(Loaded).bFullyLoaded = true;
		}
	}

	internal unsafe static void NativeUnloadPackages(PackageArray* Packages)
	{
		EachPackage(Packages, Record => Record.bFullyLoaded = false);
	}

	// Saving and checking for errors are the host's; this stand-in logs them.
	internal unsafe static void NativeSavePackages(PackageArray* Packages)
	{
		EachPackage(Packages, Record => WriteLog(EName.Log, "Saved package " + Record.Name));
	}

	internal unsafe static void NativeCheckPackagesForErrors(PackageArray* Packages)
	{
		EachPackage(Packages, Record => WriteLog(EName.Log, "Checked package " + Record.Name + " for errors"));
	}

	private unsafe static void EachPackage(PackageArray* Packages, Action<EngineWorld.ObjectRecord> Action)
	{
		for (int PackageIndex = 0; PackageIndex < Packages->Num(); PackageIndex++)
		{
			if (*Packages->ItemAt(PackageIndex) != null)
			{
				Action(EngineWorld.Record(*Packages->ItemAt(PackageIndex)));
			}
		}
	}

	// The host runs a browsable type's command on the selected objects; this stand-in logs it.
	internal unsafe static void NativeInvokeCustomObjectCommand(int CommandId)
	{
		EngineWorld.Selection.ForEach(Selected => WriteLog(EName.Log, string.Format("Command {0} on {1}", CommandId, EngineWorld.GetFullName((UObject*)Selected))));
	}
}
