using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Runtime.InteropServices;

using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using ContentBrowser;
using UnrealEd;
using static Module1;

internal partial class MContentBrowserControl : IContentBrowserBackendInterface, IDisposable
{
	#region Constants

	private const int WS_CHILD = 0x40000000;
	private const int WS_VISIBLE = 0x10000000;
	private const int SW_SHOW = 5;
	private const uint SWP_NOMOVE = 0x0002;
	private const uint SWP_NOZORDER = 0x0004;
	private const int WM_GETOBJECT = 0x003D;
	private const int WM_GETDLGCODE = 0x0087;
	private const int DLGC_WANTALLKEYS = 0x0004;

	private const int PKG_Cooked = 0x00000008;
	private const int MENUCOMMANDFLAGS_Enabled = 0x1;

	private const int OBJECTFACTORY_START = 20507;
	private const int OBJECT_EDIT = 20870;
	private const int OBJECT_SELECT = 11630;
	private const int OBJECT_BROWSE_CLASS_START = 20896;
	private const int OBJECT_BROWSE_CLASS_END = 21896;
	private const int OBJECT_REFRESH = 22116;
	private const int REQUEST_FAKE_DEPOT_CHECKIN = 22322;
	private const int REQUEST_FAKE_DEPOT_CHECKOUT = 22323;
	private const int REQUEST_FAKE_DEPOT_CHECKOUT_DIFF = 22324;

	#endregion

	#region Static members

	protected static bool RecentItemsInitialized = false;

	/// <summary>
	/// Whether each kind of confirmation prompt should still be shown
	/// </summary>
	protected static bool[] ShowConfirmationPrompt = { true, true, true, true };

	#endregion

	#region Members

	protected ContentBrowser.MainControl ContentBrowserCtrl;

	protected unsafe WxContentBrowserHost* ParentBrowserWindow = null;

	protected HwndSource InteropWindow = null;

	protected unsafe FContentBrowser* NativeBrowserPtr = null;

	/// <summary>
	/// The list of classes that can be browsed in the content browser
	/// </summary>
	protected readonly BrowserTypeArrayPointer BrowsableObjectTypeList = new BrowserTypeArrayPointer();

	/// <summary>
	/// The list of classes that use the shared thumbnail rendering template (i.e. render shared texture)
	/// </summary>
	protected readonly ClassArrayPointer SharedThumbnailClasses = new ClassArrayPointer();

	/// <summary>
	/// Determines the classes that are used to create new content
	/// </summary>
	protected readonly ClassArrayPointer ObjectFactoryClasses = new ClassArrayPointer();

	/// <summary>
	/// Maps ContentBrowser supported class or object set name to class-browsable type names
	/// </summary>
	protected readonly BrowsableTypeToClassMapPointer BrowsableObjectTypeToClassMap = new BrowsableTypeToClassMapPointer();

	/// <summary>
	/// Maps class name to supported ContentBrowser class or object set name
	/// </summary>
	protected readonly ClassToBrowsableTypeMapPointer ClassToBrowsableObjectTypeMap = new ClassToBrowsableTypeMapPointer();

	/// <summary>
	/// Maps class name to the names of the browsable types that include it
	/// </summary>
	protected Dictionary<string, List<string>> ClassNameToBrowsableTypeNameMap = new Dictionary<string, List<string>>();

	/// <summary>
	/// Maps class name to border color currently being used
	/// </summary>
	protected Dictionary<string, System.Windows.Media.Color> ClassNameToBorderColorMap = new Dictionary<string,System.Windows.Media.Color>();

	/// <summary>
	/// The package namelist contains all names of valid assets (objects whose classes are subclasses of the objecttype namelist)
	/// </summary>
	protected NameSet AssetTypeNames = new NameSet(true);

	/// <summary>
	/// Temporary list to hold referenced objects to prevent GC from collecting.
	/// </summary>
	protected readonly ObjectSetPointer ReferencedObjects = new ObjectSetPointer();

	#endregion

	#region GAD image of assets

	/// <summary>
	/// Current state of the asset query engine
	/// </summary>
	protected EContentBrowserQueryState QueryEngineState = EContentBrowserQueryState.Idle;

	/// <summary>
	/// Set when the SCC state has been changed (IE via checkout, export, or revert)
	/// </summary>
	protected bool bIsSCCStateDirty = false;

	/// <summary>
	/// Set when the package list has been marked as needing to be updated.
	/// </summary>
	protected bool bPackageListUpdateRequested = false;

	/// <summary>
	/// Set when the package list is requesting a UI-only update
	/// </summary>
	protected bool bPackageListUpdateUIRequested = false;

	/// <summary>
	/// Set when the browser needs to update its package filters
	/// </summary>
	protected bool bPackageFilterUpdateRequested = false;

	/// <summary>
	/// Set when the browser needs its Collection lists updated.
	/// </summary>
	protected bool bCollectionListUpdateRequested = false;

	/// <summary>
	/// Set when the browser is requesting a UI-only Collection list update (new collections were not discovered)
	/// </summary>
	protected bool bCollectionListUpdateUIRequested = false;

	/// <summary>
	/// Set when the browser receives notification that an update of the AssetView is needed.
	/// </summary>
	protected bool bAssetViewUpdateRequested = false;

	/// <summary>
	/// Set when the browser receives notification that updates of the AssetView UI is needed
	/// </summary>
	protected bool bAssetViewUpdateUIRequested = false;

	/// <summary>
	/// Set when the next AssetView query should be a full update
	/// </summary>
	protected bool bDoFullAssetViewUpdate = false;

	/// <summary>
	/// Set when the browser receives notification that it should update the AssetView with new selections from the object saver.
	/// </summary>
	protected bool bAssetViewSyncRequested = false;

	/// <summary>
	/// Set when it receives notification that it should update the collection list with new selections.
	/// </summary>
	protected bool bCollectionSyncRequested = false;

	/// <summary>
	/// Stores the current update flags for the next AssetViewUpdate UI change
	/// </summary>
	protected uint AssetUpdateFlags = 0;
	#endregion

	#region Members referenced by native code

	/// <summary>
	/// Set once the tree has been initialized
	/// </summary>
	protected bool bHasInitializedTree = false;

	/// <summary>
	/// Specify the last known export path
	/// </summary>
	protected string LastExportPath = null;

	/// <summary>
	/// Specify the last known import path
	/// </summary>
	protected string LastImportPath = null;

	/// <summary>
	/// Specify the last known open path
	/// </summary>
	protected string LastOpenPath = null;

	/// <summary>
	/// Specify the last known save path
	/// </summary>
	protected string LastSavePath = null;

	/// <summary>
	/// Specify the last used import filter index
	/// </summary>
	protected int LastImportFilter = 0;

	/// <summary>
	/// Specify the last previewed asset in the ASV
	/// </summary>
	protected string LastPreviewedAssetFullName = null;

	#endregion

	#region Members related to the query engine

	// Asset Query Caching Variables
	protected readonly Disposable<CachedQueryDataType> CachedQueryData = new Disposable<CachedQueryDataType>();
	protected readonly AssetNameSetPointer CachedQueryAssetFullNameFNamesFromGAD = new AssetNameSetPointer();
	protected readonly AssetNameSetPointer LastQueryAssetFullNameFNamesFromGAD = new AssetNameSetPointer();
	protected NameSet CachedQueryQuarantinedAssets = new NameSet(true);
	protected int CachedQueryIteratorIndex = 0;
	protected readonly ObjectSetPointer CachedQueryObjects = new ObjectSetPointer();
	protected readonly LoadedAssetNameSetPointer CachedQueryLoadedAssetFullNames = new LoadedAssetNameSetPointer();
	protected readonly LoadedAssetNameSetPointer LastQueryLoadedAssetFullNames = new LoadedAssetNameSetPointer();

	/// <summary>
	/// Set of objects set by GUnrealEd.
	/// </summary>
    protected readonly ObjectSetPointer CallbackEventObjects = new ObjectSetPointer();

    /// <summary>
    /// Set of UPackages set by GUnrealEd.
    /// </summary>
    protected readonly PackageArrayPointer CallbackEventPackages = new PackageArrayPointer();

    /// <summary>
	/// Set of objects used to select in the browser
	/// </summary>
	protected readonly ObjectSetPointer CallbackEventSyncObjects = new ObjectSetPointer();

	/// <summary>
	/// List of forced collection selections from the editor
	/// </summary>
	protected List<CollectionSelectRequest> CollectionSelectRequests = null;

	/// <summary>
	/// Set while a menu command is being executed
	/// </summary>
	protected bool bIsExecutingMenuCommand;

	#endregion

	#region Methods

	protected virtual unsafe void Dispose( [MarshalAs( UnmanagedType.U1 )] bool bDisposing )
	{
		if( bDisposing )
		{
			try
			{
				// The native browser pointer is cleared before the window is torn down. The
				// finally block frees the native containers even if disposing the window throws.
				NativeBrowserPtr = null;
				DisposeOfInteropWindow();
			}
			finally
			{
				// Containers are disposed roughly in the reverse order of their declaration.
				CallbackEventSyncObjects.Dispose();
				CallbackEventPackages.Dispose();
				CallbackEventObjects.Dispose();
				LastQueryLoadedAssetFullNames.Dispose();
				CachedQueryLoadedAssetFullNames.Dispose();
				CachedQueryObjects.Dispose();
				LastQueryAssetFullNameFNamesFromGAD.Dispose();
				CachedQueryAssetFullNameFNamesFromGAD.Dispose();
				CachedQueryData.Dispose();
				ReferencedObjects.Dispose();
				ClassToBrowsableObjectTypeMap.Dispose();
				BrowsableObjectTypeToClassMap.Dispose();
				ObjectFactoryClasses.Dispose();
				SharedThumbnailClasses.Dispose();
				BrowsableObjectTypeList.Dispose();
			}
		}
	}

	public void Dispose()
	{
		Dispose( true );
		GC.SuppressFinalize( this );
	}

	/// <summary>
	/// Disposes of the interop window, if any
	/// </summary>
	protected void DisposeOfInteropWindow()
	{
		if( InteropWindow != null )
		{
			InteropWindow.Dispose();
			InteropWindow = null;
		}
	}

