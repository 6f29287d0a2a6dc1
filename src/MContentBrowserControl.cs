using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using ContentBrowser;
using static Module1;

// The content browser control's start-up lists, handlers, selection, packages and asset query.
internal partial class MContentBrowserControl
{
	private const int SW_HIDE = 0;

	// Seconds an amortized asset query may spend in one tick.
	private const double QueryTimeSlice = 0.01;

	// The recently used assets (full names), newest first, read once from the editor and shared by
	// every browser.
	protected static readonly List<string> RecentObjectFullNames = new List<string>();

	// The assets the database marks as archetypes, gathered with each query.
	protected NameSet CachedQueryArchetypes = new NameSet(true);

	[DllImport("user32.dll")]
	private static extern IntPtr GetParent(IntPtr hWnd);

	public unsafe MContentBrowserControl(FContentBrowser* InNativeBrowserPtr)
	{
		NativeBrowserPtr = InNativeBrowserPtr;
		// The first tick fills the package list.
		bPackageListUpdateRequested = true;
	}

	// The asset database's single instance.
	protected static unsafe FGameAssetDatabase* GADPtr { get { return FGameAssetDatabase.Get(); } }

	// Reads the engine's browsable types into the type list, the class/type maps, the class border
	// colors and asset type names, and the shared-thumbnail classes.
	protected unsafe void InitBrowsableObjectTypeList()
	{
		BrowserTypeArray* Types = (BrowserTypeArray*)NativeNew((uint)sizeof(BrowserTypeArray));
		BrowsableTypeToClassMap* TypeToClasses = NativeRoot.New<BrowsableTypeToClassMap>(new Dictionary<IntPtr, List<IntPtr>>());
		ClassToBrowsableTypeMap* ClassToTypes = NativeRoot.New<ClassToBrowsableTypeMap>(new Dictionary<IntPtr, List<IntPtr>>());
		ClassArray* SharedClasses = (ClassArray*)NativeNew((uint)sizeof(ClassArray));
		foreach (EngineWorld.BrowserTypeInfo Info in EngineWorld.BrowserTypes)
		{
			string TypeName = appStringFromFString(Info.Type->GetBrowserTypeDescription());
			Types->Add(Info.Type);
			TypeToClasses->Map[new IntPtr(Info.Type)] = new List<IntPtr>(Info.Classes);
			foreach (IntPtr Class in Info.Classes)
			{
				string ClassName = EngineWorld.Record((void*)Class).Name;
				AddToList(ClassToTypes->Map, Class, new IntPtr(Info.Type));
				AddToList(ClassNameToBrowsableTypeNameMap, ClassName, TypeName);
				ClassNameToBorderColorMap[ClassName] = Color.FromArgb((byte)(Info.BorderColor >> 24), (byte)(Info.BorderColor >> 16), (byte)(Info.BorderColor >> 8), (byte)Info.BorderColor);
				AssetTypeNames.Add(ClassName);
			}
		}
		foreach (IntPtr Class in EngineWorld.SharedThumbnailClasses)
		{
			SharedClasses->Add((UClass*)Class);
		}
		BrowsableObjectTypeList.Reset(Types);
		BrowsableObjectTypeToClassMap.Reset(TypeToClasses);
		ClassToBrowsableObjectTypeMap.Reset(ClassToTypes);
		SharedThumbnailClasses.Reset(SharedClasses);
	}

	// Adds Value to Key's list, last and once.
	private static void AddToList<TKey, TValue>(Dictionary<TKey, List<TValue>> Map, TKey Key, TValue Value)
	{
		List<TValue> Values = Map.ContainsKey(Key) ? Map[Key] : Map[Key] = new List<TValue>();
		Values.Remove(Value);
		Values.Add(Value);
	}

	// The engine's factory classes, sorted by their descriptions.
	protected unsafe void InitFactoryClassList()
	{
		List<IntPtr> Factories = new List<IntPtr>(EngineWorld.Factories.Keys);
		Factories.Sort((A, B) => CompareClassNames((UClass*)A, (UClass*)B));
		ClassArray* Classes = (ClassArray*)NativeNew((uint)sizeof(ClassArray));
		foreach (IntPtr Factory in Factories)
		{
			Classes->Add((UClass*)Factory);
		}
		ObjectFactoryClasses.Reset(Classes);
	}

