using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

/// <summary>
/// The asset database: a catalog of tags and which assets carry them. Shared tags are journaled to
/// the file the database is named after, with the branch they were made on; local tags (local
/// collections, ghosts) live in memory only.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 212)]
internal unsafe struct FGameAssetDatabase
{
	/// <summary>
	/// Tag -> where its assets are kept: SharedTag or LocalTag.
	/// </summary>
	[FieldOffset(0)] public NameToIndexMap Catalog;
	/// <summary>
	/// Also the journal's path.
	/// </summary>
	[FieldOffset(4)] public FString DatabaseName;
	[FieldOffset(16)] public FString BranchName;
	[FieldOffset(28)] public TagAssetsIndex TagAssets;
	[FieldOffset(32)] public AssetTagsIndex AssetTags;
	[FieldOffset(36)] public LocalTagAssetsIndex LocalTagAssets;
	[FieldOffset(40)] public LocalAssetTagsIndex LocalAssetTags;
	/// <summary>
	/// Root slot of the journal's writer, opened on the first committed change.
	/// </summary>
	[FieldOffset(44)] public int Journal;
	[FieldOffset(200)] public int bIsReadOnly;
	/// <summary>
	/// Set when the journal has no name or could not be read or written.
	/// </summary>
	[FieldOffset(208)] public int bJournalUnavailable;

	private const int SharedTag = 0;
	internal const int LocalTag = 1;

	private static FGameAssetDatabase* Instance;

	internal static FGameAssetDatabase* Get()
	{
		return Instance;
	}