	/// <summary>
	/// Initializes the WPF browser controls and add the to the supplied window
	/// </summary>
	/// <param name="InParentBrowser">The parent browser which contains this content browser</param>
	/// <param name="InParentWindowHandle"></param>
	/// <returns></returns>
	public unsafe uint InitContentBrowser( WxContentBrowserHost* InParentBrowser, HWND__* InParentWindowHandle )
	{
		ParentBrowserWindow = InParentBrowser;

		QueryEngineState = EContentBrowserQueryState.Idle;
		bIsSCCStateDirty = false;

		LastExportPath = appStringFromFString( &GApp->LastExportPath );
		LastImportPath = appStringFromFString( &GApp->LastImportPath );
		LastOpenPath = appStringFromFString( &GApp->LastOpenPath );
		LastSavePath = appStringFromFString( &GApp->LastSavePath );
		LastImportFilter = 0;

		InitBrowsableObjectTypeList();
		InitFactoryClassList();

		IntPtr Ptr = new IntPtr( InParentWindowHandle );

		HwndSourceParameters SourceInitParams = new HwndSourceParameters("ContentBrowserHost");
		SourceInitParams.PositionX = 0;
		SourceInitParams.PositionY = 0;
		SourceInitParams.ParentWindow = Ptr;
		SourceInitParams.WindowStyle = WS_CHILD | WS_VISIBLE;

		// The HwndSource is a WS_CHILD of the native parent window, so native code sizes it
		// through Resize. SizeToContent is Manual so the content does not drive the window size.
		InteropWindow = new HwndSource(SourceInitParams);

		InteropWindow.SizeToContent = System.Windows.SizeToContent.Manual;

		ContentBrowserExtensions.LoadGroupSettings();

		ContentBrowserCtrl = new ContentBrowser.MainControl();
		ContentBrowserCtrl.Initialize( this );

		InteropWindow.RootVisual = ContentBrowserCtrl;

		InitRecentObjectsList();
		InitCommandBindings();

		InteropWindow.AddHook(MessageHookFunction);

		ContentBrowserCtrl.CloseButton.IsEnabled = true;
		ContentBrowserCtrl.CloseButton.Click += OnCloseButtonClicked;

		ContentBrowserCtrl.CloneButton.IsEnabled = true;
		ContentBrowserCtrl.CloneButton.Click += OnCloneButtonClicked;

		// The float/dock button only works inside a host browser window. Without one it is
		// disabled and collapsed.
		if( ParentBrowserWindow != null )
		{
			ContentBrowserCtrl.FloatOrDockButton.IsEnabled = true;
			ContentBrowserCtrl.FloatOrDockButton.Click += OnFloatOrDockButtonClicked;
		}
		else
		{
			ContentBrowserCtrl.FloatOrDockButton.IsEnabled = false;
			ContentBrowserCtrl.FloatOrDockButton.Visibility = Visibility.Collapsed;
		}

		ContentBrowserCtrl.KeyDown += OnKeyPressed;
		ContentBrowserCtrl.MouseDown += OnMouseButtonPressed;    // to handle xbuttons

		// The collection list is filled once here, before the window is shown. Later refreshes
		// happen through the Tick flags.
		UpdateCollectionsList();

		ShowWindow( (HWND__*)InteropWindow.Handle.ToPointer(), SW_SHOW );

		return 1;
	}

	/// <summary>
	/// Invoked from native code. Returns the content browser window native window pointer.<para/>
	/// For the content browser, the only thing it owns is the content browser WPF control.
	/// </summary>
	/// <returns></returns>
	public unsafe WxContentBrowserHost* GetParentBrowserWindow()
	{
		return ParentBrowserWindow;
	}

	/// <summary>
	/// Invoked by native code to set focus to the browser control.
	/// </summary>
	public void SetFocus()
	{
		if( InteropWindow != null )
		{
			ContentBrowserCtrl.Focus();
		}
	}

	/// <summary>
	/// Enable or disable the all UI elements in the WPF browser
	/// </summary>
	/// <param name="bInEnable"></param>
	public void EnableWindow( [MarshalAs( UnmanagedType.U1 )] bool bInEnable )
	{
		if( ContentBrowserCtrl != null )
		{
			ContentBrowserCtrl.IsEnabled = bInEnable;
		}
	}

	/// <summary>
	/// Return a unmanaged ptr to native TMap of class to BrowsableObjectType
	/// </summary>
	/// <returns></returns>
	public unsafe ClassToBrowsableTypeMap* GetBrowsableObjectTypeMap()
	{
		return ClassToBrowsableObjectTypeMap.Get();
	}

	/// <summary>
	/// Updates the contents of the tags catalog
	/// </summary>
	public virtual unsafe void UpdateTagsCatalogue()
	{
		List<string> TagsCatalog = new List<string>();
		bool bShowTags = CBDefs.ShowSystemTags;

		ETagQueryOptions.Type SetOptions = (bShowTags == false) 
			? ETagQueryOptions.Type.eTAGQUERYOPTIONS_RegularTags 
			: ETagQueryOptions.Type.eTAGQUERYOPTIONS_AllTags;

		FGameAssetDatabase.GetCatalog( GADPtr, out TagsCatalog, SetOptions );

		ContentBrowserCtrl.SetTagsCatalog( TagsCatalog );
	}

	public virtual void UpdateAssetsInView()
	{
		bDoFullAssetViewUpdate = true;
		StartAssetQuery();
	}

	public virtual ContentBrowser.TagUtils.EngineTagDefs GetTagDefs()
	{
		return new ContentBrowser.TagUtils.EngineTagDefs( GADDefs.MaxTagLength, '[', ']' );
	}

	/// <summary>
	/// Adds a new tag to the catalog
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual unsafe bool CreateTag( string InTag )
	{
		bool bResult = FGameAssetDatabase.CreateTag( GADPtr, InTag );
		if( !bResult )
		{
			string RequestText = Utils.Localize( "ContentBrowser_Warning_FailedCreateTag" );
			ContentBrowserCtrl.PlayWarning( RequestText );
		}
		return bResult;
	}

	/// <summary>
	/// Requests that all assets with this tag no longer make reference to it, and that is be removed from tag cache.
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual unsafe bool DestroyTag( string InTag )
	{
		bool bResult = FGameAssetDatabase.DestroyTag( GADPtr, InTag );
		if( !bResult )
		{
			string RequestText = Utils.Localize( "ContentBrowser_Warning_FailedDestroyTag" );
			ContentBrowserCtrl.PlayWarning( RequestText );
		}
		return bResult;
	}

	/// <summary>
	/// Requests that all assets using InCurrentTagName have it replaced with InNewTagName or removed entirely if they already use InNewTagName
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual unsafe bool CopyTag( string InCurrentTagName, string InNewTagName, [MarshalAs( UnmanagedType.U1 )] bool bInMove )
	{
		bool bResult = Module1.CopyTag( GADPtr, InCurrentTagName, InNewTagName, bInMove );
		if( !bResult )
		{
			string RequestText = Utils.Localize( "ContentBrowser_Warning_FailedCopyOrRenameTag" );
			ContentBrowserCtrl.PlayWarning( RequestText );
		}
		return bResult;
	}

	/// <summary>
	/// Map collection type used by WPF browser to GAD type
	/// </summary>
	/// <param name="InType"></param>
	/// <returns></returns>
	public static EGADCollection.Type BrowserCollectionTypeToGADType( ContentBrowser.EBrowserCollectionType InType )
	{
		EGADCollection.Type CollectionType = EGADCollection.Type.SHARED_COLLECTION;
		switch( InType )
		{
		case ContentBrowser.EBrowserCollectionType.CollectionType_SharedCollection:
			CollectionType = EGADCollection.Type.SHARED_COLLECTION;
			break;
		case ContentBrowser.EBrowserCollectionType.CollectionType_PrivateCollection:
			CollectionType = EGADCollection.Type.PRIVATE_COLLECTION;
			break;
		case ContentBrowser.EBrowserCollectionType.CollectionType_LocalCollection:
			CollectionType = EGADCollection.Type.LOCAL_COLLECTION;
			break;
		}
		return CollectionType;
	}

	/// <summary>
	/// Adds a collection of the specified type
	/// </summary>
	/// <param name="InCollectionName"></param>
	/// <param name="InType"></param>
	/// <returns></returns>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual unsafe bool CreateCollection( string InCollectionName, EBrowserCollectionType InType )
	{
		EGADCollection.Type CollectionType = BrowserCollectionTypeToGADType( InType );
		bool bResult = FGameAssetDatabase.CreateCollection( GADPtr, InCollectionName, CollectionType );
		if( bResult )
		{
			// The full-update flag makes ConditionalUpdateCollections fetch collections from the
			// database on the next Tick, not right away.
			bCollectionListUpdateUIRequested = true;
			bCollectionListUpdateRequested = true;
		}
		else
		{
			string RequestText = Utils.Localize( "ContentBrowser_Warning_FailedCreateCollection" );
			ContentBrowserCtrl.PlayWarning( RequestText );
		}
		return bResult;
	}

	/// <summary>
	/// Destroys any collection with the given name and type.
	/// </summary>
	/// <param name="InCollectionName"></param>
	/// <param name="InType"></param>
	/// <returns></returns>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual unsafe bool DestroyCollection( string InCollectionName, EBrowserCollectionType InType )
	{
		EGADCollection.Type CollectionType;
		bool bResult = false;
		CollectionType = EGADCollection.Type.SHARED_COLLECTION;
		switch( InType )
		{
		case EBrowserCollectionType.CollectionType_SharedCollection:
			CollectionType = EGADCollection.Type.SHARED_COLLECTION;
			break;
		case EBrowserCollectionType.CollectionType_PrivateCollection:
			CollectionType = EGADCollection.Type.PRIVATE_COLLECTION;
			break;
		case EBrowserCollectionType.CollectionType_LocalCollection:
			CollectionType = EGADCollection.Type.LOCAL_COLLECTION;
			break;
		}

		bResult = Module1.DestroyCollection( GADPtr, InCollectionName, CollectionType );
		if( bResult == true )
		{
			// Update the view
			bCollectionListUpdateUIRequested = true;
			bCollectionListUpdateRequested = true;
		}
		else
		{
			string RequestText = Utils.Localize( "ContentBrowser_Warning_FailedDestroyCollection" );
			ContentBrowserCtrl.PlayWarning( RequestText );
		}
		return bResult;
	}

