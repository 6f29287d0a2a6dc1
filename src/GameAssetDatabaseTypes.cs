using System;
using System.Runtime.InteropServices;

/// <summary>
/// The asset database's start settings: 14 ints whose defaults ConstructStartupConfig sets.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 56)]
internal struct FGameAssetDatabaseStartupConfig
{
	/// <summary>
	/// A read-only database still reads its journal but refuses every shared change.
	/// </summary>
	[FieldOffset(0)] public int bIsReadOnly;
}

internal static class GADDefs
{
	/// <summary>
	/// The names between the brackets of a system tag, indexed by ESystemTagType.
	/// </summary>
	internal static readonly string[] SystemTagTypeNames = Enum.GetNames(typeof(ESystemTagType));

	/// <summary>
	/// Separates the owner from the name in a private collection's value; user names cannot hold it.
	/// </summary>
	internal const char PrivateCollectionUserDelimiter = ':';

	internal const int MaxTagLength = 64;
}

internal class ETagQueryOptions
{
	internal enum Type
	{
		eTAGQUERYOPTIONS_RegularTags,
		eTAGQUERYOPTIONS_AllTags,
		eTAGQUERYOPTIONS_CollectionsOnly,
		eTAGQUERYOPTIONS_DateAddedOnly
	}
}

internal class EGADCollection
{
	internal enum Type
	{
		SHARED_COLLECTION,
		PRIVATE_COLLECTION,
		LOCAL_COLLECTION
	}
}

/// <summary>
/// A 4-byte native root slot holding a GCHandle to a Dictionary&lt;string, int&gt;.
/// </summary>
internal struct DictionaryRoot { public int Handle; }

/// <summary>
/// The database's name-to-index map (freed by DestructIndexMap, which reads it as
/// NameToIndexMapBase).
/// </summary>
internal struct NameToIndexMap { public DictionaryRoot Map; }

internal struct NameToIndexMapBase { public DictionaryRoot Map; }

/// <summary>
/// Root slots of the database's indexes, each a Dictionary&lt;string, HashSet&lt;string&gt;&gt; (freed by
/// DestructIndexA-D, which read them as IndexBase).
/// </summary>
internal struct TagAssetsIndex { public int Handle; }

internal struct AssetTagsIndex { public int Handle; }

internal struct LocalTagAssetsIndex { public int Handle; }

internal struct LocalAssetTagsIndex { public int Handle; }

internal struct IndexBase { public int Handle; }