	/// <summary>
	/// Builds the single database (replacing any earlier one) and replays the journal's entries made
	/// on BranchName.
	/// </summary>
	internal static FGameAssetDatabase* Init(FGameAssetDatabaseStartupConfig* Config, string DatabaseName, string BranchName)
	{
		Destroy();
		FGameAssetDatabase* Db = (FGameAssetDatabase*)Module1.NativeNew((uint)sizeof(FGameAssetDatabase));
		Db->DatabaseName.Set(DatabaseName);
		Db->BranchName.Set(BranchName);
		Db->Catalog.Map.Handle = NativeRoot.Alloc(new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase));
		Db->TagAssets.Handle = NativeRoot.Alloc(new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase));
		Db->AssetTags.Handle = NativeRoot.Alloc(new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase));
		Db->LocalTagAssets.Handle = NativeRoot.Alloc(new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase));
		Db->LocalAssetTags.Handle = NativeRoot.Alloc(new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase));
		Db->Journal = NativeRoot.Alloc(null);
		Db->bIsReadOnly = Config->bIsReadOnly;
		Db->bJournalUnavailable = DatabaseName.Length == 0 ? 1 : 0;
		if (DatabaseName.Length > 0 && File.Exists(DatabaseName))
		{
			try
			{
				foreach (string Line in File.ReadAllLines(DatabaseName))
				{
					// Type, branch, tag, asset
					string[] Fields = Line.Split('\t');
					EJournalEntryType Type;
					if (Fields.Length == 4 && Enum.TryParse(Fields[0], out Type) && Module1.ValidateBranchName(Fields[1]) == BranchName)
					{
						Apply(Db, Type, Fields[2], Fields[3]);
					}
				}
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				JournalUnavailable(Db, e);
			}
		}
		Instance = Db;
		return Db;
	}

	/// <summary>
	/// Closes the journal, frees the database and clears the single instance.
	/// </summary>
	internal static void Destroy()
	{
		FGameAssetDatabase* Db = Instance;
		if (Db == null)
		{
			return;
		}
		Instance = null;
		NativeRoot.Target<IDisposable>(Db->Journal)?.Dispose();
		Module1.DestructIndexBase((IndexBase*)&Db->Journal);
		Module1.DestructIndexMap(&Db->Catalog);
		Module1.DestructIndexA(&Db->TagAssets);
		Module1.DestructIndexB(&Db->AssetTags);
		Module1.DestructIndexC(&Db->LocalTagAssets);
		Module1.DestructIndexD(&Db->LocalAssetTags);
		Module1.DestructString(&Db->DatabaseName);
		Module1.DestructString(&Db->BranchName);
		Module1.delete(Db);
	}

	internal static bool IsReadOnly(FGameAssetDatabase* Db)
	{
		return Db->bIsReadOnly != 0;
	}

	/// <summary>
	/// Fails when the tag exists (names ignore case) or the database is read-only.
	/// </summary>
	internal static bool CreateTag(FGameAssetDatabase* Db, string Tag)
	{
		return Change(Db, EJournalEntryType.CreateTag, Tag, "");
	}

	/// <summary>
	/// Removes a shared tag from the catalog and from every asset.
	/// </summary>
	internal static bool DestroyTag(FGameAssetDatabase* Db, string Tag)
	{
		return Change(Db, EJournalEntryType.DestroyTag, Tag, "");
	}

	/// <summary>
	/// Fails when the tag is not a shared tag of the catalog (a non-collection system tag becomes one)
	/// or the database is read-only; assets that already carry it are left as they are.
	/// </summary>
	internal static bool AddTagToAssetNames(FGameAssetDatabase* Db, ICollection<string> Assets, string Tag)
	{
		return EachAsset(Db, EJournalEntryType.AddTag, Assets, Tag);
	}

	internal static bool RemoveTagFromAssetNames(FGameAssetDatabase* Db, ICollection<string> Assets, string Tag)
	{
		return EachAsset(Db, EJournalEntryType.RemoveTag, Assets, Tag);
	}

	internal static void GetCatalog(FGameAssetDatabase* Db, out List<string> OutTags, ETagQueryOptions.Type Options)
	{
		OutTags = CatalogOf(Db).Keys.Where(Tag => Matches(Tag, Options)).OrderBy(Tag => Tag, StringComparer.OrdinalIgnoreCase).ToList();
	}

	/// <summary>
	/// The asset's shared and local tags, sorted.
	/// </summary>
	internal static void GetTagsForAsset(FGameAssetDatabase* Db, string Asset, ETagQueryOptions.Type Options, out List<string> OutTags)
	{
		OutTags = Find(Db, true, Asset).Where(Tag => Matches(Tag, Options)).ToList();
	}

	/// <summary>
	/// Shared and private collections are shared system tags; a local one is a catalog entry kept in
	/// memory. Fails when the collection exists.
	/// </summary>
	internal static bool CreateCollection(FGameAssetDatabase* Db, string Name, EGADCollection.Type Type)
	{
		switch (Type)
		{
		case EGADCollection.Type.PRIVATE_COLLECTION:
			return CreateTag(Db, Module1.MakeSystemTag(ESystemTagType.PrivateCollection, Name));
		case EGADCollection.Type.LOCAL_COLLECTION:
			return Catalogue(Db, Module1.MakeSystemTag(ESystemTagType.LocalCollection, Name), LocalTag);
		}
		return CreateTag(Db, Module1.MakeSystemTag(ESystemTagType.SharedCollection, Name));
	}

	/// <summary>
	/// Tags the asset in memory only. With bStrictMatch the asset keeps a single local tag of this
	/// tag's system type (a newer ghost time replaces the older one); without it the tag joins the
	/// others (an asset sits in several local collections).
	/// </summary>
	internal static void LocallyApplyTag(FGameAssetDatabase* Db, string Asset, string Tag, bool bStrictMatch)
	{
		if (bStrictMatch)
		{
			ESystemTagType TagType = Module1.GetSystemTagType(Tag);
			foreach (string Old in Find(Db, true, Asset))
			{
				if (Module1.GetSystemTagType(Old) == TagType)
				{
					Relate(Db, true, Old, Asset, false);
				}
			}
		}
		Relate(Db, true, Tag, Asset, true);
	}

	internal static void LocallyRemoveTag(FGameAssetDatabase* Db, string Asset, string Tag)
	{
		Relate(Db, true, Tag, Asset, false);
	}

	private static bool EachAsset(FGameAssetDatabase* Db, EJournalEntryType Type, ICollection<string> Assets, string Tag)
	{
		if (IsReadOnly(Db) || !IsSharedTag(Db, Tag))
		{
			return false;
		}
		foreach (string Asset in Assets)
		{
			Change(Db, Type, Tag, Asset);
		}
		return true;
	}

	/// <summary>
	/// A shared change: applied, then journaled when the database can commit.
	/// </summary>
	private static bool Change(FGameAssetDatabase* Db, EJournalEntryType Type, string Tag, string Asset)
	{
		if (IsReadOnly(Db) || !Apply(Db, Type, Tag, Asset))
		{
			return false;
		}
		if (Module1.CanCommitChanges(Db))
		{
			try
			{
				if (NativeRoot.Target<StreamWriter>(Db->Journal) == null)
				{
					NativeRoot.SetTarget(Db->Journal, new StreamWriter(Module1.GetDatabaseName(Db), true) { AutoFlush = true });
				}
				NativeRoot.Target<StreamWriter>(Db->Journal).WriteLine(string.Join("\t", Type, Module1.appStringFromFString(&Db->BranchName), Tag, Asset));
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				JournalUnavailable(Db, e);
			}
		}
		return true;
	}

	/// <summary>
	/// Applies a shared change to the maps; false when it changes nothing.
	/// </summary>
	private static bool Apply(FGameAssetDatabase* Db, EJournalEntryType Type, string Tag, string Asset)
	{
		bool bShared = InCatalog(Db, Tag, SharedTag);
		switch (Type)
		{
		case EJournalEntryType.CreateTag:
			return Catalogue(Db, Tag, SharedTag);
		case EJournalEntryType.DestroyTag:
			if (bShared)
			{
				CatalogOf(Db).Remove(Tag);
				Drop(Db, false, Tag);
			}
			return bShared;
		case EJournalEntryType.AddTag:
		case EJournalEntryType.RemoveTag:
			return IsSharedTag(Db, Tag) && Relate(Db, false, Tag, Asset, Type == EJournalEntryType.AddTag);
		}
		return false;
	}

	/// <summary>
	/// Whether the tag is a shared tag of the catalog. A system tag that is not a collection's
	/// ([Quarantined], [OutermostPackage], ...) joins the catalog as one on first use.
	/// </summary>
	private static bool IsSharedTag(FGameAssetDatabase* Db, string Tag)
	{
		switch (Module1.GetSystemTagType(Tag))
		{
		case ESystemTagType.Invalid:
		case ESystemTagType.SharedCollection:
		case ESystemTagType.PrivateCollection:
		case ESystemTagType.LocalCollection:
			break;
		default:
			Catalogue(Db, Tag, SharedTag);
			break;
		}
		return InCatalog(Db, Tag, SharedTag);
	}

	private static void JournalUnavailable(FGameAssetDatabase* Db, Exception e)
	{
		Db->bJournalUnavailable = 1;
		Module1.WriteLog(EName.Warning, "Asset database journal unavailable: " + e.Message);
	}

	private static bool Matches(string Tag, ETagQueryOptions.Type Options)
	{
		ESystemTagType TagType = Module1.GetSystemTagType(Tag);
		switch (Options)
		{
		case ETagQueryOptions.Type.eTAGQUERYOPTIONS_RegularTags:
			return TagType == ESystemTagType.Invalid;
		case ETagQueryOptions.Type.eTAGQUERYOPTIONS_CollectionsOnly:
			return TagType == ESystemTagType.SharedCollection || TagType == ESystemTagType.PrivateCollection || TagType == ESystemTagType.LocalCollection;
		case ETagQueryOptions.Type.eTAGQUERYOPTIONS_DateAddedOnly:
			return TagType == ESystemTagType.DateAdded;
		}
		return true;
	}

	internal static Dictionary<string, int> CatalogOf(FGameAssetDatabase* Db)
	{
		return Module1.DictionaryRootToDictionary(&Db->Catalog.Map);
	}

	internal static bool InCatalog(FGameAssetDatabase* Db, string Tag, int Kind)
	{
		int Found;
		return CatalogOf(Db).TryGetValue(Tag, out Found) && Found == Kind;
	}

	private static bool Catalogue(FGameAssetDatabase* Db, string Tag, int Kind)
	{
		if (CatalogOf(Db).ContainsKey(Tag))
		{
			return false;
		}
		CatalogOf(Db).Add(Tag, Kind);
		return true;
	}

	/// <summary>
	/// One of the four indexes: shared or local, by tag (tag -> assets) or by asset (asset -> tags).
	/// </summary>
	private static Dictionary<string, HashSet<string>> Index(FGameAssetDatabase* Db, bool bLocal, bool bByAsset)
	{
		int* Slot = bLocal ? (bByAsset ? &Db->LocalAssetTags.Handle : &Db->LocalTagAssets.Handle) : (bByAsset ? &Db->AssetTags.Handle : &Db->TagAssets.Handle);
		return NativeRoot.Target<Dictionary<string, HashSet<string>>>(*Slot);
	}

	/// <summary>
	/// Links or unlinks a tag and an asset in both indexes of one kind; false when nothing changed.
	/// </summary>
	private static bool Relate(FGameAssetDatabase* Db, bool bLocal, string Tag, string Asset, bool bLink)
	{
		return Edit(Index(Db, bLocal, false), Tag, Asset, bLink) & Edit(Index(Db, bLocal, true), Asset, Tag, bLink);
	}

	private static bool Edit(Dictionary<string, HashSet<string>> Index, string Key, string Value, bool bAdd)
	{
		HashSet<string> Values;
		if (!Index.TryGetValue(Key, out Values))
		{
			if (!bAdd)
			{
				return false;
			}
			Index.Add(Key, Values = new HashSet<string>(StringComparer.OrdinalIgnoreCase));
		}
		bool bChanged = bAdd ? Values.Add(Value) : Values.Remove(Value);
		if (Values.Count == 0)
		{
			Index.Remove(Key);
		}
		return bChanged;
	}

	/// <summary>
	/// What the key is linked to in the shared and the local indexes together, sorted.
	/// </summary>
	internal static List<string> Find(FGameAssetDatabase* Db, bool bByAsset, string Key)
	{
		SortedSet<string> Found = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
		HashSet<string> Values;
		foreach (bool bLocal in new[] { false, true })
		{
			if (Index(Db, bLocal, bByAsset).TryGetValue(Key, out Values))
			{
				Found.UnionWith(Values);
			}
		}
		return Found.ToList();
	}

	internal static void Drop(FGameAssetDatabase* Db, bool bLocal, string Tag)
	{
		HashSet<string> Assets;
		if (Index(Db, bLocal, false).TryGetValue(Tag, out Assets))
		{
			foreach (string Asset in Assets.ToList())
			{
				Relate(Db, bLocal, Tag, Asset, false);
			}
		}
	}
}