	/// <summary>
	/// Copies or renames a collection.
	/// </summary>
	/// <param name="InCurrentCollectionName"></param>
	/// <param name="InCurrentType"></param>
	/// <param name="InNewCollectionName"></param>
	/// <param name="InNewType"></param>
	/// <param name="bInMove"></param>
	/// <returns></returns>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual unsafe bool CopyCollection( string InCurrentCollectionName, EBrowserCollectionType InCurrentType, string InNewCollectionName, EBrowserCollectionType InNewType, [MarshalAs( UnmanagedType.U1 )] bool bInMove )
	{
		EGADCollection.Type CurrentType;
		EGADCollection.Type NewType;

		CurrentType = EGADCollection.Type.SHARED_COLLECTION;
		switch( InCurrentType )
		{
		case EBrowserCollectionType.CollectionType_SharedCollection:
			CurrentType = EGADCollection.Type.SHARED_COLLECTION;
			break;
		case EBrowserCollectionType.CollectionType_PrivateCollection:
			CurrentType = EGADCollection.Type.PRIVATE_COLLECTION;
			break;
		case EBrowserCollectionType.CollectionType_LocalCollection:
			CurrentType = EGADCollection.Type.LOCAL_COLLECTION;
			break;
		}

		NewType = EGADCollection.Type.SHARED_COLLECTION;
		switch( InNewType )
		{
		case EBrowserCollectionType.CollectionType_SharedCollection:
			NewType = EGADCollection.Type.SHARED_COLLECTION;
			break;
		case EBrowserCollectionType.CollectionType_PrivateCollection:
			NewType = EGADCollection.Type.PRIVATE_COLLECTION;
			break;
		case EBrowserCollectionType.CollectionType_LocalCollection:
			NewType = EGADCollection.Type.LOCAL_COLLECTION;
			break;
		}

		bool bResult = Module1.CopyCollection( GADPtr, InCurrentCollectionName, CurrentType, InNewCollectionName, NewType, bInMove );
		if( bResult )
		{
			// Update the view
			bCollectionListUpdateUIRequested = true;
			bCollectionListUpdateRequested = true;
		}
		else
		{
			string RequestText = Utils.Localize( "ContentBrowser_Warning_FailedCopyOrRenameCollection" );
			ContentBrowserCtrl.PlayWarning( RequestText );
		}
		return bResult;
	}

	public void SelectCollection( string InCollectionName, EBrowserCollectionType InType )
	{
		if( CollectionSelectRequests == null )
		{
			CollectionSelectRequests = new List<CollectionSelectRequest>();
		}

		CollectionSelectRequest Request = new CollectionSelectRequest();
		Request.CollectionName = InCollectionName;
		Request.CollectionType = InType;
		CollectionSelectRequests.Add( Request );

		bCollectionSyncRequested = true;
	}

	/// <summary>
	/// Quarantines an asset.
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual bool QuarantineAssets( ICollection<AssetItem> AssetsToQuarantine )
	{
		return AddTagToAssets( AssetsToQuarantine, Module1.MakeSystemTag( ESystemTagType.Quarantined, "" ) );
	}

	/// <summary>
	/// Releases Quarantine lock from assets.
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual bool LiftQuarantine( ICollection<AssetItem> AssetsToRelease )
	{
		return RemoveTagFromAssets( AssetsToRelease, Module1.MakeSystemTag( ESystemTagType.Quarantined, "" ) );
	}

	public virtual string MarshalAssetItems( ICollection<AssetItem> InAssetItems )
	{ 
		// Create a list of assets from the supplied asset items
		StringBuilder AssetList = new StringBuilder();
		foreach( AssetItem AssetItem in InAssetItems )
		{
			if( AssetList.Length > 0 )
			{
				AssetList.Append( '|' );
			}
			// Format is "Type,Path" per asset with '|' between assets. Neither type nor path may
			// contain ',' or '|', or UnmarshalAssetFullNames will pair the tokens wrongly.
			AssetList.Append( AssetItem.AssetType );
			AssetList.Append( ',' );
			AssetList.Append( AssetItem.FullyQualifiedPath );
		}
		return AssetList.ToString();
	}

	public virtual List<string> UnmarshalAssetFullNames( string MarshaledAssets )
	{
		// Create an array from the supplied asset item text
		char[] SepChars = { '|', ',' };
		// Entries are "type,path" pairs joined by '|', as MarshalAssetItems writes them. Empty
		// fields are dropped, so an odd token count reads past the array end on the last pair.
		string[] Assets = MarshaledAssets.Split( SepChars, StringSplitOptions.RemoveEmptyEntries );

		// Each asset takes two tokens, so "A,x|B,y" gives 4 tokens and 2 full names.
		List<string> AssetFullNameList = new List<string>( Assets.Length / 2 );
		int AssetIdx = 0;
		while( AssetIdx < Assets.Length )
		{
			// Create an array containing the type and package fullpath
			string AssetType = Assets[ AssetIdx++ ];
			string AssetPkg = Assets[ AssetIdx++ ];

			AssetFullNameList.Add( Utils.MakeFullName( AssetType, AssetPkg ) );
		}

		return AssetFullNameList;
	}

	/// <summary>
	/// Whether the GameAssetDatabase is marked ReadOnly.
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual unsafe bool IsGameAssetDatabaseReadonly()
	{
		return FGameAssetDatabase.IsReadOnly( GADPtr );
	}

	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual bool IsAssetAnyOfBrowsableTypes( string AssetType, [MarshalAs( UnmanagedType.U1 )] bool IsArchetype, ICollection<string> BrowsableTypeNames )
	{
		// Get the list of containing classes
		List<string> AssetTypes = null;
		ClassNameToBrowsableTypeNameMap.TryGetValue( AssetType, out AssetTypes );
		if( IsArchetype )
		{
			// A copy, so that "Archetypes" is not added to the list stored in the map
			AssetTypes = AssetTypes == null ? new List<string>() : new List<string>( AssetTypes );
			AssetTypes.Add("Archetypes");
		}

		if( AssetTypes == null )
		{
			return false;
		}

		return ContentBrowser.TagUtils.AnyElementsInCommon( BrowsableTypeNames, AssetTypes );
	}

	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual bool IsAssetAnyOfBrowsableTypes( AssetItem ItemToCheck, ICollection<string> BrowsableTypeNames )
	{
		return IsAssetAnyOfBrowsableTypes( ItemToCheck.AssetType, ItemToCheck.IsArchetype, BrowsableTypeNames );
	}

	/// <summary>
	/// Requests that the specified tag be applied to all elements in the specified lists. If the assets already have
	/// the tag, the request is ignored.
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual unsafe bool AddTagToAssets( ICollection<AssetItem> InAssets, string TagToAdd )
	{
		bool bResult = false;
		if( !FGameAssetDatabase.IsReadOnly( GADPtr ) )
		{
			List<string> AssetsToProcess = new List<string>();

			foreach( AssetItem Asset in InAssets )
			{
				string AssetFullName = Asset.FullName;

				// Get all the tags for this asset (avoid piling on duplicate requests)
				List<string> AssetTagList = null;
				FGameAssetDatabase.GetTagsForAsset( GADPtr, AssetFullName, ETagQueryOptions.Type.eTAGQUERYOPTIONS_AllTags, out AssetTagList );

				// If the Asset does not have the tag, add it to our list to be tagged
				if( AssetTagList.Contains( TagToAdd ) == false )
				{
					AssetsToProcess.Add( AssetFullName );
				}
			}

			bResult = FGameAssetDatabase.AddTagToAssetNames( GADPtr, AssetsToProcess, TagToAdd );
		}
		// A read-only database always produces the failure warning and false.
		if( bResult == false )
		{
			ContentBrowserCtrl.PlayWarning( Utils.Localize( "ContentBrowser_Warning_FailedTagAsset" ) );
		}
		return bResult;
	}

	/// <summary>
	/// Requests that the specified tag be removed from all elements in the specified lists. 
	/// If the assets do not have the tag, the request is ignored.
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual unsafe bool RemoveTagFromAssets( ICollection<AssetItem> InAssets, string TagToRemove )
	{
		bool bResult = false;

		if( !FGameAssetDatabase.IsReadOnly( GADPtr ) )
		{
			List<string> AssetsToProcess = new List<string>();

			foreach( AssetItem Asset in InAssets )
			{
				string AssetFullName = Asset.FullName;

				// Get all the tags for this asset (avoid piling on duplicate requests)
				List<string> AssetTagList = null;
				FGameAssetDatabase.GetTagsForAsset( GADPtr, AssetFullName, ETagQueryOptions.Type.eTAGQUERYOPTIONS_AllTags, out AssetTagList );

				if( AssetTagList.Contains( TagToRemove ) )
				{
					AssetsToProcess.Add( AssetFullName );
				}
			}

			bResult = FGameAssetDatabase.RemoveTagFromAssetNames( GADPtr, AssetsToProcess, TagToRemove );
		}
		if( bResult == false )
		{
			ContentBrowserCtrl.PlayWarning( Utils.Localize( "ContentBrowser_Warning_FailedUntagAsset" ) );
		}
		return bResult;
	}


	public virtual unsafe void PopulateObjectFactoryContextMenu( ContextMenu ctxMenu )
	{
		// Find all classes that have permission to create a new instance of an object
		string NewObjectText = Utils.Localize( "ContentBrowser_AssetView_NewObject" );

		if( ObjectFactoryClasses.IsValid() )
		{
			// The handler is attached on every populate call, so repeated calls on the same menu
			// add it again. It removes the bindings added below once the menu closes.
			ctxMenu.Closed += OnObjectFactoryContextMenuClosed;
			ClassArray* LocalObjectFactoryClasses = ObjectFactoryClasses.Get();
			for( int i = 0; i < LocalObjectFactoryClasses->Num(); i++ )
			{
				UClass* FactoryClass = *LocalObjectFactoryClasses->ItemAt( i );
				UFactory* FactoryObject = (UFactory*)FactoryClass->GetDefaultObject( 0 );
				string TypeName = appStringFromFString( &FactoryObject->Description );

				MenuItem mnuItem = new MenuItem();
				RoutedUICommand Command = new RoutedUICommand( TypeName, TypeName, typeof( ObjectFactoryCommands ) );
				CommandBinding Binding = new CommandBinding( Command, ExecuteMenuCommand, CanExecuteMenuCommand );
				ContentBrowserCtrl.AssetView.CommandBindings.Add( Binding );

				mnuItem.Header = NewObjectText + TypeName;
				mnuItem.Command = Command;
				// The parameter is OBJECTFACTORY_START plus the factory index.
				// CanExecuteNewObjectCommand subtracts the same base to find the factory class;
				// for example, 20509 maps to index 2.
				mnuItem.CommandParameter = OBJECTFACTORY_START + i;
				mnuItem.IsEnabled = true;

				ctxMenu.Items.Add( mnuItem );
			}
		}
	}

	/// <summary>
	/// Removes any custom command bindings once all of the Content Browser's context menu is closed.  We'll clear out
	/// object factory commands (for now.)
	/// </summary>
	/// <param name="Sender"></param>
	/// <param name="CloseEventArgs"></param>
	public void OnObjectFactoryContextMenuClosed( object Sender, RoutedEventArgs CloseEventArgs )
	{
		// Iterate in reverse, since we'll be removing bindings inside the loop
		for( int CurBindingIndex = ( ContentBrowserCtrl.AssetView.CommandBindings.Count - 1 ); CurBindingIndex >= 0; --CurBindingIndex )
		{
			CommandBinding CurBinding = ContentBrowserCtrl.AssetView.CommandBindings[ CurBindingIndex ];

			// Remove bindings for any custom commands
			if( CurBinding.Command is RoutedCommand )
			{
				ContentBrowserCtrl.AssetView.CommandBindings.RemoveAt( CurBindingIndex );
			}
		}
	}