	protected void InitRecentObjectsList()
	{
		if (!RecentItemsInitialized)
		{
			RecentObjectFullNames.AddRange(EngineWorld.RecentAssetFullNames);
			RecentItemsInitialized = true;
		}
		RecentObjectFullNames.ForEach(ContentBrowserCtrl.RecentAssets.Add);
	}

	// Hides the host's browser window, or this window when there is no host.
	protected unsafe void OnCloseButtonClicked(object Sender, RoutedEventArgs Args)
	{
		if (ParentBrowserWindow != null)
		{
			ShowBrowserWindow(GetBrowserManager(GUnrealEd), GetBrowserDockID((WxBrowser*)ParentBrowserWindow), 0);
		}
		else
		{
			ShowWindow((HWND__*)InteropWindow.Handle.ToPointer(), SW_HIDE);
		}
	}

	// The host opens another content browser in this one's parent window.
	protected unsafe void OnCloneButtonClicked(object Sender, RoutedEventArgs Args) { CloneBrowser((HWND__*)GetParent(InteropWindow.Handle).ToPointer()); }

	protected unsafe void OnFloatOrDockButtonClicked(object Sender, RoutedEventArgs Args)
	{
		int DockID = GetBrowserDockID((WxBrowser*)ParentBrowserWindow);
		if (!EngineWorld.FloatingDockIDs.Remove(DockID))
		{
			EngineWorld.FloatingDockIDs.Add(DockID);
		}
	}

	// F5 repopulates the assets, Ctrl+F goes to the search box, Alt+Left/Right go through the history.
	protected void OnKeyPressed(object Sender, KeyEventArgs Args)
	{
		Key Pressed = Args.Key == Key.System ? Args.SystemKey : Args.Key;
		bool bAlt = Args.KeyboardDevice.Modifiers == ModifierKeys.Alt;
		Action Command = Pressed == Key.F5 ? () => RequestAssetListUpdate(AssetListRefreshMode.Repopulate, 0, 0)
			: Pressed == Key.F && Args.KeyboardDevice.Modifiers == ModifierKeys.Control ? GoToSearch
			: Pressed == Key.Left && bAlt ? ContentBrowserCtrl.HistoryGoBack
			: Pressed == Key.Right && bAlt ? (Action)ContentBrowserCtrl.HistoryGoForward : null;
		Command?.Invoke();
		Args.Handled = Command != null;
	}

	// An object-factory command: a new object of the factory's class in the first selected package,
	// which is then shown and selected.
	protected unsafe void ExecuteMenuCommand(object Sender, ExecutedRoutedEventArgs EventArgs)
	{
		EventArgs.Handled = true;
		UClass* FactoryClass = *ObjectFactoryClasses.Get()->ItemAt((int)EventArgs.Parameter - OBJECTFACTORY_START);
		UClass* NewClass = (UClass*)EngineWorld.Factories[new IntPtr(FactoryClass)];
		using (PackageArrayPointer Packages = new PackageArrayPointer())
		{
			Packages.Reset((PackageArray*)NativeNew((uint)sizeof(PackageArray)));
			GetSelectedPackages(Packages.Get(), 1, 1);
			if (Packages.Get()->Num() == 0)
			{
				ContentBrowserCtrl.PlayWarning(Utils.Localize("ContentBrowser_Warning_NoPackageSelected"));
				return;
			}
			UObject* Package = (UObject*)*Packages.Get()->ItemAt(0);
			string BaseName = "New" + EngineWorld.Record(NewClass).Name;
			string Name = BaseName;
			for (int Suffix = 1; EngineWorld.FindObject(EngineWorld.GetPathName(Package) + "." + Name) != null; Suffix++)
			{
				Name = BaseName + Suffix;
			}
			UObject* NewObject = EngineWorld.NewObject(NewClass, Package, Name);
			OnObjectModification(NewObject);
			Ensure(CallbackEventSyncObjects)->Add(NewObject);
			bAssetViewSyncRequested = true;
		}
	}

