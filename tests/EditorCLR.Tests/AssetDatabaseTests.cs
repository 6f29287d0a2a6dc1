/*
 * Tests the asset database through the module's native entry points, building host-style FString
 * and StringArray values in native memory with Str and Arr and reading results as 1u/0u codes and
 * tag lists. Each test calls Open, which initializes the process-wide instance against a
 * per-instance journal file. Dispose destroys that instance, restores GIsUnitTesting and deletes
 * the journal. Tests that set GIsUnitTesting to 0 let the database touch its journal, and
 * reopening after Destroy shows which changes it replays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace EditorCLR.Tests
{
	/// <summary>
	/// The asset database through the module's entry points, with native strings and arrays as the
	/// host passes them. The database is a process-wide single instance, hence the collection.
	/// </summary>
	[Collection("GameAssetDatabase")]
	public unsafe class AssetDatabaseTests : IDisposable
	{
		/// <summary>
		/// Two asset names that the tests tag and put in collections; only their distinctness
		/// matters.
		/// </summary>
		private const string A = "Texture2D Pkg.Rock";
		private const string B = "Material Pkg.Moss";
		/// <summary>
		/// A GUID in the name gives each test instance its own journal, so runs never read another
		/// test's records.
		/// </summary>
		private readonly string JournalPath = Path.Combine(Path.GetTempPath(), "AssetDatabaseTests_" + Guid.NewGuid().ToString("N") + ".txt");
		/// <summary>
		/// Captured at construction so Dispose can put back the global flag that several tests
		/// overwrite.
		/// </summary>
		private readonly int SavedUnitTesting = Module1.GIsUnitTesting;

		public void Dispose()
		{
			// Ends the single instance first, so the next test's Init starts a fresh one.
			FGameAssetDatabase.Destroy();
			Module1.GIsUnitTesting = SavedUnitTesting;
			File.Delete(JournalPath);
		}

		/// <summary>
		/// Starts from the module's default startup config and overrides only the read-only flag,
		/// then checks that Init installed the instance that Get returns.
		/// </summary>
		private FGameAssetDatabase* Open(string Branch = "main", bool bReadOnly = false)
		{
			FGameAssetDatabaseStartupConfig Config;
			Module1.ConstructStartupConfig(&Config);
			Config.bIsReadOnly = bReadOnly ? 1 : 0;
			FGameAssetDatabase* Db = FGameAssetDatabase.Init(&Config, JournalPath, Branch);
			Assert.True(FGameAssetDatabase.Get() == Db);
			return Db;
		}

		private static FString* Str(string Text)
		{
			FString* Result = (FString*)Module1.NativeNew((uint)sizeof(FString));
			Result->Set(Text);
			return Result;
		}

		/// <summary>
		/// Called with no items, it yields an empty array that InCollection passes as an output
		/// buffer.
		/// </summary>
		private static StringArray* Arr(params string[] Items)
		{
			StringArray* Result = (StringArray*)Module1.NativeNew((uint)sizeof(StringArray));
			Module1.ListToStringArray(Items.ToList(), Result);
			return Result;
		}

		private static List<string> Catalog(FGameAssetDatabase* Db, ETagQueryOptions.Type Options = ETagQueryOptions.Type.eTAGQUERYOPTIONS_AllTags)
		{
			FGameAssetDatabase.GetCatalog(Db, out List<string> Tags, Options);
			return Tags;
		}

		private static List<string> TagsOf(FGameAssetDatabase* Db, string Asset)
		{
			FGameAssetDatabase.GetTagsForAsset(Db, Asset, ETagQueryOptions.Type.eTAGQUERYOPTIONS_AllTags, out List<string> Tags);
			return Tags;
		}

		/// <summary>
		/// The native call fills Out, which is then converted back into a managed list.
		/// </summary>
		private static List<string> InCollection(FGameAssetDatabase* Db, string Name, EGADCollection.Type Type)
		{
			StringArray* Out = Arr();
			Module1.GetAssetsInCollectionNative(Db, Str(Name), Type, Out);
			return Module1.StringArrayToList(Out);
		}

		[Fact]
		public void TagLife()
		{
			FGameAssetDatabase* Db = Open();
			Assert.Equal(1u, Module1.CreateTagNative(Db, Str("Rock")));
			// Returns 0 because "rock" differs from the existing "Rock" only in case.
			Assert.Equal(0u, Module1.CreateTagNative(Db, Str("rock")));
			// A tag that was never created cannot be applied.
			Assert.Equal(0u, Module1.AddTagToAssetsNative(Db, Arr(A), Str("Missing")));
			Assert.Equal(1u, Module1.AddTagToAssetsNative(Db, Arr(A, B), Str("Rock")));
			// With false the source stays, so both assets now carry Rock and Stone.
			Assert.True(Module1.CopyTag(Db, "Rock", "Stone", false));
			// With true Stone is moved to Pebble, which is why Stone is absent from the catalog
			// below.
			Assert.True(Module1.CopyTag(Db, "Stone", "Pebble", true));
			// A target that differs from an existing tag only in case throws rather than returning
			// false.
			Assert.Throws<SystemException>(() => Module1.CopyTag(Db, "Pebble", "PEBBLE", false));
			Assert.Equal(new[] { "Pebble", "Rock" }, Catalog(Db));
			Assert.Equal(1u, Module1.RemoveTagFromAssetsNative(Db, Arr(A), Str("Pebble")));
			Assert.Equal(new[] { "Rock" }, TagsOf(Db, A));
			Assert.Equal(new[] { "Pebble", "Rock" }, TagsOf(Db, B));
			Assert.Equal(1u, Module1.DestroyTagNative(Db, Str("Rock")));
			// A second destroy of the same tag returns 0.
			Assert.Equal(0u, Module1.DestroyTagNative(Db, Str("Rock")));
			Assert.Empty(TagsOf(Db, A));
			Assert.Equal(new[] { "Pebble" }, TagsOf(Db, B));
			Assert.Equal(new[] { "Pebble" }, Catalog(Db, ETagQueryOptions.Type.eTAGQUERYOPTIONS_RegularTags));
		}

		[Fact]
		public void CollectionLifeForEachType()
		{
			FGameAssetDatabase* Db = Open();
			EGADCollection.Type[] Types = { EGADCollection.Type.SHARED_COLLECTION, EGADCollection.Type.PRIVATE_COLLECTION, EGADCollection.Type.LOCAL_COLLECTION };
			for (int i = 0; i < Types.Length; i++)
			{
				// Next wraps around: SHARED moves to PRIVATE, PRIVATE to LOCAL and LOCAL back to
				// SHARED.
				EGADCollection.Type Type = Types[i], Next = Types[(i + 1) % Types.Length];
				Assert.Equal(1u, Module1.CreateCollectionNative(Db, Str("Props"), Type));
				Assert.Equal(0u, Module1.CreateCollectionNative(Db, Str("Props"), Type));
				Assert.Equal(1u, Module1.AddAssetsToCollectionNative(Db, Str("Props"), Type, Arr(A, B)));
				Assert.Equal(1u, Module1.RemoveAssetsFromCollectionNative(Db, Str("Props"), Type, Arr(B)));
				Assert.Equal(new[] { A }, InCollection(Db, "Props", Type));
				// A collection appears in the catalog as exactly one system tag whose type and
				// value are checked next.
				string Tag = Assert.Single(Catalog(Db, ETagQueryOptions.Type.eTAGQUERYOPTIONS_CollectionsOnly));
				Assert.True(Module1.IsCollectionTagOfType(Tag, Type));
				Assert.Equal("Props", Module1.GetTagValue(Tag));
				Assert.Empty(Catalog(Db, ETagQueryOptions.Type.eTAGQUERYOPTIONS_RegularTags));

				// With true the assets move, leaving the source collection empty.
				Assert.True(Module1.CopyCollection(Db, "Props", Type, "Props", Next, true));
				Assert.Empty(InCollection(Db, "Props", Type));
				Assert.Equal(new[] { A }, InCollection(Db, "Props", Next));
				Assert.Equal(1u, Module1.DestroyCollectionNative(Db, Str("Props"), Next));
				// The catalog is empty again after the destroy, so the next iteration's create
				// returns 1.
				Assert.Empty(Catalog(Db));
				Assert.Empty(TagsOf(Db, A));
			}
		}

		[Fact]
		public void PrivateCollectionOfAnotherUserIsNotOurs()
		{
			FGameAssetDatabase* Db = Open();
			// Hand-builds a private collection tag owned by a different user name, in the same
			// layout that MakeSystemTag produces.
			string Theirs = "[PrivateCollection]" + "Other" + Environment.UserName + GADDefs.PrivateCollectionUserDelimiter + "Props";
			Assert.Equal(1u, Module1.CreateTagNative(Db, Str(Theirs)));
			Assert.Equal(1u, Module1.CreateCollectionNative(Db, Str("Props"), EGADCollection.Type.PRIVATE_COLLECTION));
			// Of the two private collection tags, only the one built for the current user passes
			// the ownership filter.
			List<string> Ours = Catalog(Db, ETagQueryOptions.Type.eTAGQUERYOPTIONS_CollectionsOnly).Where(Module1.IsPrivateCollectionOwnedByUser).ToList();
			Assert.Equal(new[] { Module1.MakeSystemTag(ESystemTagType.PrivateCollection, "Props") }, Ours);
			// The owner prefix is stripped from the value no matter whose tag it is.
			Assert.Equal("Props", Module1.GetTagValue(Theirs));
		}

		[Fact]
		public void GhostTagReplacesTheAssetsEarlierGhostTag()
		{
			FGameAssetDatabase* Db = Open();
			Assert.Equal(1u, Module1.CreateCollectionNative(Db, Str("Props"), EGADCollection.Type.LOCAL_COLLECTION));
			Assert.Equal(1u, Module1.AddAssetsToCollectionNative(Db, Str("Props"), EGADCollection.Type.LOCAL_COLLECTION, Arr(A)));
			FGameAssetDatabase.LocallyApplyTag(Db, A, Module1.MakeSystemTag(ESystemTagType.Ghost, "1"), true);
			FGameAssetDatabase.LocallyApplyTag(Db, A, Module1.MakeSystemTag(ESystemTagType.Ghost, "2"), true);
			// The second Ghost tag replaces the first, and the collection tag stays.
			Assert.Equal(new[] { "[Ghost]2", "[LocalCollection]Props" }, TagsOf(Db, A));
		}

		[Fact]
		public void ReadOnlyDatabaseReadsItsJournalAndRefusesChanges()
		{
			Module1.GIsUnitTesting = 0;
			// Seeds the journal with one tab-separated CreateTag record for branch main.
			File.WriteAllText(JournalPath, "CreateTag\tmain\tRock\t\n");
			FGameAssetDatabase* Db = Open(bReadOnly: true);
			Assert.True(FGameAssetDatabase.IsReadOnly(Db));
			Assert.False(Module1.CanCommitChanges(Db));
			// Every change is refused with 0, while the catalog still shows the tag read from the
			// journal.
			Assert.Equal(0u, Module1.CreateTagNative(Db, Str("Stone")));
			Assert.Equal(0u, Module1.AddTagToAssetsNative(Db, Arr(A), Str("Rock")));
			Assert.Equal(0u, Module1.DestroyTagNative(Db, Str("Rock")));
			Assert.Equal(new[] { "Rock" }, Catalog(Db));
			// The journal file is left exactly as seeded.
			Assert.Equal("CreateTag\tmain\tRock\t\n", File.ReadAllText(JournalPath));
		}

		[Fact]
		public void JournalKeepsSharedChangesOfTheRunningBranch()
		{
			Module1.GIsUnitTesting = 0;
			FGameAssetDatabase* Db = Open();
			Assert.Equal(JournalPath, Module1.GetDatabaseName(Db));
			Assert.True(Module1.CanCommitChanges(Db));
			Module1.CreateTagNative(Db, Str("Rock"));
			Module1.AddTagToAssetsNative(Db, Arr(A, B), Str("Rock"));
			Module1.RemoveTagFromAssetsNative(Db, Arr(B), Str("Rock"));
			Module1.CreateTagNative(Db, Str("Gone"));
			Module1.DestroyTagNative(Db, Str("Gone"));
			Module1.CreateCollectionNative(Db, Str("Props"), EGADCollection.Type.LOCAL_COLLECTION);
			Module1.AddAssetsToCollectionNative(Db, Str("Props"), EGADCollection.Type.LOCAL_COLLECTION, Arr(A));
			// Records for other branches are appended by hand after Destroy, so only replay on the
			// next Open can pick them up.
			FGameAssetDatabase.Destroy();
			File.AppendAllText(JournalPath, "CreateTag\tother\tElsewhere\t\nCreateTag\tmain/sub\tSub\t\n");

			Db = Open();
			// Sub from main/sub is replayed but Elsewhere from other is not; Gone, created and
			// then destroyed, is absent, and so is the local Props collection.
			Assert.Equal(new[] { "Rock", "Sub" }, Catalog(Db));
			Assert.Equal(new[] { "Rock" }, TagsOf(Db, A));
			// The removal of Rock from B is replayed as well.
			Assert.Empty(TagsOf(Db, B));
		}

		[Fact]
		public void QuarantineTagNeedsNoCreateStepAndIsJournaled()
		{
			Module1.GIsUnitTesting = 0;
			string Quarantined = Module1.MakeSystemTag(ESystemTagType.Quarantined, "");
			FGameAssetDatabase* Db = Open();
			// The Quarantined system tag can be applied without a CreateTag step.
			Assert.Equal(1u, Module1.AddTagToAssetsNative(Db, Arr(A, B), Str(Quarantined)));
			// Adding to a shared collection that was never created fails.
			Assert.Equal(0u, Module1.AddAssetsToCollectionNative(Db, Str("Props"), EGADCollection.Type.SHARED_COLLECTION, Arr(A)));
			FGameAssetDatabase.Destroy();

			Db = Open();
			// After reopening, the quarantine tag and its assignments come back from the journal.
			Assert.Equal(new[] { Quarantined }, Catalog(Db));
			Assert.Equal(new[] { Quarantined }, TagsOf(Db, A));
			Assert.Equal(1u, Module1.RemoveTagFromAssetsNative(Db, Arr(A), Str(Quarantined)));
			Assert.Empty(TagsOf(Db, A));
			Assert.Equal(new[] { Quarantined }, TagsOf(Db, B));
		}

		[Fact]
		public void NothingIsJournaledWhileUnitTesting()
		{
			Module1.GIsUnitTesting = 1;
			FGameAssetDatabase* Db = Open();
			Assert.Equal(1u, Module1.CreateTagNative(Db, Str("Rock")));
			Assert.Equal(new[] { "Rock" }, Catalog(Db));
			// With the flag set to 1, a change is made yet no journal file is created.
			Assert.False(File.Exists(JournalPath));
		}
	}
}