	public unsafe void BuildContextMenu( SupportedCommandArray* InCommands, int InDefaultCommandId, Type InTypeID, CommandBindingCollection InOutCommandBindingList, ref List<object> OutMenuItems )
	{
		// first clear out old menu items
		OutMenuItems = new List<object>();

		// Populate the context menu with commands supported by the selected object(s)
		Dictionary<int, MenuItem> CachedMenuItems = new Dictionary<int, MenuItem>();
		for( int CommandIndex = 0; CommandIndex < InCommands->Num(); CommandIndex++ )
		{
			FObjectSupportedCommandType* CommandType = InCommands->ItemAt( CommandIndex );


			// A CommandId of -1 marks a separator. Separators are always added at top level,
			// whatever their ParentCommandIndex.
			if( CommandType->CommandId != -1 )
			{
				MenuItem mnu = new MenuItem();
				string CommandLabel = appStringFromFString( &CommandType->LocalizedName );


				// set custom command
				mnu.Command = new RoutedUICommand( CommandLabel, "CustomObjectCommand", InTypeID );
				// Each item gets its own RoutedUICommand and binding. The command ID travels as
				// the CommandParameter, which OnCustomObjectCommand and
				// CanExecuteCustomObjectCommand cast back to int.
				InOutCommandBindingList.Add( new CommandBinding( mnu.Command, OnCustomObjectCommand, CanExecuteCustomObjectCommand ) );


				// ok, now set custom PARAMETER for that command
				mnu.CommandParameter = CommandType->CommandId;

				// set default command
				if( InDefaultCommandId != -1 && CommandType->CommandId == InDefaultCommandId )
				{
					mnu.FontWeight = FontWeights.Bold;
				}

				// IsEnabled - controls if the command is grayed or risen
				mnu.IsEnabled = ( CommandType->Flags & MENUCOMMANDFLAGS_Enabled ) != 0;

				// Remember this item so that child commands can be attached to it
				CachedMenuItems.Add( CommandIndex, mnu );

				// add to parent if parent exists
				int ParentCommandIndex = CommandType->ParentCommandIndex;
				if( ParentCommandIndex == -1 )
				{
					OutMenuItems.Add( mnu );
					continue;
				}

				// The Dictionary indexer throws if the parent index has no cached item. Parents
				// must come before their children in InCommands, and a parent must not be a
				// separator, since separators are never cached.
				MenuItem mnuParent = CachedMenuItems[ ParentCommandIndex ];
				if( mnuParent != null )
				{
					mnuParent.Items.Add( mnu );
				}
			}
			else
			{
				System.Windows.Controls.Separator mnuseparator = new System.Windows.Controls.Separator();
				OutMenuItems.Add( mnuseparator );
			}
		}
	}

	/// <summary>
	/// Queries the Game Asset Database to find which collections the specified asset is a member of
	/// </summary>
	/// <param name="InFullName"></param>
	/// <param name="InType"></param>
	/// <returns></returns>
	public virtual unsafe List<string> QueryCollectionsForAsset( string InFullName, EBrowserCollectionType InType )
	{
		// Search for collections in this asset: this includes private collections
		List<string> AssetCollectionNames = null;
		FGameAssetDatabase.GetTagsForAsset( GADPtr, InFullName, ETagQueryOptions.Type.eTAGQUERYOPTIONS_CollectionsOnly, out AssetCollectionNames );

		// Determine what type of collection we want to extract from the asset: private or shared?
		ESystemTagType CollectionType = ( InType == EBrowserCollectionType.CollectionType_SharedCollection )
										? ESystemTagType.SharedCollection
										: ESystemTagType.PrivateCollection;

		// Culminate all matching collections of the desired type
		List<string> CollNames = new List<string>();

		List<string>.Enumerator Iter = AssetCollectionNames.GetEnumerator();
		while( Iter.MoveNext() )
		{
			string EachTag = Iter.Current;

			if( Module1.GetSystemTagType( EachTag ) != CollectionType )
			{
				continue;
			}

			// Skip private collections that do not belong to the current user
			if( (CollectionType == ESystemTagType.PrivateCollection) && Module1.IsPrivateCollectionOwnedByUser( EachTag ) == false )
			{
				continue;
			}

			// Add the collection name to the list
			CollNames.Add( Module1.GetTagValue( EachTag ) );
		}

		CollNames.Sort();

		return CollNames;
	}

	/// <summary>
	/// Handles changes to the asset selections
	/// </summary>
	public virtual void OnAssetSelectionChanged( object Sender, ContentBrowser.AssetView.AssetSelectionChangedEventArgs Args )
	{
		// Update the page within the Unreal editor
		SyncSelectedObjectsWithGlobalSelectionSet();
	}

	/// <summary>
	/// Returns the string paths of the object types to filter when searching and querying for assets
	/// </summary>
	/// <returns></returns>
	public virtual unsafe List<string> GetObjectTypeFilterList()
	{
		List<string> BrowsableTypes = new List<string>();
		for( int ListIdx = 0; ListIdx < BrowsableObjectTypeList.Get()->Num(); ++ListIdx )
		{
			UGenericBrowserType** ObjectTypeAddress = BrowsableObjectTypeList.Get()->ItemAt( ListIdx );
			BrowsableTypes.Add( appStringFromFString( (*ObjectTypeAddress)->GetBrowserTypeDescription() ) );
		}
		return BrowsableTypes;
	}

	/// <summary>
	/// Returns the complete list of browsable types that pair with the specified classes
	/// </summary>
	/// <param name="ClassNameList"></param>
	/// <returns></returns>
	public virtual List<string> GetBrowsableTypeNameList( List<string> ClassNameList )
	{
		List<string> BrowsableTypeNameList = new List<string>();
		int ClassCount = ClassNameList.Count;
		for( int ClassIdx = 0; ClassIdx < ClassCount; ++ClassIdx )
		{
			// The indexer throws KeyNotFoundException for a class with no browsable type. Every
			// name passed in must be a key of ClassNameToBrowsableTypeNameMap.
			List<string> TypesForClass = ClassNameToBrowsableTypeNameMap[ ClassNameList[ClassIdx] ];
			int TypesForClassCount = TypesForClass.Count;
			for (int TypeForClassIdx = 0; TypeForClassIdx < TypesForClassCount; ++TypeForClassIdx)
			{
				if (!BrowsableTypeNameList.Contains(TypesForClass[TypeForClassIdx]))
					BrowsableTypeNameList.Add( TypesForClass[TypeForClassIdx] );
			}
		}
		return BrowsableTypeNameList;
	}

	public void OnMouseButtonPressed(object Sender, MouseButtonEventArgs EventArgs)
	{
		if (EventArgs.ChangedButton == MouseButton.XButton1)
		{
			this.ContentBrowserCtrl.HistoryGoBack();
		}
		else if (EventArgs.ChangedButton == MouseButton.XButton2)
		{
			this.ContentBrowserCtrl.HistoryGoForward();
		}
	}

	/// <summary>
	/// Converts the supplied thumbnail into a bitmap
	/// </summary>
	/// <param name="InThumbnail"></param>
	/// <returns></returns>
	public unsafe BitmapSource CreateBitmapSourceForThumbnail( FObjectThumbnail* InThumbnail )
	{
		ByteArray* pixels = InThumbnail->AccessImageData();
		BitmapSource bitmapSource = null;

		// An empty image buffer yields null rather than a bitmap, and callers must handle that.
		if( pixels->Num() > 0 )
		{
			uint bufferSize = ( uint )pixels->Num();
			IntPtr pixelBuffer = new IntPtr( pixels->ItemAt( 0 ) );
			// Bgr32 uses 4 bytes per pixel, so the stride is width × 4. A 256-pixel-wide thumbnail
			// has a stride of 1024 bytes.
			uint thumbnailStride = ( uint )( InThumbnail->GetImageWidth() << 2 );
			PixelFormat format = PixelFormats.Bgr32;
			bitmapSource = BitmapSource.Create( InThumbnail->GetImageWidth(), InThumbnail->GetImageHeight(), 96.0, 96.0, format, null, pixelBuffer, ( int )bufferSize, ( int )thumbnailStride );
		}

		return bitmapSource;
	}

	/// <summary>
	/// Converts the supplied thumbnail into a writable bitmap
	/// </summary>
	/// <param name="InThumbnail"></param>
	/// <returns></returns>
	public unsafe WriteableBitmap CreateWriteableBitmapForThumbnail( FObjectThumbnail* InThumbnail )
	{
		WriteableBitmap writableBitmap = null;
		PixelFormat format = PixelFormats.Bgr32;
		writableBitmap = new WriteableBitmap( InThumbnail->GetImageWidth(), InThumbnail->GetImageHeight(), 96.0, 96.0, format, null );
		CopyThumbnailToWriteableBitmap( InThumbnail, writableBitmap );
		return writableBitmap;
	}
	public void FilterSelectedObjectTypes( List<AssetItem> SelectedItems )
	{
		// Get the currently selected options of the object type filter tier
		List<string> BlockedFilterStrings = ContentBrowserCtrl.FilterPanel.ObjectTypeFilterTier.GetSelectedOptions();

		// each selected item will likely contain a unique AssetType
		List<string> ClassList = new List<string>();
		foreach( AssetItem Asset in SelectedItems )
		{
			if( ClassList.Contains( Asset.AssetType ) == false )
			{
				ClassList.Add( Asset.AssetType );
			}
		}

		List<string> AssetBrowsableTypeNames = GetBrowsableTypeNameList( ClassList );

		// for each type added make sure the selected filter is toggled
		int BrowsableTypeIdx = 0;
		int BrowsableTypeCount = AssetBrowsableTypeNames.Count;

		for( BrowsableTypeIdx = 0; BrowsableTypeIdx < BrowsableTypeCount; ++BrowsableTypeIdx )
		{
			// Each browsable type of the selection is toggled in the filter's selected options. A
			// type already selected is removed, and one not selected is added.
			if( BlockedFilterStrings.Contains( AssetBrowsableTypeNames[ BrowsableTypeIdx ] ) )
			{
				BlockedFilterStrings.Remove( AssetBrowsableTypeNames[ BrowsableTypeIdx ] );
			}
			else
			{
				BlockedFilterStrings.Add( AssetBrowsableTypeNames[ BrowsableTypeIdx ] );
			}
		}
		// Apply the updates to the ObjectTypeFilterTier
		ContentBrowserCtrl.FilterPanel.ObjectTypeFilterTier.SetSelectedOptions( BlockedFilterStrings );
	}
	public virtual unsafe void LocallyTagAssetAsGhost( AssetItem Asset )
	{
		// When called, we locally tag the asset with a date and time entry...using ticks
		String Ticks = DateTime.Now.Ticks.ToString();

		// Locally tag with the ghost tag
		FGameAssetDatabase.LocallyApplyTag( GADPtr, Asset.FullName, Module1.MakeSystemTag( ESystemTagType.Ghost, Ticks ), true);
	}

