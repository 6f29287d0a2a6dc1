// Stand-in for the content browser front end's shared types (a separate WPF library): the asset and
// package items it shows, its name sets, tag helpers, text lookup, settings, commands and enums,
// and the backend interface it calls. Called members only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ContentBrowser
{
	public enum EBrowserCollectionType { CollectionType_SharedCollection, CollectionType_PrivateCollection, CollectionType_LocalCollection }

	public enum ConfirmationPromptType { DeleteAssets, RemoveAssetsFromCollection, DestroyCollection, QuarantineAssets }

	[Flags]
	public enum AssetStatusUpdateFlags { Thumbnail = 1, LoadedStatus = 2, ASSET_MODIFIED_MASK = Thumbnail | LoadedStatus }

	[Flags]
	public enum RefreshFlags
	{
		Default = 0,
		// The filter settings are unchanged: only the assets are filtered again.
		NoFilters = 1,
	}

	// A set of names; bIgnoreCase picks case-insensitive matching.
	public class NameSet : HashSet<string>
	{
		public NameSet(bool bIgnoreCase) : base(bIgnoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal) { }
	}

	// An asset shown in the asset view, made from its full name "Class Package.Group.Name".
	public class AssetItem
	{
		public string AssetType, FullyQualifiedPath;
		public bool IsArchetype, IsLoaded;
		// What the asset canvas must redraw for this asset on its next update.
		public AssetStatusUpdateFlags PendingStatusUpdates;

		public AssetItem(string InFullName, bool bInIsLoaded, bool bInIsArchetype)
		{
			AssetType = InFullName.Substring(0, InFullName.IndexOf(' '));
			FullyQualifiedPath = InFullName.Substring(AssetType.Length + 1);
			IsLoaded = bInIsLoaded;
			IsArchetype = bInIsArchetype;
		}

		public string FullName { get { return Utils.MakeFullName(AssetType, FullyQualifiedPath); } }

		public override string ToString() { return FullyQualifiedPath + (IsLoaded ? "" : " (not loaded)"); }
	}

	// A package (or group) in the sources panel, under its parent unless the list is flat.
	public class ObjectContainerNode
	{
		public enum TreeNodeIconType { PackageNotInDepotNode, PackageSCCNode, PackageNeedCheckoutNode, PackageCheckedOutNode, PackageAddedNode, PackageDeletedNode, PackageMergeNode }

		public readonly string PathName;
		public ObjectContainerNode Parent;
		public TreeNodeIconType NodeIcon;
		public bool IsFullyLoaded;
		public bool ShownByFilter = true;

		public ObjectContainerNode(string InPathName) { PathName = InPathName; }

		// The name indented under its parent; * marks a package not fully loaded.
		public override string ToString() { return Indent() + PathName.Substring(PathName.LastIndexOf('.') + 1) + (IsFullyLoaded ? "" : " *") + " (" + NodeIcon + ")"; }

		private string Indent() { return Parent == null ? "" : Parent.Indent() + "  "; }
	}

	public static class TagUtils
	{
		public static bool AnyElementsInCommon<T>(ICollection<T> A, ICollection<T> B) { return A.Any(B.Contains); }

		// The engine's tag rules: the longest tag, and the brackets around a system tag's type.
		public class EngineTagDefs
		{
			public readonly int MaxTagLength;
			public readonly char SystemTagPreDelimiter, SystemTagPostDelimiter;

			public EngineTagDefs(int InMaxTagLength, char InPreDelimiter, char InPostDelimiter)
			{
				MaxTagLength = InMaxTagLength;
				SystemTagPreDelimiter = InPreDelimiter;
				SystemTagPostDelimiter = InPostDelimiter;
			}
		}
	}

	public static class Utils
	{
		// The application's text resource named Key; a missing entry shows its key.
		public static string Localize(string Key) { return Application.Current?.TryFindResource(Key) as string ?? Key; }

		public static string MakeFullName(string AssetType, string AssetPathName) { return AssetType + " " + AssetPathName; }
	}

	public static class CBDefs
	{
		// Whether tag lists include system tags (the "ShowSystemTags" setting).
		public static bool ShowSystemTags { get { string Value; return ContentBrowserExtensions.GroupSettings.TryGetValue("ShowSystemTags", out Value) && Value.Equals("true", StringComparison.OrdinalIgnoreCase); } }
	}

	public static class ContentBrowserExtensions
	{
		public static readonly Dictionary<string, string> GroupSettings = new Dictionary<string, string>();

		// Reads the user's browser settings ("Name=Value" lines) from their application data folder.
		public static void LoadGroupSettings()
		{
			string Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ContentBrowser.settings");
			foreach (string Line in File.Exists(Path) ? File.ReadAllLines(Path) : new string[0])
			{
				string[] Setting = Line.Split(new[] { '=' }, 2);
				GroupSettings[Setting[0].Trim()] = Setting.Length > 1 ? Setting[1].Trim() : "";
			}
		}
	}

	public static class PackageCommands
	{
		public static readonly RoutedUICommand FullyLoadPackage = new RoutedUICommand("Fully Load", "FullyLoadPackage", typeof(PackageCommands));
		public static readonly RoutedUICommand UnloadPackage = new RoutedUICommand("Unload", "UnloadPackage", typeof(PackageCommands));
		public static readonly RoutedUICommand SaveAsset = new RoutedUICommand("Save", "SaveAsset", typeof(PackageCommands));
		public static readonly RoutedUICommand CheckErrors = new RoutedUICommand("Check Errors", "CheckErrors", typeof(PackageCommands));
	}

	public static class CollectionCommands
	{
		public static readonly RoutedUICommand Rename = new RoutedUICommand("Rename", "Rename", typeof(CollectionCommands));
		public static readonly RoutedUICommand CreateSharedCopy = new RoutedUICommand("Duplicate As Shared", "CreateSharedCopy", typeof(CollectionCommands));
		public static readonly RoutedUICommand CreatePrivateCopy = new RoutedUICommand("Duplicate As Private", "CreatePrivateCopy", typeof(CollectionCommands));
		public static readonly RoutedUICommand Destroy = new RoutedUICommand("Destroy", "Destroy", typeof(CollectionCommands));
	}

	// Owner type of the backend's object-factory commands.
	public static class ObjectFactoryCommands { }

	// What the front end asks of the browser's backend.
	public interface IContentBrowserBackendInterface
	{
		List<string> GetObjectTypeFilterList();
		void UpdateTagsCatalogue();
		void UpdateAssetsInView();
		void OnAssetSelectionChanged(object Sender, AssetView.AssetSelectionChangedEventArgs Args);
		void PopulateObjectFactoryContextMenu(ContextMenu ctxMenu);
		bool IsAssetAnyOfBrowsableTypes(AssetItem ItemToCheck, ICollection<string> BrowsableTypeNames);
	}
}
