// Stand-in for the content browser front end's controls (a separate WPF library): the main control
// with its asset view, filter panel and sources panel, and a name prompt, made of plain WPF controls.
// Called members only.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ContentBrowser
{
	public class MainControl : UserControl
	{
		public readonly Button CloseButton = new Button { Content = "Close" };
		public readonly Button CloneButton = new Button { Content = "Clone" };
		public readonly Button FloatOrDockButton = new Button { Content = "Float / Dock" };
		// The assets the backend puts in the view.
		public readonly ObservableCollection<AssetItem> MyAssets = new ObservableCollection<AssetItem>();
		public readonly ObservableCollection<string> RecentAssets = new ObservableCollection<string>();
		public readonly SourcesModel MySources = new SourcesModel();
		public readonly SourcesPanel MySourcesPanel;
		public readonly FilterPanel FilterPanel;
		public readonly InUseFilter Filter = new InUseFilter();
		public readonly AssetView AssetView;
		public IContentBrowserBackendInterface Backend;

		private readonly ListBox TagsList = new ListBox();
		private readonly TextBlock WarningText = new TextBlock();
		private readonly TextBlock AssetCountText = new TextBlock();
		private readonly ProgressBar UpdateProgress = new ProgressBar { Height = 4, Visibility = Visibility.Collapsed };
		// The package selections made so far, for going back and forward.
		private readonly List<List<ObjectContainerNode>> History = new List<List<ObjectContainerNode>>();
		private int HistoryIndex = -1;
		private bool bGoingThroughHistory;

		public MainControl()
		{
			MySourcesPanel = new SourcesPanel(MySources, OnSourcesSelectionChanged);
			FilterPanel = new FilterPanel(() => RequestFilterRefresh(RefreshFlags.Default));
			AssetView = new AssetView(this);
			StackPanel Sources = Stack(new StackPanel(), MySourcesPanel, new ListBox { ItemsSource = RecentAssets }, TagsList);
			StackPanel Buttons = Stack(new StackPanel { Orientation = Orientation.Horizontal }, CloseButton, CloneButton, FloatOrDockButton);
			Content = Stack(new StackPanel(), Buttons, WarningText, FilterPanel, Filter, UpdateProgress, AssetCountText, Stack(new StackPanel { Orientation = Orientation.Horizontal }, Sources, AssetView));
		}

		internal static T Stack<T>(T Panel, params UIElement[] Parts) where T : Panel
		{
			Array.ForEach(Parts, Part => Panel.Children.Add(Part));
			return Panel;
		}

		public void Initialize(IContentBrowserBackendInterface InBackend)
		{
			Backend = InBackend;
			FilterPanel.ObjectTypeFilterTier.ItemsSource = Backend.GetObjectTypeFilterList();
			Backend.UpdateTagsCatalogue();
		}

		public void SetTagsCatalog(List<string> Tags) { TagsList.ItemsSource = Tags; }

		public void PlayWarning(string Text) { WarningText.Text = Text; }

		public void HistoryGoBack() { GoThroughHistory(HistoryIndex - 1); }

		public void HistoryGoForward() { GoThroughHistory(HistoryIndex + 1); }

		public void OnAssetPopulationStarted(bool bQuickUpdate)
		{
			UpdateProgress.Value = 0;
			UpdateProgress.Visibility = Visibility.Visible;
			AssetCountText.Text = Utils.Localize(bQuickUpdate ? "ContentBrowser_UpdatingAssets" : "ContentBrowser_LoadingAssets");
		}

		// Hides the progress; a full population also scrolls back to the first asset.
		public void OnAssetPopulationComplete(bool bQuickUpdate)
		{
			UpdateProgress.Visibility = Visibility.Collapsed;
			if (!bQuickUpdate && AssetView.AssetListView.Items.Count > 0)
			{
				AssetView.AssetListView.ScrollIntoView(AssetView.AssetListView.Items[0]);
			}
		}

		public void SetAssetUpdateProgress(double Percent) { UpdateProgress.Value = Percent; }

		// Shows the number of assets passing the filter and the number in the view.
		public void UpdateAssetCount() { AssetCountText.Text = AssetView.AssetListView.Items.Count + " / " + MyAssets.Count; }

		public void RequestFilterRefresh(RefreshFlags Flags) { AssetView.RequestFilterRefresh(Flags); }

		private void OnSourcesSelectionChanged()
		{
			if (!bGoingThroughHistory)
			{
				History.RemoveRange(HistoryIndex + 1, History.Count - HistoryIndex - 1);
				History.Add(MySourcesPanel.PackageList.SelectedItems.Cast<ObjectContainerNode>().ToList());
				HistoryIndex = History.Count - 1;
			}
			Backend.UpdateAssetsInView();
		}

		private void GoThroughHistory(int Index)
		{
			if (Index >= 0 && Index < History.Count)
			{
				HistoryIndex = Index;
				bGoingThroughHistory = true;
				MySourcesPanel.SetSelectedPackages(History[Index]);
				bGoingThroughHistory = false;
			}
		}
	}

	// The assets of the view, filtered by the filter panel, and the canvas that draws them.
	public class AssetView : StackPanel
	{
		public class AssetSelectionChangedEventArgs : EventArgs { }

		public readonly AssetCanvas AssetCanvas;
		public readonly ListBox AssetListView = new ListBox { SelectionMode = SelectionMode.Extended };
		// Full names of assets to select once they are in the view.
		public readonly List<string> DeferredSelection = new List<string>();

		private readonly MainControl Owner;
		private readonly ICollectionView View;
		private List<string> ShownTypes = new List<string>();
		private string SearchText = "";
		private bool bFilterRefreshPending;

		public AssetView(MainControl InOwner)
		{
			Owner = InOwner;
			View = CollectionViewSource.GetDefaultView(Owner.MyAssets);
			View.Filter = PassesFilter;
			AssetCanvas = new AssetCanvas(View);
			AssetListView.ItemsSource = View;
			AssetListView.SelectionChanged += (Sender, Args) => Owner.Backend.OnAssetSelectionChanged(this, new AssetSelectionChangedEventArgs());
			AssetListView.ContextMenu = new ContextMenu();
			AssetListView.ContextMenuOpening += (Sender, Args) =>
			{
				AssetListView.ContextMenu.Items.Clear();
				Owner.Backend.PopulateObjectFactoryContextMenu(AssetListView.ContextMenu);
			};
			MainControl.Stack(this, AssetCanvas, AssetListView);
		}

		// Asks for the assets to be filtered again, reading the filter panel unless Flags has NoFilters.
		public void RequestFilterRefresh(RefreshFlags Flags)
		{
			if ((Flags & RefreshFlags.NoFilters) == 0)
			{
				ShownTypes = Owner.FilterPanel.ObjectTypeFilterTier.GetSelectedOptions();
				SearchText = Owner.FilterPanel.SearchBox.Text;
			}
			bFilterRefreshPending = true;
		}

		// Filters the assets again when asked to and no asset query is running.
		public void FilterRefreshTick(bool bIsQueryRunning)
		{
			if (bFilterRefreshPending && !bIsQueryRunning)
			{
				bFilterRefreshPending = false;
				View.Refresh();
			}
		}

		public void SelectDeferredAssetsIfNeeded()
		{
			if (DeferredSelection.Count > 0)
			{
				AssetListView.SelectedItems.Clear();
				AssetListView.Items.Cast<AssetItem>().Where(Item => DeferredSelection.Contains(Item.FullName)).ToList().ForEach(Item => AssetListView.SelectedItems.Add(Item));
				DeferredSelection.Clear();
			}
		}

		private bool PassesFilter(object Item)
		{
			AssetItem Asset = (AssetItem)Item;
			return Asset.FullName.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0 && (ShownTypes.Count == 0 || Owner.Backend.IsAssetAnyOfBrowsableTypes(Asset, ShownTypes));
		}
	}

	// Draws the view's assets; its color shows whether the view's selection is the editor's.
	public class AssetCanvas : Canvas
	{
		private readonly ICollectionView View;

		public AssetCanvas(ICollectionView InView)
		{
			View = InView;
			Height = 4;
			Background = SystemColors.InactiveSelectionHighlightBrush;
		}

		// Redraws the assets whose status changed, clearing their pending updates.
		public void UpdateAssetCanvas()
		{
			List<AssetItem> Changed = View.SourceCollection.Cast<AssetItem>().Where(Asset => Asset.PendingStatusUpdates != 0).ToList();
			Changed.ForEach(Asset => Asset.PendingStatusUpdates = 0);
			if (Changed.Count > 0)
			{
				View.Refresh();
			}
		}

		public void SetSelectionAppearsAuthoritative(bool bAuthoritative) { Background = bAuthoritative ? SystemColors.HighlightBrush : SystemColors.InactiveSelectionHighlightBrush; }
	}

	// Asks the user for a name in a small window; null when cancelled.
	public static class NamePrompt
	{
		public static string Show(string Title, string DefaultName)
		{
			TextBox NameBox = new TextBox { Text = DefaultName };
			Button Ok = new Button { Content = "OK", IsDefault = true };
			Window Prompt = new Window { Title = Title, SizeToContent = SizeToContent.WidthAndHeight, Content = MainControl.Stack(new StackPanel(), NameBox, Ok, new Button { Content = "Cancel", IsCancel = true }) };
			Ok.Click += (Sender, Args) => Prompt.DialogResult = true;
			return Prompt.ShowDialog() == true ? NameBox.Text : null;
		}
	}

	public class FilterPanel : StackPanel
	{
		public readonly TextBox SearchBox = new TextBox();
		public readonly FilterTier ObjectTypeFilterTier = new FilterTier();

		public FilterPanel(Action OnFilterChanged)
		{
			SearchBox.TextChanged += (Sender, Args) => OnFilterChanged();
			ObjectTypeFilterTier.SelectionChanged += (Sender, Args) => OnFilterChanged();
			MainControl.Stack(this, SearchBox, ObjectTypeFilterTier);
		}

		public void GoToSearchBox() { SearchBox.Focus(); }

		public void ClearFilter()
		{
			SearchBox.Clear();
			ObjectTypeFilterTier.UnselectAll();
		}
	}

	// Filter options (browsable type names); the assets of the selected ones are shown.
	public class FilterTier : ListBox
	{
		public FilterTier() { SelectionMode = SelectionMode.Multiple; }

		public List<string> GetSelectedOptions() { return SelectedItems.Cast<string>().ToList(); }

		public void SetSelectedOptions(List<string> Options)
		{
			UnselectAll();
			Options.Where(Items.Contains).ToList().ForEach(Option => SelectedItems.Add(Option));
		}
	}

	// Which levels count when searching for assets in use.
	public class InUseFilter : StackPanel
	{
		private readonly CheckBox VisibleLevels = new CheckBox { Content = "In use by visible levels" };
		private readonly CheckBox LoadedLevels = new CheckBox { Content = "In use by loaded levels" };

		public InUseFilter() { MainControl.Stack(this, VisibleLevels, LoadedLevels); }

		public bool ShowVisibleLevelsInUse { get { return VisibleLevels.IsChecked == true; } }

		public bool ShowLoadedLevelsInUse { get { return LoadedLevels.IsChecked == true; } }
	}

	// The sources the backend fills: collection names and package nodes.
	public class SourcesModel
	{
		// Shared, private and local collection names, indexed by EBrowserCollectionType.
		public readonly ObservableCollection<string>[] CollectionNames = { new ObservableCollection<string>(), new ObservableCollection<string>(), new ObservableCollection<string>() };
		// Every package node, sorted by path name so that groups follow their package.
		public readonly ObservableCollection<ObjectContainerNode> Packages = new ObservableCollection<ObjectContainerNode>();

		public void GetChildNodes<T>(List<T> OutNodes) where T : ObjectContainerNode { OutNodes.AddRange(Packages.OfType<T>()); }

		public ObjectContainerNode AddPackage(string PathName)
		{
			int Index = Packages.TakeWhile(Node => string.Compare(Node.PathName, PathName, StringComparison.OrdinalIgnoreCase) < 0).Count();
			Packages.Insert(Index, new ObjectContainerNode(PathName));
			return Packages[Index];
		}

		// Removes the node and the nodes under it; a null node is ignored.
		public void RemovePackage(ObjectContainerNode Node)
		{
			if (Node != null)
			{
				Packages.Where(Child => Child.Parent == Node).ToList().ForEach(RemovePackage);
				Packages.Remove(Node);
			}
		}

		public void SetCollectionNames(List<string> Shared, List<string> Private, List<string> Local)
		{
			List<string>[] Names = { Shared, Private, Local };
			for (int Type = 0; Type < Names.Length; Type++)
			{
				CollectionNames[Type].Clear();
				Names[Type].ForEach(CollectionNames[Type].Add);
			}
		}
	}

	// Lists of the collections and packages; what is selected is the source of the assets shown.
	public class SourcesPanel : StackPanel
	{
		public readonly ListBox[] CollectionLists = new ListBox[3];
		public readonly ListBox PackageList = new ListBox { SelectionMode = SelectionMode.Extended };
		private readonly CheckBox FlatList = new CheckBox { Content = "Flat list" };

		public SourcesPanel(SourcesModel Sources, Action OnSelectionChanged)
		{
			for (int Type = 0; Type < CollectionLists.Length; Type++)
			{
				CollectionLists[Type] = new ListBox { SelectionMode = SelectionMode.Extended, ItemsSource = Sources.CollectionNames[Type] };
				CollectionLists[Type].SelectionChanged += (Sender, Args) => OnSelectionChanged();
			}
			PackageList.ItemsSource = Sources.Packages;
			PackageList.Items.Filter = Node => ((ObjectContainerNode)Node).ShownByFilter;
			PackageList.SelectionChanged += (Sender, Args) => OnSelectionChanged();
			MainControl.Stack(this, CollectionLists[0], CollectionLists[1], CollectionLists[2], FlatList, PackageList);
		}

		// Packages are listed flat instead of groups under their packages.
		public bool UsingFlatList { get { return FlatList.IsChecked == true; } }

		public List<string> GetSelectedCollectionNames(EBrowserCollectionType Type) { return CollectionLists[(int)Type].SelectedItems.Cast<string>().ToList(); }

		public void SelectCollection(string Name, EBrowserCollectionType Type)
		{
			if (CollectionLists[(int)Type].Items.Contains(Name))
			{
				CollectionLists[(int)Type].SelectedItems.Add(Name);
			}
		}

		public void SetSelectedPackages(List<ObjectContainerNode> Nodes)
		{
			PackageList.SelectedItems.Clear();
			Nodes.Where(PackageList.Items.Contains).ToList().ForEach(Node => PackageList.SelectedItems.Add(Node));
		}

		// Shows again only the packages whose nodes pass the filter.
		public void RefreshPackageFilter() { PackageList.Items.Refresh(); }

		// The selected packages' path names, their outermost packages' names, and the names of the
		// outermost packages that are selected themselves.
		public void MakeSelectedPathNameAndOutermostFullNameList(ref NameSet OutPathNames, ref NameSet OutOutermostNames, ref NameSet OutExplicitOutermostNames)
		{
			OutPathNames = new NameSet(true);
			OutOutermostNames = new NameSet(true);
			OutExplicitOutermostNames = new NameSet(true);
			foreach (ObjectContainerNode Node in PackageList.SelectedItems)
			{
				string Outermost = Node.PathName.Split('.')[0];
				OutPathNames.Add(Node.PathName);
				OutOutermostNames.Add(Outermost);
				if (Node.PathName == Outermost)
				{
					OutExplicitOutermostNames.Add(Outermost);
				}
			}
		}
	}
}