	public virtual unsafe void LocallyRemoveUnverifiedTagFromAsset( AssetItem Asset )
	{
		FGameAssetDatabase.LocallyRemoveTag( GADPtr, Asset.FullName, Module1.MakeSystemTag( ESystemTagType.Unverified, "" ) );
	}

	public virtual NameSet GetAssetTypeNames()
	{
		return AssetTypeNames;
	}

	public virtual void TagInUseObjects()
	{
		ObjectTools.EInUseSearchOption Option = ObjectTools.EInUseSearchOption.ObjectTools_eInUseSearchOption_AllLevels;
		if (ContentBrowserCtrl.Filter.ShowVisibleLevelsInUse)
		{
			Option = ObjectTools.EInUseSearchOption.ObjectTools_eInUseSearchOption_VisibleLevelsOnly;
		}
		else if (ContentBrowserCtrl.Filter.ShowLoadedLevelsInUse)
		{
			Option = ObjectTools.EInUseSearchOption.ObjectTools_eInUseSearchOption_LoadedLevelsOnly;
		}

		ObjectTools.TagInUseObjects(Option);
	}

	public unsafe uint ContainsCookedPackageInSet( PackageArray* Packages )
	{
		for (int PackageIdx=0; PackageIdx < Packages->Num(); PackageIdx++)
		{
			UPackage* Package = *Packages->ItemAt( PackageIdx );
			// Null entries are skipped. The result is 1 as soon as one cooked package is found.
			if( Package != null && ( Package->PackageFlags & PKG_Cooked ) != 0)
			{
				return 1;
			}
		}

		return 0;
	}

	/// <summary>
	/// Returns the border color for the supplied object type name
	/// </summary>
	/// <param name="InObjectTypeName"></param>
	/// <returns></returns>
	public virtual System.Windows.Media.Color GetAssetVisualBorderColorForObjectTypeName( string InObjectTypeName )
	{
		System.Windows.Media.Color BorderColor;
		if( ClassNameToBorderColorMap.TryGetValue( InObjectTypeName, out BorderColor ) )
		{
			return BorderColor;
		}
		return System.Windows.Media.Colors.Black;
	}

	/// <summary>
	/// Returns the date this asset was added, or today's date if none was set.
	/// </summary>
	public virtual unsafe DateTime GenerateDateAddedForAsset( AssetItem InAssetItem )
	{
		// Get all tags attached to the object
		String FullName = InAssetItem.FullName;
		List<string> CreationDateTag = null;
		FGameAssetDatabase.GetTagsForAsset( GADPtr, FullName, ETagQueryOptions.Type.eTAGQUERYOPTIONS_DateAddedOnly, out CreationDateTag );

		foreach( String Tag in CreationDateTag )
		{
			if( Module1.GetSystemTagType( Tag ) != ESystemTagType.DateAdded )
			{
				continue;
			}

			// Attempt to convert the date from string to DateTime
			UInt64 Result = Convert.ToUInt64( Module1.GetTagValue( Tag ) );

			DateTime Date = new DateTime( (Int64)Result );
			return Date;
		}

		// No date was set - use the current date
		return DateTime.Today;
	}

	public unsafe uint AllowPackageSave( UPackage* PackageToSave )
	{
		return 1;
	}

	public unsafe void GetSelectedRootPackages( PackageArray* OutPackageList )
	{
		GetSelectedRootPackages( OutPackageList, 0, 1 );
	}

	public unsafe void GetSelectedPackages( PackageArray* OutPackageList )
	{
		GetSelectedPackages( OutPackageList, 0, 1 );
	}

	protected unsafe void CheckOutRootPackages( PackageArray* Packages )
	{
		NativeCheckOutRootPackages( Packages );
	}

	protected unsafe void OnCanExecutePackageCommand( object Sender, CanExecuteRoutedEventArgs EvtArgs, PackageArray* Packages, NameArray* PackageNames )
	{
		EvtArgs.Handled = true;
		bool bCanExecute = true;

		if( EvtArgs.Command == PackageCommands.FullyLoadPackage )
		{
			bCanExecute = false;
			for( int PackageIdx = 0; PackageIdx < Packages->Num(); PackageIdx++ )
			{
				UPackage* CurrentPackage = *Packages->ItemAt( PackageIdx );
				if( CurrentPackage == null )
				{
					// An unloaded package still permits a full load if its name leads to a
					// loadable asset.
					if( IsAssetValidForLoading( appStringFromFString( PackageNames->GetNameString( PackageIdx ) ) ) )
					{
						bCanExecute = true;
						break;
					}
				}
				else if( CurrentPackage->IsFullyLoaded() == 0 )
				{
					bCanExecute = true;
					break;
				}
			}
		}
		else if( EvtArgs.Command == PackageCommands.UnloadPackage || EvtArgs.Command == ApplicationCommands.Save || EvtArgs.Command == PackageCommands.SaveAsset || EvtArgs.Command == PackageCommands.CheckErrors )
		{
			bCanExecute = false;
			for( int PackageIdx = 0; PackageIdx < Packages->Num(); PackageIdx++ )
			{
				if( *Packages->ItemAt( PackageIdx ) != null )
				{
					bCanExecute = true;
					break;
				}
			}
		}

		EvtArgs.CanExecute = bCanExecute;
	}

	protected unsafe void OnCanExecuteSCCCommand( object Sender, CanExecuteRoutedEventArgs EvtArgs, PackageArray* Packages, NameArray* PackageNames )
	{
		EvtArgs.Handled = true;
		EvtArgs.CanExecute = false;
	}

	protected unsafe void ExecuteSCCCommand( object Sender, ExecutedRoutedEventArgs EvtArgs, PackageArray* Packages, NameArray* InPackageNames )
	{
		EvtArgs.Handled = true;
	}

	// Object Factory Command Handling
	protected unsafe void CanExecuteNewObjectCommand( object Sender, CanExecuteRoutedEventArgs EventArgs )
	{
		EventArgs.Handled = true;
		int CommandID = 0;
		bool bCanExecute = false;

		if( ( (RoutedCommand)EventArgs.Command ).OwnerType == typeof( ObjectFactoryCommands ) )
		{
			if( EventArgs.Parameter == null )
			{
				bCanExecute = true;
			}
			else
			{
				// A null parameter means the command itself is being queried and is allowed.
				// Otherwise the parameter is mapped back to a factory index, and the result is
				// checked against bounds and null.
				CommandID = ( int )EventArgs.Parameter - OBJECTFACTORY_START;
				if( ObjectFactoryClasses.IsValid() )
				{
					if( CommandID >= 0 && CommandID < ObjectFactoryClasses.Get()->Num() && *ObjectFactoryClasses.Get()->ItemAt( CommandID ) != null )
					{
						bCanExecute = true;
					}
				}
			}
		}

		EventArgs.CanExecute = bCanExecute;
	}

	protected void CanExecuteCollectionCommand( object Sender, CanExecuteRoutedEventArgs EventArgs )
	{
		EventArgs.Handled = true;
		RoutedCommand CastCommand = (RoutedCommand)EventArgs.Command;
		bool bCanExecute = false;

		if( CastCommand.OwnerType == typeof( CollectionCommands ) )
		{
			bool bOnlyLocalSelected = false;
			bool bContainsPrivate = false;

			ReadOnlyCollection<string> SharedCollections = ContentBrowserCtrl.MySourcesPanel.GetSelectedCollectionNames( EBrowserCollectionType.CollectionType_SharedCollection ).AsReadOnly();
			ReadOnlyCollection<string> PrivateCollections = ContentBrowserCtrl.MySourcesPanel.GetSelectedCollectionNames( EBrowserCollectionType.CollectionType_PrivateCollection ).AsReadOnly();
			ReadOnlyCollection<string> LocalCollections = ContentBrowserCtrl.MySourcesPanel.GetSelectedCollectionNames( EBrowserCollectionType.CollectionType_LocalCollection ).AsReadOnly();
			// With no shared collection selected, the selection is either local-only or is treated
			// as containing private collections. That second case also covers an empty selection.
			if( SharedCollections.Count <= 0 )
			{
				if( PrivateCollections.Count <= 0 && LocalCollections.Count > 0 )
				{
					bOnlyLocalSelected = true;
				}
				else
				{
					bContainsPrivate = true;
				}
			}


			int SelectedCollectionsCount = SharedCollections.Count + ( PrivateCollections.Count + LocalCollections.Count );
			if( SelectedCollectionsCount > 0 )
			{
				// Rename: New Name Single Selection Only
				if( CastCommand == CollectionCommands.Rename )
				{
					if( SelectedCollectionsCount == 1 && bOnlyLocalSelected == false )
					{
						// Renaming needs exactly one non-local collection. Private collections can
						// be renamed by anyone, but shared ones only by a collections admin.
						bCanExecute = ( bContainsPrivate || IsUserCollectionsAdmin() )
									  ? true
									  : false;
					}
				}

				// Duplicate As Shared: Single Selection Only
				if( CastCommand == CollectionCommands.CreateSharedCopy )
				{
					if( SelectedCollectionsCount == 1 )
					{
						bCanExecute = true;
					}
				}

				// Duplicate As Private: Single Selection Only
				if( CastCommand == CollectionCommands.CreatePrivateCopy )
				{
					if( SelectedCollectionsCount == 1 )
					{
						bCanExecute = true;
					}
				}

				// Destroy: shared collections only for collection admins
				if( CastCommand == CollectionCommands.Destroy )
				{
					// Destroy needs no admin rights when the selection is local-only or has no
					// shared collection.
					bCanExecute = ( bOnlyLocalSelected || bContainsPrivate || IsUserCollectionsAdmin() )
								  ? true
								  : false;
				}
			}
		}

		EventArgs.CanExecute = bCanExecute;
	}

	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual bool ShouldShowConfirmationPrompt( ConfirmationPromptType InType )
	{
		// The prompt type is cast straight to an index into a four-entry static array. A value
		// outside 0 to 3 throws. The array is static, so its settings are shared by every browser
		// instance.
		return ShowConfirmationPrompt[ (int)InType ];
	}

	public virtual void DisableConfirmationPrompt( ConfirmationPromptType InType )
	{
		ShowConfirmationPrompt[ (int)InType ] = false;
	}

