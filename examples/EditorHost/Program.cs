// The host's part, in short: it fills the engine stand-in, starts the asset database and calls the
// module's native entry points with native strings and arrays, then prints what the database holds.
//   EditorHost <database file> <branch> <tag> <collection> <asset full name>...
//   EditorHost --bug <summary> [log file...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static unsafe class Program
{
	private static int Main(string[] Args)
	{
		// With --bug, Args[1] is the summary and any later arguments are passed on as log files.
		// For example, "--bug Crash a.log b.log" reports "Crash" with a.log and b.log.
		if (Args.Length >= 2 && Args[0] == "--bug")
		{
			bool bSubmitted = BugReporting.BugReporter.ShowSubmitBugDialog(Args.Skip(2).ToList(), "", Args[1], "Reported from the example host.", "Minor", "Single", "Always", "Bug", "Editor", "Content Browser", "1.0", 0u, "None");
			Console.WriteLine(bSubmitted ? "Bug report submitted." : "Bug report not submitted.");
			return bSubmitted ? 0 : 1;
		}
		// The database mode needs a database file, a branch, a tag, a collection and at least one
		// asset full name.
		if (Args.Length < 5)
		{
			Console.Error.WriteLine("usage: EditorHost <database file> <branch> <tag> <collection> <asset full name>...");
			Console.Error.WriteLine("       EditorHost --bug <summary> [log file...]");
			return 2;
		}
		string Tag = Args[2];
		string Collection = Args[3];
		List<string> Assets = Args.Skip(4).ToList();

		// The engine's side: its remembered paths, and a package and an object for each asset.
		Module1.GApp->LastOpenPath.Set(Directory.GetCurrentDirectory());
		Module1.GApp->LastSavePath.Set(Directory.GetCurrentDirectory());
		foreach (string Asset in Assets)
		{
			// Each full name is read as a class, then a space, then a dotted path. The first path
			// piece names the package and the last piece names the object. For example, "Texture2D
			// Pkg.Group.Tex" gives class Texture2D, package Pkg and object Tex.
			string[] ClassAndPath = Asset.Split(' ');
			string[] Path = ClassAndPath[ClassAndPath.Length - 1].Split('.');
			UPackage* Package = EngineWorld.NewPackage(Path[0], null);
			EngineWorld.NewObject(EngineWorld.StaticClass(ClassAndPath[0]), (UObject*)Package, Path[Path.Length - 1]);
		}

		// The config must be constructed before Init reads its read-only flag. Init replaces any
		// earlier database and replays this branch's journal entries, so the first catalog printed
		// can already hold tags from earlier runs on the same file.
		FGameAssetDatabaseStartupConfig Config;
		Module1.ConstructStartupConfig(&Config);
		FGameAssetDatabase* Database = FGameAssetDatabase.Init(&Config, Args[0], Args[1]);
		Console.WriteLine("Database: " + Module1.GetDatabaseName(Database));
		PrintCatalog(Database, "Catalog read back: ");

		FString TagName = default(FString), CopyName = default(FString), CollectionName = default(FString);
		TagName.Set(Tag);
		CopyName.Set(Tag + "Copy");
		CollectionName.Set(Collection);
		StringArray AssetNames = default(StringArray), InCollection = default(StringArray);
		// AssetNames is a native copy of the asset list. It must be freed with DestructStringArray
		// once the native calls are done.
		Module1.ListToStringArray(Assets, &AssetNames);

		Report("CreateTagNative", Module1.CreateTagNative(Database, &TagName) != 0);
		Report("AddTagToAssetsNative", Module1.AddTagToAssetsNative(Database, &AssetNames, &TagName) != 0);
		// The copy is destroyed again right away, so a run where every step succeeds leaves only
		// the tag and the collection.
		Report("CopyTag to " + Tag + "Copy", Module1.CopyTag(Database, Tag, Tag + "Copy", false));
		Report("DestroyTagNative " + Tag + "Copy", Module1.DestroyTagNative(Database, &CopyName) != 0);
		Report("CreateCollectionNative", Module1.CreateCollectionNative(Database, &CollectionName, EGADCollection.Type.SHARED_COLLECTION) != 0);
		Report("AddAssetsToCollectionNative", Module1.AddAssetsToCollectionNative(Database, &CollectionName, EGADCollection.Type.SHARED_COLLECTION, &AssetNames) != 0);

		PrintCatalog(Database, "Catalog: ");
		foreach (string Asset in Assets)
		{
			List<string> Tags;
			// AllTags keeps every tag type, so collection system tags are listed too. The shared
			// and local tags come back together and sorted.
			FGameAssetDatabase.GetTagsForAsset(Database, Asset, ETagQueryOptions.Type.eTAGQUERYOPTIONS_AllTags, out Tags);
			Console.WriteLine("Tags of " + Asset + ": " + string.Join(", ", Tags));
		}
		Module1.GetAssetsInCollectionNative(Database, &CollectionName, EGADCollection.Type.SHARED_COLLECTION, &InCollection);
		Console.WriteLine("Assets in " + Collection + ": " + string.Join(", ", Module1.StringArrayToList(&InCollection)));

		// The native arrays and strings are freed before Destroy closes the journal and frees the
		// database.
		Module1.DestructStringArray(&InCollection);
		Module1.DestructStringArray(&AssetNames);
		Module1.DestructString(&TagName);
		Module1.DestructString(&CopyName);
		Module1.DestructString(&CollectionName);
		FGameAssetDatabase.Destroy();
		return 0;
	}

	private static void PrintCatalog(FGameAssetDatabase* Database, string Heading)
	{
		List<string> Catalog;
		// AllTags lists every catalog entry, sorted ignoring case.
		FGameAssetDatabase.GetCatalog(Database, out Catalog, ETagQueryOptions.Type.eTAGQUERYOPTIONS_AllTags);
		Console.WriteLine(Heading + string.Join(", ", Catalog));
	}

	private static void Report(string Step, bool bSucceeded)
	{
		Console.WriteLine(Step + ": " + (bSucceeded ? "ok" : "failed"));
	}
}