	protected void CanExecuteMenuCommand(object Sender, CanExecuteRoutedEventArgs EventArgs) { CanExecuteNewObjectCommand(Sender, EventArgs); }

	// Binds the collection commands on the sources panel and the package commands on its package list.
	protected void InitCommandBindings()
	{
		foreach (RoutedUICommand Command in new[] { CollectionCommands.Rename, CollectionCommands.CreateSharedCopy, CollectionCommands.CreatePrivateCopy, CollectionCommands.Destroy })
		{
			ContentBrowserCtrl.MySourcesPanel.CommandBindings.Add(new CommandBinding(Command, ExecuteCollectionCommand, CanExecuteCollectionCommand));
		}
		foreach (RoutedCommand Command in new[] { PackageCommands.FullyLoadPackage, PackageCommands.UnloadPackage, ApplicationCommands.Save, PackageCommands.SaveAsset, PackageCommands.CheckErrors })
		{
			ContentBrowserCtrl.MySourcesPanel.PackageList.CommandBindings.Add(new CommandBinding(Command, ExecutePackageCommand, CanExecutePackageCommand));
		}
	}

	// Rename moves the one selected collection to the name the user gives; the duplicates copy it under
	// its name to a shared or private collection; Destroy destroys each selected collection, asking first
	// while that prompt is on. A copy onto the collection itself is skipped, as CopyCollection refuses it.
	protected void ExecuteCollectionCommand(object Sender, ExecutedRoutedEventArgs EventArgs)
	{
		EventArgs.Handled = true;
		List<KeyValuePair<string, EBrowserCollectionType>> Selected = new List<KeyValuePair<string, EBrowserCollectionType>>();
		foreach (EBrowserCollectionType Type in Enum.GetValues(typeof(EBrowserCollectionType)))
		{
			ContentBrowserCtrl.MySourcesPanel.GetSelectedCollectionNames(Type).ForEach(Name => Selected.Add(new KeyValuePair<string, EBrowserCollectionType>(Name, Type)));
		}
		if (EventArgs.Command == CollectionCommands.Destroy)
		{
			if (!ShouldShowConfirmationPrompt(ConfirmationPromptType.DestroyCollection) || MessageBox.Show(Utils.Localize("ContentBrowser_Confirm_DestroyCollection"), "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				Selected.ForEach(Collection => DestroyCollection(Collection.Key, Collection.Value));
			}
			return;
		}
		string Name = Selected[0].Key;
		EBrowserCollectionType NewType = EventArgs.Command == CollectionCommands.Rename ? Selected[0].Value
			: EventArgs.Command == CollectionCommands.CreateSharedCopy ? EBrowserCollectionType.CollectionType_SharedCollection : EBrowserCollectionType.CollectionType_PrivateCollection;
		string NewName = EventArgs.Command == CollectionCommands.Rename ? NamePrompt.Show(Utils.Localize("ContentBrowser_RenameCollection"), Name) : Name;
		if (!string.IsNullOrEmpty(NewName) && (NewType != Selected[0].Value || !NewName.Equals(Name, StringComparison.OrdinalIgnoreCase)))
		{
			CopyCollection(Name, Selected[0].Value, NewName, NewType, EventArgs.Command == CollectionCommands.Rename);
		}
	}

	private unsafe delegate void SelectedPackagesHandler(PackageArray* Packages, NameArray* PackageNames);

	// Hands the selected packages (null when not in memory) and their names to Handler.
	private unsafe void WithSelectedPackages(SelectedPackagesHandler Handler)
	{
		List<ObjectContainerNode> Nodes = ContentBrowserCtrl.MySourcesPanel.PackageList.SelectedItems.Cast<ObjectContainerNode>().ToList();
		NameArray Names = new NameArray();
		ListToStringArray(Nodes.Select(Node => Node.PathName).ToList(), &Names.Names);
		using (PackageArrayPointer Packages = new PackageArrayPointer())
		{
			Packages.Reset((PackageArray*)NativeNew((uint)sizeof(PackageArray)));
			Nodes.ForEach(Node => Packages.Get()->Add((UPackage*)EngineWorld.FindObject(Node.PathName)));
			Handler(Packages.Get(), &Names);
		}
		DestructStringArray(&Names.Names);
	}

	protected unsafe void CanExecutePackageCommand(object Sender, CanExecuteRoutedEventArgs EvtArgs) { WithSelectedPackages((Packages, Names) => OnCanExecutePackageCommand(Sender, EvtArgs, Packages, Names)); }

	// The host fully loads, unloads, saves or checks the selected packages; their nodes show it next tick.
	protected unsafe void ExecutePackageCommand(object Sender, ExecutedRoutedEventArgs EvtArgs)
	{
		EvtArgs.Handled = true;
		WithSelectedPackages((Packages, Names) =>
		{
			if (EvtArgs.Command == PackageCommands.FullyLoadPackage)
			{
				NativeFullyLoadPackages(Packages, Names);
			}
			else if (EvtArgs.Command == PackageCommands.UnloadPackage)
			{
				NativeUnloadPackages(Packages);
			}
			else if (EvtArgs.Command == PackageCommands.CheckErrors)
			{
				NativeCheckPackagesForErrors(Packages);
			}
			else
			{
				NativeSavePackages(Packages);
			}
		});
		RequestPackageListUpdate(true, 0);
	}

	// Refresh repopulates the assets; every other command loads the selected assets and makes them the
	// editor's selection, and all but Select are then run by the host on that selection.
	public void ExecuteCustomObjectCommand(int CommandID)
	{
		if (CommandID == OBJECT_REFRESH)
		{
			RequestAssetListUpdate(AssetListRefreshMode.Repopulate, 0, 0);
			return;
		}
		LoadSelectedObjectsIfNeeded();
		if (CommandID != OBJECT_SELECT)
		{
			NativeInvokeCustomObjectCommand(CommandID);
		}
	}

	// Makes the loaded assets selected in the view the editor's selection.
	public unsafe void SyncSelectedObjectsWithGlobalSelectionSet()
	{
		EngineWorld.Selection.Clear();
		foreach (AssetItem Item in ContentBrowserCtrl.AssetView.AssetListView.SelectedItems)
		{
			UObject* Object = EngineWorld.FindObject(Item.FullyQualifiedPath);
			if (Object != null)
			{
				EngineWorld.Selection.Add(new IntPtr(Object));
			}
		}
	}

	// Selects the objects' assets once they are in the view. When some are not, their packages are
	// selected and the result is true: the view needs a full update.
	public unsafe bool SyncToObjects(ObjectSet* InObjects)
	{
		List<ObjectContainerNode> Packages = new List<ObjectContainerNode>();
		List<string> DeferredSelection = ContentBrowserCtrl.AssetView.DeferredSelection;
		bool bNeedsFullUpdate = false;
		DeferredSelection.Clear();
		for (int ObjectIndex = 0; ObjectIndex < InObjects->Num(); ObjectIndex++)
		{
			UObject* Object = *InObjects->ItemAt(ObjectIndex);
			DeferredSelection.Add(EngineWorld.GetFullName(Object));
			bNeedsFullUpdate |= FindAssetItem(EngineWorld.GetFullName(Object)) == null;
			ObjectContainerNode Node = UPackageToPackage((UPackage*)EngineWorld.Record(Object).Outer);
			if (Node != null && !Packages.Contains(Node))
			{
				Packages.Add(Node);
			}
		}
		if (bNeedsFullUpdate)
		{
			ContentBrowserCtrl.MySourcesPanel.SetSelectedPackages(Packages);
		}
		return bNeedsFullUpdate;
	}

	// Loads the selected assets that are not loaded, then makes them the editor's selection.
	public unsafe void LoadSelectedObjectsIfNeeded()
	{
		foreach (AssetItem Item in ContentBrowserCtrl.AssetView.AssetListView.SelectedItems)
		{
			if (!Item.IsLoaded && IsAssetValidForLoading(Item.FullyQualifiedPath))
			{
				Ensure(ReferencedObjects)->Add(EngineWorld.LoadObject(Item.FullName));
				Item.IsLoaded = true;
				Item.PendingStatusUpdates |= AssetStatusUpdateFlags.LoadedStatus;
			}
		}
		SyncSelectedObjectsWithGlobalSelectionSet();
	}

	// Writes the selected assets' full names, separated by ';', and returns how many there are.
	public unsafe int GenerateSelectedAssetString(FString* OutResult)
	{
		List<string> FullNames = ContentBrowserCtrl.AssetView.AssetListView.SelectedItems.Cast<AssetItem>().Select(Item => Item.FullName).ToList();
		OutResult->Set(string.Join(";", FullNames));
		return FullNames.Count;
	}

	protected AssetItem FindAssetItem(string FullName) { return ContentBrowserCtrl.MyAssets.FirstOrDefault(Item => Item.FullName.Equals(FullName, StringComparison.OrdinalIgnoreCase)); }

	// The package's node in the sources panel, or null.
	public unsafe ObjectContainerNode UPackageToPackage(UPackage* Package)
	{
		string PathName = Package == null ? null : EngineWorld.GetPathName((UObject*)Package);
		List<ObjectContainerNode> Nodes = new List<ObjectContainerNode>();
		ContentBrowserCtrl.MySources.GetChildNodes(Nodes);
		return Nodes.Find(Node => Node.PathName.Equals(PathName, StringComparison.OrdinalIgnoreCase));
	}

	// The outermost packages of the selected packages. bFullyLoad loads them fully first; unless
	// bIncludeNotFullyLoaded, packages not fully loaded are left out.
	public unsafe void GetSelectedRootPackages(PackageArray* OutPackageList, int bFullyLoad, int bIncludeNotFullyLoaded) { GetSelectedPackages(OutPackageList, true, bFullyLoad, bIncludeNotFullyLoaded); }

	public unsafe void GetSelectedPackages(PackageArray* OutPackageList, int bFullyLoad, int bIncludeNotFullyLoaded) { GetSelectedPackages(OutPackageList, false, bFullyLoad, bIncludeNotFullyLoaded); }

	private unsafe void GetSelectedPackages(PackageArray* OutPackageList, bool bRootsOnly, int bFullyLoad, int bIncludeNotFullyLoaded)
	{
		HashSet<IntPtr> Listed = new HashSet<IntPtr>();
		foreach (ObjectContainerNode Node in ContentBrowserCtrl.MySourcesPanel.PackageList.SelectedItems)
		{
			UPackage* Package = (UPackage*)EngineWorld.FindObject(bRootsOnly ? Node.PathName.Split('.')[0] : Node.PathName);
			if (Package != null && bFullyLoad != 0 && Package->IsFullyLoaded() == 0)
			{
				EngineWorld.Record(Package).bFullyLoaded = true;
				Ensure(CallbackEventPackages)->Add(Package);
				bPackageListUpdateUIRequested = true;
			}
			if (Package != null && (bIncludeNotFullyLoaded != 0 || Package->IsFullyLoaded() != 0) && Listed.Add(new IntPtr(Package)))
			{
				OutPackageList->Add(Package);
			}
		}
	}

	// Adds nodes for the packages holding assets (shown when some are of a browsable type) and
	// updates their state.
	protected unsafe void UpdatePackagesTree(bool bFlatList)
	{
		PackageAssetMap* FilteredPackages = NativeRoot.New<PackageAssetMap>(new Dictionary<IntPtr, List<string>>());
		PackageSet* GroupPackages = NativeRoot.New<PackageSet>(new HashSet<IntPtr>());
		using (PackageArrayPointer PackageList = new PackageArrayPointer())
		{
			PackageList.Reset((PackageArray*)NativeNew((uint)sizeof(PackageArray)));
			GetFilteredPackageList(ClassToBrowsableObjectTypeMap.Get(), FilteredPackages, GroupPackages, PackageList.Get());
			for (int PackageIndex = 0; PackageIndex < PackageList.Get()->Num(); PackageIndex++)
			{
				GroupPackages->Packages.Add(new IntPtr(*PackageList.Get()->ItemAt(PackageIndex)));
			}
			foreach (IntPtr Package in GroupPackages->Packages)
			{
				AddPackageNode((UPackage*)Package, bFlatList).ShownByFilter = FilteredPackages->Map.ContainsKey(Package);
			}
		}
		NativeRoot.Delete(FilteredPackages);
		NativeRoot.Delete(GroupPackages);
		bHasInitializedTree = true;
	}

	// The package's node, added (under its outer's node unless the list is flat) when missing.
	private unsafe ObjectContainerNode AddPackageNode(UPackage* Package, bool bFlatList)
	{
		UObject* Outer = EngineWorld.Record(Package).Outer;
		ObjectContainerNode Node = UPackageToPackage(Package) ?? ContentBrowserCtrl.MySources.AddPackage(EngineWorld.GetPathName((UObject*)Package));
		Node.Parent = bFlatList || Outer == null ? null : AddPackageNode((UPackage*)Outer, false);
		UpdatePackagesTreeUI(Node, Package);
		return Node;
	}

	// Shows the package's load and source-control state on its node.
	protected unsafe void UpdatePackagesTreeUI(ObjectContainerNode PackageNode, UPackage* Package)
	{
		if (PackageNode != null)
		{
			PackageNode.IsFullyLoaded = Package != null && Package->IsFullyLoaded() != 0;
			UpdatePackageSCCState(PackageNode, Package);
		}
	}

	protected unsafe void UpdatePackagesTreeUI(ObjectContainerNode PackageNode) { UpdatePackagesTreeUI(PackageNode, (UPackage*)EngineWorld.FindObject(PackageNode.PathName)); }

	// Shows the source-control state the host keeps for the package's outermost package.
	protected unsafe void UpdatePackageSCCState(ObjectContainerNode PackageItem, UPackage* Package)
	{
		UpdatePackageSCCState(PackageItem, Package == null ? ESourceControlState.UNKNOWN : EngineWorld.Record(EngineWorld.GetOutermost((UObject*)Package)).SCCState);
	}

	// Gathers the database's assets in the selected collections and packages, and the loaded assets
	// that are in either.
	protected unsafe bool AssetQuery_GatherPackagesAndObjects()
	{
		CachedQueryDataType Query = CachedQueryData.get();
		AssetNames Names = new AssetNames();
		TaggedAssets(ESystemTagType.SharedCollection, Query.SelectedSharedCollectionNames).ForEach(Names.Add);
		TaggedAssets(ESystemTagType.PrivateCollection, Query.SelectedPrivateCollectionNames).ForEach(Names.Add);
		TaggedAssets(ESystemTagType.LocalCollection, Query.SelectedLocalCollectionNames).ForEach(Names.Add);
		TaggedAssets(ESystemTagType.OutermostPackage, Query.SelectedOutermostPackageNames).FindAll(FullName => IsInSelectedPackages(FullName.Substring(FullName.IndexOf(' ') + 1))).ForEach(Names.Add);
		ObjectSet* Objects = (ObjectSet*)NativeNew((uint)sizeof(ObjectSet));
		AssetNames LoadedNames = new AssetNames();
		foreach (EngineWorld.ObjectRecord Record in EngineWorld.Records)
		{
			string FullName = Record.Outer == null ? null : EngineWorld.GetFullName(Record.Object);
			if (FullName != null && AssetTypeNames.Contains(EngineWorld.GetClassName(Record.Object)) && (Names.Contains(FullName) || IsInSelectedPackages(EngineWorld.GetPathName(Record.Object))))
			{
				Objects->Add(Record.Object);
				LoadedNames.Add(FullName);
			}
		}
		CachedQueryArchetypes = new NameSet(true);
		CachedQueryArchetypes.UnionWith(TaggedAssets(ESystemTagType.Archetype, new[] { "" }));
		CachedQueryObjects.Reset(Objects);
		CachedQueryAssetFullNameFNamesFromGAD.Reset(AssetNameSet.Construct((AssetNameSet*)NativeNew(72u)));
		CachedQueryAssetFullNameFNamesFromGAD.Get()->Names = Names;
		CachedQueryLoadedAssetFullNames.Reset(LoadedAssetNameSet.Construct((LoadedAssetNameSet*)NativeNew(60u)));
		CachedQueryLoadedAssetFullNames.Get()->Names = LoadedNames;
		// Gathering is done in one pass.
		return true;
	}

	// The assets carrying the system tag of each value.
	private unsafe List<string> TaggedAssets(ESystemTagType Type, IEnumerable<string> Values)
	{
		List<string> Assets = new List<string>();
		foreach (string Value in Values)
		{
			List<string> Tagged;
			GetAssetsWithTag(GADPtr, MakeSystemTag(Type, Value), out Tagged);
			Assets.AddRange(Tagged);
		}
		return Assets;
	}

	// Whether the asset path is in an outermost package selected itself or under a selected package.
	private bool IsInSelectedPackages(string PathName)
	{
		CachedQueryDataType Query = CachedQueryData.get();
		return Query.ExplicitlySelectedOutermostPackageNames.Contains(PathName.Split('.')[0]) || Query.SelectedPathNames.Any(Selected => PathName.StartsWith(Selected + ".", StringComparison.OrdinalIgnoreCase));
	}

	// A quick update removes the assets in the view that the query no longer found.
	protected unsafe void AssetQuery_RemoveMissingAssets(QueryUpdateMode Mode)
	{
		AssetNames Names = CachedQueryAssetFullNameFNamesFromGAD.Get()->Names;
		AssetNames LoadedNames = CachedQueryLoadedAssetFullNames.Get()->Names;
		if ((Mode & QueryUpdateMode.QuickUpdate) != 0)
		{
			ContentBrowserCtrl.MyAssets.Where(Item => !Names.Contains(Item.FullName) && !LoadedNames.Contains(Item.FullName)).ToList().ForEach(Item => ContentBrowserCtrl.MyAssets.Remove(Item));
		}
	}

	// Shows the gathered loaded assets; true once all are shown.
	protected unsafe bool AssetQuery_AddLoadedAssets(double StartTime, QueryUpdateMode Mode)
	{
		return AddAssets(CachedQueryLoadedAssetFullNames.Get()->Names, true, StartTime, Mode);
	}

	// Shows the database's assets that are not loaded; once all are shown, this query's names become
	// the last query's and the result is true.
	protected unsafe bool AssetQuery_AddNonLoadedAssets(double StartTime, QueryUpdateMode Mode)
	{
		bool bDone = AddAssets(CachedQueryAssetFullNameFNamesFromGAD.Get()->Names, false, StartTime, Mode);
		if (bDone)
		{
			LastQueryAssetFullNameFNamesFromGAD.Get()->Names = CachedQueryAssetFullNameFNamesFromGAD.Get()->Names;
			LastQueryLoadedAssetFullNames.Get()->Names = CachedQueryLoadedAssetFullNames.Get()->Names;
		}
		return bDone;
	}

	// Shows the assets of Names from the query's iterator on (leaving the loaded ones to the loaded
	// phase); false when an amortized query's time slice is used up first. A quick update keeps the
	// last query's assets in the view: those are looked up and only their loaded state is updated.
	private unsafe bool AddAssets(AssetNames Names, bool bIsLoaded, double StartTime, QueryUpdateMode Mode)
	{
		for (; CachedQueryIteratorIndex < Names.Count; CachedQueryIteratorIndex++)
		{
			string FullName = Names[CachedQueryIteratorIndex];
			if ((Mode & QueryUpdateMode.Amortizing) != 0 && appSeconds() - StartTime > QueryTimeSlice)
			{
				return false;
			}
			if (!bIsLoaded && CachedQueryLoadedAssetFullNames.Get()->Names.Contains(FullName))
			{
				continue;
			}
			bool bWasShown = (Mode & QueryUpdateMode.QuickUpdate) != 0 && (LastQueryLoadedAssetFullNames.Get()->Names.Contains(FullName) || LastQueryAssetFullNameFNamesFromGAD.Get()->Names.Contains(FullName));
			AssetItem Item = bWasShown ? FindAssetItem(FullName) : null;
			if (Item == null)
			{
				ContentBrowserCtrl.MyAssets.Add(new AssetItem(FullName, bIsLoaded, CachedQueryArchetypes.Contains(FullName)));
			}
			else if (Item.IsLoaded != bIsLoaded)
			{
				Item.IsLoaded = bIsLoaded;
				Item.PendingStatusUpdates |= AssetStatusUpdateFlags.LoadedStatus;
			}
		}
		return true;
	}

	// UIOnly updates every loaded asset in the view with InUpdateFlags on the next tick; the other
	// modes query the assets again (Repopulate in full). bInSyncToSelection also selects the editor's
	// selection in the view.
	public unsafe void RequestAssetListUpdate(AssetListRefreshMode InMode, int bInSyncToSelection, uint InUpdateFlags)
	{
		if (InMode == AssetListRefreshMode.UIOnly)
		{
			AssetUpdateFlags |= InUpdateFlags;
			bAssetViewUpdateUIRequested = true;
			foreach (AssetItem Item in ContentBrowserCtrl.MyAssets)
			{
				UObject* Object = Item.IsLoaded ? EngineWorld.FindObject(Item.FullyQualifiedPath) : null;
				if (Object != null)
				{
					Ensure(CallbackEventObjects)->Add(Object);
				}
			}
		}
		else
		{
			bAssetViewUpdateRequested = true;
			bDoFullAssetViewUpdate |= InMode == AssetListRefreshMode.Repopulate;
		}
		if (bInSyncToSelection != 0)
		{
			EngineWorld.Selection.ForEach(Selected => Ensure(CallbackEventSyncObjects)->Add((UObject*)Selected));
			bAssetViewSyncRequested = true;
		}
	}

	// Updates the package list's UI, and unless bInUpdateUIOnly its packages, on the next tick;
	// bInSCCStateChanged marks the source-control state changed.
	public void RequestPackageListUpdate([MarshalAs(UnmanagedType.U1)] bool bInUpdateUIOnly, int bInSCCStateChanged)
	{
		bPackageListUpdateUIRequested = true;
		bPackageListUpdateRequested |= !bInUpdateUIOnly;
		bIsSCCStateDirty |= bInSCCStateChanged != 0;
	}

	// Marks the object's asset in the view for the status updates in InFlags (it is loaded now), and
	// its package for a UI update.
	public unsafe void OnObjectModification(UObject* InObject, AssetStatusUpdateFlags InFlags)
	{
		AssetItem Item = FindAssetItem(EngineWorld.GetFullName(InObject));
		if (Item != null)
		{
			Item.IsLoaded = true;
			Item.PendingStatusUpdates |= InFlags;
		}
		Ensure(CallbackEventPackages)->Add((UPackage*)EngineWorld.GetOutermost(InObject));
		bPackageListUpdateUIRequested = true;
	}

	public unsafe ClassArray* GetSharedThumbnailClasses() { return SharedThumbnailClasses.Get(); }

	public unsafe void CopyThumbnailToWriteableBitmap(FObjectThumbnail* InThumbnail, WriteableBitmap Bitmap)
	{
		ByteArray* Pixels = InThumbnail->AccessImageData();
		if (Pixels->Num() > 0)
		{
			Bitmap.WritePixels(new Int32Rect(0, 0, InThumbnail->GetImageWidth(), InThumbnail->GetImageHeight()), new IntPtr(Pixels->ItemAt(0)), Pixels->Num(), InThumbnail->GetImageWidth() << 2);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsUserCollectionsAdmin() { return EngineWorld.CollectionsAdmins.Contains(Environment.UserName); }

	// The holder's native array, created empty when it holds none.
	private static unsafe T* Ensure<T>(NativeBlockPointer<T> Holder) where T : unmanaged
	{
		if (!Holder.IsValid())
		{
			Holder.Reset((T*)NativeNew((uint)sizeof(T)));
		}
		return Holder.Get();
	}
}