	// Content browser interface
	public unsafe void SyncToPackages( PackageArray* InPackages )
	{
		List<ObjectContainerNode> NodesToSync = new List<ObjectContainerNode>();

		for( int PackageIdx = 0; PackageIdx < InPackages->Num(); ++PackageIdx )
		{
			UPackage** TmpPtr = InPackages->ItemAt( PackageIdx );

			ObjectContainerNode PkgNode = UPackageToPackage( *TmpPtr );

			if (PkgNode != null)
			{
				NodesToSync.Add( PkgNode );
			}
		}
		ContentBrowserCtrl.MySourcesPanel.SetSelectedPackages( NodesToSync );
	}

	// Content browser interface
	public unsafe void GoToSearch()
	{
		if( this.ParentBrowserWindow != null )
		{
			// First make sure the browser window is visible
			ShowBrowserWindow( GetBrowserManager( GUnrealEd ), GetBrowserDockID( (WxBrowser*)ParentBrowserWindow ), 1 );
		}

		ContentBrowserCtrl.FilterPanel.GoToSearchBox();
	}

	// Content browser interface
	public unsafe void Resize( HWND__* hWndParent, int x, int y, int Width, int Height )
	{
		IntPtr Handle = InteropWindow.Handle;
		// Only the size is applied. The x and y arguments are ignored, and the child window keeps
		// its position.
		SetWindowPos( (HWND__*)Handle.ToPointer(), 0, 0, 0, Width, Height, SWP_NOZORDER | SWP_NOMOVE );
	}

	/// <summary>
	/// Synchronizes the GAD database with the native cached FAssetData.  Also handles many other
	/// updates that need to happen on a regular (tick) basis to keep the browser in sync.
	/// </summary>
	public void Tick()
	{
		// Nothing is updated while a play-in-editor world is active. Requests set in the meantime
		// stay pending until it ends.
		if( GIsPlayInEditorWorld == 0 )
		{
			// Any package list change, UI request or SCC change also forces a package filter
			// refresh on this tick. The flag is only ever set here, never cleared before the
			// refresh below.
			bPackageFilterUpdateRequested = ( bPackageFilterUpdateRequested || bPackageListUpdateRequested || bPackageListUpdateUIRequested || bIsSCCStateDirty )
											? true
											: false;

			// Collections are updated before packages, and packages before the asset view. Asset
			// queries read the collection and package selections from the sources panel.
			ConditionalUpdateCollections();
			ConditionalUpdatePackages();

			// ConditionalUpdatePackages runs first and may need the SCC dirty state, so it is only
			// cleared after that call.
			if( bIsSCCStateDirty )
			{
				// no longer dirty
				bIsSCCStateDirty = false;
			}

			if( bPackageFilterUpdateRequested )
			{
				ContentBrowserCtrl.MySourcesPanel.RefreshPackageFilter();
				bPackageFilterUpdateRequested = false;
			}

			ConditionalUpdateAssetView();
			UpdateAssetQuery();

			ContentBrowserCtrl.AssetView.FilterRefreshTick( ( QueryEngineState != EContentBrowserQueryState.Idle ) ? true : false );
			ContentBrowserCtrl.AssetView.AssetCanvas.UpdateAssetCanvas();

			// Deferred selections are applied only once no update is pending and the query engine
			// is idle. Applying them earlier could target assets not yet in the view.
			if( !bAssetViewUpdateRequested && QueryEngineState == EContentBrowserQueryState.Idle )
			{
				ContentBrowserCtrl.AssetView.SelectDeferredAssetsIfNeeded();
			}
		}
	}

	// Content browser interface
	public unsafe void OnPendingGarbageCollection()
	{
		{
			ObjectSetPointer ReferencedObjectsLocal = ReferencedObjects;
			if( ReferencedObjectsLocal.IsValid() )
			{
				ReferencedObjectsLocal.Get()->Empty( 0 );
			}
		}
		{
			ObjectSetPointer CallbackEventObjectsLocal = CallbackEventObjects;
			if( CallbackEventObjectsLocal.IsValid() )
			{
				CallbackEventObjectsLocal.Get()->Empty( 0 );
			}
		}
		{
			PackageArrayPointer CallbackEventPackagesLocal = CallbackEventPackages;
			if( CallbackEventPackagesLocal.IsValid() )
			{
				CallbackEventPackagesLocal.Get()->Empty( 0 );
			}
		}
		{
			ObjectSetPointer CallbackEventSyncObjectsLocal = CallbackEventSyncObjects;
			if( CallbackEventSyncObjectsLocal.IsValid() )
			{
				CallbackEventSyncObjectsLocal.Get()->Empty( 0 );
			}
		}

		// Cancel any query along the way.
		if (QueryEngineState != EContentBrowserQueryState.Idle )
		{	
			AssetQuery_RestartQuery();
		}
	}

	public unsafe void OnObjectModification( UObject* InObject )
	{
		OnObjectModification( InObject, AssetStatusUpdateFlags.ASSET_MODIFIED_MASK );
	}

	/// <summary>
	/// Marks the SCC state as needing an update
	/// </summary>
	public void RequestSCCStateUpdate()
	{
		bIsSCCStateDirty = true;
	}

	/// <summary>
	/// Clears the browser's filter
	/// </summary>
	public void ClearFilter()
	{
		ContentBrowserCtrl.FilterPanel.ClearFilter();
	}

	/// <summary>
	/// Removes the specified package from the package list
	/// </summary>
	public unsafe void RemoveFromPackageList( UPackage* PackageToRemove )
	{
		ContentBrowserCtrl.MySources.RemovePackage( UPackageToPackage( PackageToRemove ) );
	}

	/// <summary>
	/// Requests an update of the collection list, optionally for the UI only
	/// </summary>
	public void RequestCollectionListUpdate( [MarshalAs( UnmanagedType.U1 )] bool bUpdateUIOnly )
	{
		bCollectionListUpdateUIRequested = true;
		if( !bUpdateUIOnly )
		{
			bCollectionListUpdateRequested = true;
		}
	}

	/// <summary>
	/// Clears the SCC dirty state.
	/// </summary>
	protected unsafe void ConditionalUpdateSCC( PackageArray* PackageList )
	{
		if( bIsSCCStateDirty )
		{
			bIsSCCStateDirty = false;
		}
	}

	/// <summary>
	/// Handles any packages filter updates that may be needed in addition to updating the UI.
	/// </summary>
	protected unsafe void ConditionalUpdatePackages()
	{
		if( bPackageListUpdateRequested )
		{
			// Flags are cleared before the work is done, so a request raised during the update is
			// kept for the next tick.
			bPackageListUpdateRequested = false;

			// Do the appropriate updates
			if( CallbackEventPackages.IsValid() && CallbackEventPackages.Get()->Num() > 0 )
			{
				CallbackEventPackages.Get()->Empty( 0 );
				bPackageListUpdateUIRequested = true;
			}

			UpdatePackagesTree( ContentBrowserCtrl.MySourcesPanel.UsingFlatList );
		}

		if( bPackageListUpdateUIRequested )
		{
			bPackageListUpdateUIRequested = false;

			if( CallbackEventPackages.IsValid() && CallbackEventPackages.Get()->Num() > 0 )
			{
				// Update package UI for only the objects within the specified list
				PackageArray* EventPackagesLocal = CallbackEventPackages.Get();

				for (int PkgIdx = 0; PkgIdx < EventPackagesLocal->Num(); PkgIdx++)
				{
					UPackage* Pkg = *EventPackagesLocal->ItemAt( PkgIdx );

					UpdatePackagesTreeUI( UPackageToPackage( Pkg ), Pkg );
				}
			}
			else
			{
				// Update ALL content browser UI packages
				UpdatePackagesTreeUI();
			}
		}

		// empty out the cached package list now that we're done processing it
		if( CallbackEventPackages.IsValid() && CallbackEventPackages.Get()->Num() > 0)
		{
			CallbackEventPackages.Get()->Empty( 0 );
		}
	}

	protected void ConditionalUpdateCollections()
	{
		// A data update always implies a UI update. UpdateCollectionsList already pushes the names
		// to the sources panel, and the UI flag is simply consumed.
		if( bCollectionListUpdateRequested )
		{
			bCollectionListUpdateRequested = false;

			UpdateCollectionsList();

			bCollectionListUpdateUIRequested = true;
		}

		if( bCollectionListUpdateUIRequested )
		{
			bCollectionListUpdateUIRequested = false;
		}

		if( bCollectionSyncRequested )
		{
			bCollectionSyncRequested = false;

			// Pending selection requests are applied in the order they were queued, then dropped.
			// The list itself is kept for reuse.
			if( CollectionSelectRequests != null )
			{
				foreach( CollectionSelectRequest Request in CollectionSelectRequests )
				{
					ContentBrowserCtrl.MySourcesPanel.SelectCollection( Request.CollectionName, Request.CollectionType );
				}
				CollectionSelectRequests.Clear();
			}
		}
	}

	/// <summary>
	/// Handles pending asset view syncs, full updates and UI-only updates.
	/// </summary>
	protected unsafe void ConditionalUpdateAssetView()
	{
		// Sync, full update and UI-only update are mutually exclusive per tick. A sync turns into
		// a full update request on the next tick and drops any pending UI-only update.
		if( bAssetViewSyncRequested )
		{
			bAssetViewSyncRequested = false;
			bAssetViewUpdateRequested = true;
			bAssetViewUpdateUIRequested = false;

			if( CallbackEventSyncObjects.IsValid() && CallbackEventSyncObjects.Get()->Num() > 0 )
			{
				bool bSyncNeedsFullUpdate = SyncToObjects( CallbackEventSyncObjects.Get() );
				bDoFullAssetViewUpdate = ( bDoFullAssetViewUpdate || bSyncNeedsFullUpdate )
										 ? true
										 : false;
				// The sync set is emptied after use so the same objects are not synced again on a
				// later request.
				CallbackEventSyncObjects.Get()->Empty( 0 );
			}
		}
		else if( bAssetViewUpdateRequested )
		{
			bAssetViewUpdateRequested = false;
			bAssetViewUpdateUIRequested = false;
			StartAssetQuery();
		}
		else if( bAssetViewUpdateUIRequested )
		{
			bAssetViewUpdateUIRequested = false;

			if( CallbackEventObjects.IsValid() )
			{
				ObjectSet* EventObjects = CallbackEventObjects.Get();
				// Objects are popped one at a time until the set is empty or a null comes back,
				// which stops early. AssetUpdateFlags is reset afterwards, so flags build up only
				// between UI updates.
				while( EventObjects->Num() > 0 )
				{
					UObject* EventObject = EventObjects->PopFirst( 1 );
					if( EventObject == null )
					{
						break;
					}
					OnObjectModification( EventObject, (AssetStatusUpdateFlags)AssetUpdateFlags );
				}
			}

			AssetUpdateFlags = 0;
		}
	}