internal partial class Module1
{
	/// <summary>
	/// The assets that carry the tag; the list is never null.
	/// </summary>
	internal unsafe static void GetAssetsWithTag(FGameAssetDatabase* _self, string InTag, out List<string> OutAssetFullNames)
	{
		OutAssetFullNames = FGameAssetDatabase.Find(_self, false, InTag);
	}

	/// <summary>
	/// Drops a local tag from every asset, and from the catalog when it is a local entry there (a
	/// local collection destroyed).
	/// </summary>
	internal unsafe static void DestroyLocalTag(FGameAssetDatabase* _self, string InTag)
	{
		if (FGameAssetDatabase.InCatalog(_self, InTag, FGameAssetDatabase.LocalTag))
		{
			FGameAssetDatabase.CatalogOf(_self).Remove(InTag);
		}
		FGameAssetDatabase.Drop(_self, true, InTag);
	}

	/// <summary>
	/// A private collection's value: its owner, the delimiter, its name.
	/// </summary>
	internal static string MakePrivateCollectionValue(string InCollectionName)
	{
		return Environment.UserName + GADDefs.PrivateCollectionUserDelimiter + InCollectionName;
	}

	internal static bool IsPrivateCollectionOwnedByUser(string Tag)
	{
		return GetSystemTagType(Tag) == ESystemTagType.PrivateCollection && Tag.Substring(Tag.IndexOf(']') + 1).StartsWith(MakePrivateCollectionValue(""), StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Frees a name-to-index map's root slot.
	/// </summary>
	internal unsafe static void DestructNameToIndexMapBase(NameToIndexMapBase* _self)
	{
		FreeRoot(&_self->Map.Handle);
	}

	/// <summary>
	/// Frees an index's root slot.
	/// </summary>
	internal unsafe static void DestructIndexBase(IndexBase* _self)
	{
		FreeRoot(&_self->Handle);
	}

	private unsafe static void FreeRoot(int* Slot)
	{
		GCHandle.FromIntPtr(new IntPtr(*Slot)).Free();
		*Slot = 0;
	}
}