	/// <summary>
	/// Sets up the proper query, and add packages/objects to the caching variables.
	/// </summary>
	public void StartAssetQuery()
	{
		AssetQuery_ClearQuery();

		QueryEngineState = EContentBrowserQueryState.StartNewQuery;

		// Populate the caching variables!
		if( CachedQueryData.get() == null )
		{
			CachedQueryData.reset( new CachedQueryDataType() );
		}

		CachedQueryData.get().SelectedSharedCollectionNames		= ContentBrowserCtrl.MySourcesPanel.GetSelectedCollectionNames( EBrowserCollectionType.CollectionType_SharedCollection ).AsReadOnly();
		CachedQueryData.get().SelectedPrivateCollectionNames	= ContentBrowserCtrl.MySourcesPanel.GetSelectedCollectionNames( EBrowserCollectionType.CollectionType_PrivateCollection ).AsReadOnly();
		CachedQueryData.get().SelectedLocalCollectionNames		= ContentBrowserCtrl.MySourcesPanel.GetSelectedCollectionNames( EBrowserCollectionType.CollectionType_LocalCollection ).AsReadOnly();

		Disposable<CachedQueryDataType> CachedQueryDataLocal = CachedQueryData;
		ContentBrowserCtrl.MySourcesPanel.MakeSelectedPathNameAndOutermostFullNameList(
			ref CachedQueryDataLocal.get().SelectedPathNames,
			ref CachedQueryDataLocal.get().SelectedOutermostPackageNames,
			ref CachedQueryDataLocal.get().ExplicitlySelectedOutermostPackageNames
			);
	}

	/// <summary>
	/// Queries the GAD and updates the AssetView based on the requested update mode and set of updated packages.
	/// </summary>
	public unsafe void UpdateAssetQuery()
	{
		int TotalIterationsRequired;
		double StartTime = appSeconds();

		// QuickUpdate is tested as a flag on Mode. A full update (bDoFullAssetViewUpdate) never
		// picks it; a partial one does when the last query allows it. Every query is amortized.
		QueryUpdateMode Mode = ( !bDoFullAssetViewUpdate && IsCapableOfQuickUpdate() )
							   ? QueryUpdateMode.Amortizing | QueryUpdateMode.QuickUpdate
							   : QueryUpdateMode.Amortizing;

		// The query is a state machine advanced once per Tick. StartNewQuery falls through to
		// GatherObjects within the same call, so gathering begins on the first tick.
		switch( QueryEngineState )
		{
		case EContentBrowserQueryState.Idle:
			// Don't do anything while waiting
			return;

		case EContentBrowserQueryState.StartNewQuery:
			// Move on to gathering the objects
			QueryEngineState = EContentBrowserQueryState.GatherObjects;

			ContentBrowserCtrl.OnAssetPopulationStarted( ( ( Mode & QueryUpdateMode.QuickUpdate ) == QueryUpdateMode.QuickUpdate ) ? true : false );
			break;
		}

		// Collect the packages and objects from the GAD itself
		if( QueryEngineState == EContentBrowserQueryState.GatherObjects )
		{
			// once we're done gathering, we move to gather the loaded assets
			if( AssetQuery_GatherPackagesAndObjects() )
			{
				// Clear the array since we'll be reusing it
				QueryEngineState = EContentBrowserQueryState.AddLoadedAssets;
				// The iterator index is shared between the loaded and non-loaded phases, so it
				// must be reset at each phase change. Otherwise the next phase would start
				// mid-list.
				CachedQueryIteratorIndex = 0;

				// Reset the UI if doing a full refresh
				if( ( Mode & QueryUpdateMode.QuickUpdate ) == 0 )
				{
					// Clear the assets
					ContentBrowserCtrl.MyAssets.Clear();
				}
				else
				{
					// Perform a cleanup of missing assets.  We don't want to do this in other
					// modes as we would prematurely discover packages as not being loaded.
					AssetQuery_RemoveMissingAssets( QueryUpdateMode.QuickUpdate );
				}
			}
		}

		// Progress denominator: GAD asset names plus loaded objects. If both sets are empty the
		// division below yields NaN or infinity, not a percentage.
		TotalIterationsRequired = CachedQueryAssetFullNameFNamesFromGAD.Get()->Num() + CachedQueryObjects.Get()->Num();

		// Start adding assets that are currently loaded
		if( QueryEngineState == EContentBrowserQueryState.AddLoadedAssets )
		{
			// AssetQuery_AddLoadedAssets is passed StartTime, so each phase can stop within one
			// tick and resume on the next. It returns true only once every item is processed.
			if( AssetQuery_AddLoadedAssets( StartTime, Mode ) == true )
			{
				// Done!
				QueryEngineState = EContentBrowserQueryState.AddNonLoadedAssets;
				CachedQueryIteratorIndex = 0;
			}
			else
			{
				ContentBrowserCtrl.SetAssetUpdateProgress( ( ( double )( CachedQueryIteratorIndex ) * 100 ) / ( TotalIterationsRequired ) );
			}
		}

		if( QueryEngineState == EContentBrowserQueryState.AddNonLoadedAssets )
		{
			if( AssetQuery_AddNonLoadedAssets( StartTime, Mode ) == true )
			{
				// Done with the query, release any cached objects
				AssetQuery_ClearQuery();

				bDoFullAssetViewUpdate = false;

				ContentBrowserCtrl.RequestFilterRefresh( RefreshFlags.NoFilters );

				bool bQuickUpdate = ( ( Mode & QueryUpdateMode.QuickUpdate ) == QueryUpdateMode.QuickUpdate );
				ContentBrowserCtrl.OnAssetPopulationComplete( bQuickUpdate );
			}
			else
			{
				// In the non-loaded phase the loaded objects count as already done. With 40
				// objects, 60 GAD names and the index at 30, progress is (40 + 30) * 100 / 100 =
				// 70%.
				ContentBrowserCtrl.SetAssetUpdateProgress( ( CachedQueryObjects.Get()->Num() + CachedQueryIteratorIndex ) * 100.0 / TotalIterationsRequired );
			}
		}

		// Update the number of assets we have now.
		ContentBrowserCtrl.UpdateAssetCount();
	}

	// Content browser interface
	public unsafe void AssetQuery_ClearQuery()
	{
		// Dropping the cached selection data here means any later query step must follow
		// StartAssetQuery, which recreates it.
		CachedQueryData.reset( null );

		// The "last query" name sets are allocated lazily and are kept across queries.
		// IsCapableOfQuickUpdate depends on them surviving between queries.
		if (!LastQueryAssetFullNameFNamesFromGAD.IsValid())
		{
			AssetNameSet* NewLastQueryAssetFullNameFNamesFromGAD = (AssetNameSet*)NativeNew( 72u );
			LastQueryAssetFullNameFNamesFromGAD.Reset( (NewLastQueryAssetFullNameFNamesFromGAD != null) ? AssetNameSet.Construct( NewLastQueryAssetFullNameFNamesFromGAD ) : null );
		}
		// Cached objects are released at the end of every query, so a GC between queries finds no
		// stale UObject pointers here.
		CachedQueryObjects.Reset(null);

		if( !LastQueryLoadedAssetFullNames.IsValid() )
		{
			LoadedAssetNameSet* NewLastQueryLoadedAssetFullNames = (LoadedAssetNameSet*)NativeNew( 60u );
			LastQueryLoadedAssetFullNames.Reset( ( NewLastQueryLoadedAssetFullNames != null ) ? LoadedAssetNameSet.Construct( NewLastQueryLoadedAssetFullNames ) : null );
		}

		ObjectSetPointer CallbackEventObjectsLocal = CallbackEventObjects;
		if( CallbackEventObjectsLocal.IsValid() )
		{
			CallbackEventObjectsLocal.Get()->Empty( 0 );
		}

		// Iterator starting point
		CachedQueryIteratorIndex = 0;

		// No longer querying !
		QueryEngineState = EContentBrowserQueryState.Idle;
	}

	// Content browser interface
	public void AssetQuery_RestartQuery()
	{
		if( QueryEngineState != EContentBrowserQueryState.Idle )
		{
			// The cached selection data is moved aside before AssetQuery_ClearQuery discards it,
			// then restored. A restarted query therefore keeps the selection captured when it
			// first started.
			Disposable<CachedQueryDataType> DataType = new Disposable<CachedQueryDataType>( CachedQueryData );
			try
			{
				AssetQuery_ClearQuery();

				// Reset takes ownership of the released data, so the Dispose calls below only
				// release an empty holder. On an exception the holder still owns the data and
				// disposes it.
				CachedQueryData.reset( DataType.release() );
				QueryEngineState = EContentBrowserQueryState.StartNewQuery;

				// StartAssetQuery calls AssetQuery_ClearQuery again, which drops the restored
				// data, and then recaptures the selection from the current panel state.
				StartAssetQuery();
			}
			catch
			{
				DataType.Dispose();
				throw;
			}
			DataType.Dispose();
		}
	}

	/// <summary>
	/// Handles any packages filter updates that may be needed in addition to updating the UI.
	/// </summary>
	protected void ConditionalUpdatePackageFilter()
	{
		if( bPackageFilterUpdateRequested )
		{
			// Update packages' bShownByFilter
			ContentBrowserCtrl.MySourcesPanel.RefreshPackageFilter();
			bPackageFilterUpdateRequested = false;
		}
	}

	/// <summary>
	/// Filter all the packages using the ObjectTypes filter while optimizing for performance
	/// using the asset filter/package map.
	/// </summary>
	/// <param name="ObjectTypes"></param>
	/// <param name="OutFilteredPackageMap">Packages that contain assets that satisfies the object types filter(s)</param>
	/// <param name="OutGroupPackages">Packages that contains at least one asset that was filtered out</param>
	/// <param name="OutPackageList">The complete list of packages from the map above</param>
	protected unsafe void GetFilteredPackageList( ClassToBrowsableTypeMap* ObjectTypes, PackageAssetMap* OutFilteredPackageMap, PackageSet* OutGroupPackages, PackageArray* OutPackageList )
	{
		NativeGetFilteredPackageList( ObjectTypes, OutFilteredPackageMap, OutGroupPackages, OutPackageList );
	}

	/// <summary>
	/// Updates the status of the specified package to be in the load state
	/// </summary>
	protected unsafe void UpdatePackagesTreeUI( UPackage* UnrealPackage )
	{
		UpdatePackagesTreeUI( UPackageToPackage( UnrealPackage ), UnrealPackage );
	}

	/// <summary>
	/// Reads all Unloaded, Dirty, and Fully Loaded packages and updates the packages tree UI
	/// </summary>
	public virtual void UpdatePackagesTreeUI()
	{
		List<ObjectContainerNode> Packages = new List<ObjectContainerNode>();
		ContentBrowserCtrl.MySources.GetChildNodes<ObjectContainerNode>( Packages );
		foreach( ObjectContainerNode Pkg in Packages )
		{
			UpdatePackagesTreeUI( Pkg );
		}
	}

	/// <summary>
	/// Called externally by the editor when the browser has gained ownership of the editor's global selection set.
	/// </summary>
	public void OnBecameSelectionAuthority()
	{
		SyncSelectedObjectsWithGlobalSelectionSet();

		// Update the selection appearance of the asset canvas to reflect the browser's
		// supremacy in the webs of selection
		ContentBrowserCtrl.AssetView.AssetCanvas.SetSelectionAppearsAuthoritative( true );
	}

	/// <summary>
	/// Called externally by the editor when another element in the editor became active and obtained control
	/// of the global selection.
	/// </summary>
	public void OnYieldSelectionAuthority()
	{
		// Update the selection appearance of the asset canvas to reflect a decline in the
		// browser's supremacy over the GSelectionSet
		ContentBrowserCtrl.AssetView.AssetCanvas.SetSelectionAppearsAuthoritative( false );

	}

	/// <summary>
	/// Whether the requirements to perform a quick update are met.
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	protected bool IsCapableOfQuickUpdate()
	{
		// Both of these being valid implies that we are not starting from a cold boot.
		return (CachedQueryAssetFullNameFNamesFromGAD.IsValid() == true && LastQueryAssetFullNameFNamesFromGAD.IsValid() == true)
			   ? true
			   : false;
	}

	/// <summary>
	/// Updates the status of the package passed in to have the appropriate SCC state, assuming you have
	/// already retrieved the state from Perforce.  This version of the function should be used with packages
	/// that are already loaded on the browser.
	/// </summary>
	/// <param name="PackageItem"></param>
	/// <param name="PackageSCCState"></param>
	protected void UpdatePackageSCCState( ObjectContainerNode PackageItem, ESourceControlState PackageSCCState )
	{
		if( PackageItem != null )
		{
			switch( PackageSCCState )
			{
			case ESourceControlState.NOT_CURRENT:
				PackageItem.NodeIcon = ObjectContainerNode.TreeNodeIconType.PackageNeedCheckoutNode;
				break;
			case ESourceControlState.CHECKED_OUT:
				PackageItem.NodeIcon = ObjectContainerNode.TreeNodeIconType.PackageCheckedOutNode;
				break;
			case ESourceControlState.ADDED:
				PackageItem.NodeIcon = ObjectContainerNode.TreeNodeIconType.PackageAddedNode;
				break;
			case ESourceControlState.DELETED:
				PackageItem.NodeIcon = ObjectContainerNode.TreeNodeIconType.PackageDeletedNode;
				break;
			case ESourceControlState.OPENED_FOR_MERGE:
				PackageItem.NodeIcon = ObjectContainerNode.TreeNodeIconType.PackageMergeNode;
				break;
			case ESourceControlState.CURRENT:
				PackageItem.NodeIcon = ObjectContainerNode.TreeNodeIconType.PackageSCCNode;
				break;
			default:
				PackageItem.NodeIcon = ObjectContainerNode.TreeNodeIconType.PackageNotInDepotNode;
				break;
			}
		}
	}

	/// <summary>
	/// Updates the UI with the appropriate SCC state for the package passed in
	/// </summary>
	/// <param name="UnrealPackages">The package to update</param>
	protected unsafe void UpdatePackageSCCState( PackageArray* UnrealPackages )
	{
		for( int PackageIdx = 0; PackageIdx < UnrealPackages->Num(); ++PackageIdx )
		{
			UPackage* Package = *UnrealPackages->ItemAt( PackageIdx );
			UpdatePackageSCCState( UPackageToPackage( Package ), Package );
		}
	}

	/// <summary>
	/// Updates the list of Collections in the content browser Object Cache
	/// </summary>
	protected unsafe void UpdateCollectionsList()
	{
		List<string> CollectionList = null;
		FGameAssetDatabase.GetCatalog( GADPtr, out CollectionList, ETagQueryOptions.Type.eTAGQUERYOPTIONS_CollectionsOnly );

		List<string> SharedCollections = new List<string>();
		List<string> PrivateCollections = new List<string>();
		List<string> LocalCollections = new List<string>();

		foreach( string Collection in CollectionList )
		{
			if( Module1.IsCollectionTagOfType( Collection, EGADCollection.Type.SHARED_COLLECTION ) )
			{
				// This is a shared collection.
				SharedCollections.Add( Module1.GetTagValue( Collection ) );
			}
			else if( Module1.IsCollectionTagOfType( Collection, EGADCollection.Type.PRIVATE_COLLECTION ) )
			{
				// only private collections of the current user
				if( Module1.IsPrivateCollectionOwnedByUser( Collection ) )
				{
					PrivateCollections.Add( Module1.GetTagValue( Collection ) );
				}
			}
			else if( Module1.IsCollectionTagOfType( Collection, EGADCollection.Type.LOCAL_COLLECTION ) )
			{
				// all local collections should be enabled (since there is no private portion to reveal)
				string LocalName = Module1.GetTagValue( Collection );
				LocalCollections.Add( LocalName );
				// Local collections are also added to the private list, so they show as enabled
				// alongside the user's private collections.
				PrivateCollections.Add( LocalName );
			}
		}

		ContentBrowserCtrl.MySources.SetCollectionNames( SharedCollections, PrivateCollections, LocalCollections );
	}

	/// <summary>
	/// Updates the UI for the list of Collections in the content browser Object Cache
	/// </summary>
	protected void UpdateCollectionsListUI()
	{
	}

	protected IntPtr MessageHookFunction( IntPtr HWnd, int Msg, IntPtr WParam, IntPtr LParam, ref Boolean OutHandled )
	{
		IntPtr Result = IntPtr.Zero;
		OutHandled = false;

		switch( Msg )
		{
		case WM_GETDLGCODE:
			OutHandled = true;
			// Asking for all keys keeps the hosting dialog manager from taking Tab, Enter and
			// arrow keys meant for the WPF controls.
			Result = new IntPtr( DLGC_WANTALLKEYS );
			break;

		case WM_GETOBJECT:
			OutHandled = true;
			// WM_GETOBJECT is marked handled and answered with zero rather than passed on to the
			// default handling.
			Result = IntPtr.Zero;
			break;
		}

		return Result;
	}

	/// <summary>
	/// Determines the command to set as the default command.  Currently always chooses "edit" if the
	/// specified command is the undefined command (-1.)  If the edit command isn't supported, it will
	/// use the select command.
	/// </summary>
	/// <param name="InProposedDefaultCommand">The command to use, if any</param>
	/// <param name="SupportedCommands">The general list of commands supported by this object</param>
	/// <returns>The command ID to use as the default</returns>
	protected unsafe int DetermineDefaultCommand( int InProposedDefaultCommand, SupportedCommandArray* SupportedCommands )
	{
		// Determine which command to set as the default.
		int DefaultCommandId = InProposedDefaultCommand;

		// Pick "edit" if no command was specified
		if( InProposedDefaultCommand == -1 )
		{
			for( int CurCommandIndex = 0; CurCommandIndex < SupportedCommands->Num(); CurCommandIndex++ )
			{
				FObjectSupportedCommandType* CommandType = SupportedCommands->ItemAt( CurCommandIndex );

				if( CommandType->CommandId == OBJECT_EDIT )
				{
					DefaultCommandId = OBJECT_EDIT;
					break;
				}
			}

			// If no edit command is supported, the default falls back to select, even when select
			// is not in the supported list.
			if( DefaultCommandId == -1 )		// Editable?
			{
				DefaultCommandId = OBJECT_SELECT;
			}
		}

		return DefaultCommandId;
	}

	protected void OnCustomObjectCommand( object Sender, ExecutedRoutedEventArgs EventArgs )
	{
		EventArgs.Handled = true;

		int CommandID = ( int )EventArgs.Parameter;
		ExecuteCustomObjectCommand( CommandID );
	}

	protected void CanExecuteCustomObjectCommand( object Sender, CanExecuteRoutedEventArgs EventArgs )
	{
		EventArgs.Handled = true;
		int CommandID = ( int )EventArgs.Parameter;
		EventArgs.CanExecute = false;

		if( ContentBrowserCtrl.IsEnabled )
		{
			// Browse-class commands, the fake depot commands and refresh are always allowed while
			// the browser is enabled. Every other command needs at least one selected asset.
			if( !( CommandID >= OBJECT_BROWSE_CLASS_START && CommandID < OBJECT_BROWSE_CLASS_END ) )
			{
				switch( CommandID )
				{
				case REQUEST_FAKE_DEPOT_CHECKIN:
				case REQUEST_FAKE_DEPOT_CHECKOUT:
				case REQUEST_FAKE_DEPOT_CHECKOUT_DIFF:
				case OBJECT_REFRESH:
					break;

				default:
					// Enable only if at least one asset is selected.
					foreach( AssetItem Item in ContentBrowserCtrl.AssetView.AssetListView.SelectedItems )
					{
						// If there is at least one item selected, enable the command
						EventArgs.CanExecute = true;
						break;
					}
					// The return skips the unconditional enable below, so the selection check
					// alone decides the result.
					return;
				}
			}

			EventArgs.CanExecute = true;
		}
	}

	/// <summary>
	/// Checks to see if the supplied asset path refers to a map package.
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual bool IsMapPackageAsset( string AssetPathName )
	{
		return NativeIsMapPackageAsset( AssetPathName );
	}

	/// <summary>
	/// Checks to see if the supplied asset path potentially leads to a valid loadable asset
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual bool IsAssetValidForLoading( string AssetPathName )
	{
		return NativeIsAssetValidForLoading( AssetPathName );
	}

	/// <summary>
	/// Checks to see if the supplied asset path potentially leads to a valid placable asset
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual bool IsAssetValidForPlacing( string AssetPathName )
	{
		return NativeIsAssetValidForPlacing( AssetPathName );
	}

	/// <summary>
	/// Checks to see if the supplied asset may be tagged by the user.
	/// </summary>
	[return: MarshalAs( UnmanagedType.U1 )]
	public virtual bool IsAssetValidForTagging( string AssetFullName )
	{
		return NativeIsAssetValidForTagging( AssetFullName );
	}

	#endregion

	#region Nested types

	/// <summary>
	/// Selection data cached at the start of an asset query
	/// </summary>
	public class CachedQueryDataType
	{
		public ReadOnlyCollection<string> SelectedSharedCollectionNames;
		public ReadOnlyCollection<string> SelectedPrivateCollectionNames;
		public ReadOnlyCollection<string> SelectedLocalCollectionNames;
		public NameSet SelectedPathNames;
		public NameSet SelectedOutermostPackageNames;
		public NameSet ExplicitlySelectedOutermostPackageNames;
	}

	/// <summary>
	/// A collection selection requested by the editor
	/// </summary>
	protected class CollectionSelectRequest
	{
		public EBrowserCollectionType CollectionType;
		public string CollectionName;
	}

	#endregion
}
