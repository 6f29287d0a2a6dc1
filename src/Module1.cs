internal partial class Module1
{
	/// <summary>
	/// The four initializers below each fill one shared vector with the same value in every lane,
	/// except VectorUnitW, which holds 1 only in its last argument.
	/// </summary>
	internal static void InitVectorZero()
	{
		VectorZero = MakeVectorRegister(0f, 0f, 0f, 0f);
	}

	internal static void InitVectorOne()
	{
		VectorOne = MakeVectorRegister(1f, 1f, 1f, 1f);
	}

	internal static void InitVectorUnitW()
	{
		VectorUnitW = MakeVectorRegister(0f, 0f, 0f, 1f);
	}

	internal static void InitVectorSmallNumber()
	{
		VectorSmallNumber = MakeVectorRegister(1E-08f, 1E-08f, 1E-08f, 1E-08f);
	}

	internal static void InitVectorHundredth()
	{
		VectorHundredth = MakeVectorRegister(0.01f, 0.01f, 0.01f, 0.01f);
	}

	/// <summary>
	/// The Negate constants hold 1 or -1 per lane, in the argument order given to
	/// MakeVectorRegister: VectorNegateW has -1 only in the fourth, VectorNegateXYZ in the first
	/// three, VectorNegateYW in the second and fourth, VectorNegateZW in the third and fourth, and
	/// VectorNegateXW in the first and fourth.
	/// </summary>
	internal static void InitVectorNegateW()
	{
		VectorNegateW = MakeVectorRegister(1f, 1f, 1f, -1f);
	}

	internal static void InitVectorHalf()
	{
		VectorHalf = MakeVectorRegister(0.5f, 0.5f, 0.5f, 0.5f);
	}

	internal static void InitVectorNegateXYZ()
	{
		VectorNegateXYZ = MakeVectorRegister(-1f, -1f, -1f, 1f);
	}

	internal static void InitVectorNegateYW()
	{
		VectorNegateYW = MakeVectorRegister(1f, -1f, 1f, -1f);
	}

	internal static void InitVectorNegateZW()
	{
		VectorNegateZW = MakeVectorRegister(1f, 1f, -1f, -1f);
	}

	internal static void InitVectorNegateXW()
	{
		VectorNegateXW = MakeVectorRegister(-1f, 1f, 1f, -1f);
	}

	internal static void InitVectorDelta()
	{
		VectorDelta = MakeVectorRegister(1E-05f, 1E-05f, 1E-05f, 1E-05f);
	}

	/// <summary>
	/// VectorOnes is set to the same four 1 values as VectorOne, through its own initializer.
	/// </summary>
	internal static void InitVectorOnes()
	{
		VectorOnes = MakeVectorRegister(1f, 1f, 1f, 1f);
	}

	/// <summary>
	/// Copies Filename into _result by treating both as FString. It returns _result so that the
	/// copy can be used inside an expression.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static FFilename* CopyFilename(FFilename* _result, FFilename* Filename)
	{
		CopyString((FString*)_result, (FString*)Filename);
		return _result;
	}

	/// <summary>
	/// Creates the about screen on first use and then shows it again on every call. The instance is
	/// kept in GAboutScreen, so later calls skip allocation and only show the existing frame.
	/// </summary>
	internal unsafe static void ShowAboutScreen()
	{
		if (GAboutScreen == null)
		{
			// The raw block is allocated first and constructed in place, so if the constructor
			// throws, the finally block can still free the memory.
			FAboutScreen* Block = (FAboutScreen*)NativeNew((uint)sizeof(FAboutScreen));
			bool bConstructed = false;
			FAboutScreen* Screen;
			try
			{
				if (Block != null)
				{
					// bConstructed becomes true only after ConstructAboutScreen returns. If it
					// throws, the finally block sees false and deletes the raw block, so no
					// half-built screen is kept.
					Screen = ConstructAboutScreen(Block);
					bConstructed = true;
				}
				else
				{
					// A null allocation is stored as a null screen. It is not treated as a
					// construction failure, so nothing is deleted.
					Screen = null;
					bConstructed = true;
				}
			}
			finally
			{
				if (!bConstructed)
				{
					delete(Block);
				}
			}
			GAboutScreen = Screen;
		}
		// The frame root sits at offset 4 and the about panel root at offset 8 of the screen. The
		// panel object stored in the handle at offset 8 becomes the content of the frame object
		// stored in the handle at offset 4.
		FrameRootArrow((FrameRoot*)((nint)GAboutScreen + 4)).SetContentAndShow(AboutPanelRootToPanel((AboutPanelRoot*)((nint)GAboutScreen + 8)));
	}

	/// <summary>
	/// Switches the frame's native window off while the screen has focus and back on when focus is
	/// lost. EnableWindow receives 0 or 1 as its flag, and any other event leaves the window
	/// unchanged.
	/// </summary>
	internal unsafe static void AboutScreenOnEvent(FAboutScreen* _self, ECallbackEventType Event)
	{
		if (Event != ECallbackEventType.Focused)
		{
			if (Event == ECallbackEventType.Lost_Focus)
			{
				EnableWindow(FrameRootArrow((FrameRoot*)((nint)_self + 4)).GetWindowHandle(), 1);
			}
		}
		else
		{
			EnableWindow(FrameRootArrow((FrameRoot*)((nint)_self + 4)).GetWindowHandle(), 0);
		}
	}

	/// <summary>
	/// These three predicates return 1 unconditionally, so the content browser counts as tickable
	/// in general, while paused and in the editor.
	/// </summary>
	internal unsafe static uint ContentBrowserIsTickable(FContentBrowser* _self)
	{
		return 1u;
	}

	internal unsafe static uint ContentBrowserIsTickableWhenPaused(FContentBrowser* _self)
	{
		return 1u;
	}

	internal unsafe static uint ContentBrowserIsTickableInEditor(FContentBrowser* _self)
	{
		return 1u;
	}

	/// <summary>
	/// Tears down the array contents and frees the array itself only when bit 0 of DeletingFlags is
	/// set. For example, flags 1 destroy and free, while flags 0 only destroy. The pointer is
	/// returned in both cases.
	/// </summary>
	internal unsafe static void* StringArrayDeletingDestructor(StringArray* _self, uint DeletingFlags)
	{
		DestructStringArray(_self);
		if ((DeletingFlags & 1) != 0)
		{
			delete(_self);
		}
		return _self;
	}

	/// <summary>
	/// Returns appStricmp's ordering result for the two names, so it can serve as a sort comparer
	/// for classes.
	/// </summary>
	internal unsafe static int CompareClassNames(UClass* A, UClass* B)
	{
		// Class names are compared without regard to case, using the FString at offset 72 of the
		// class's default object.
		return appStricmp(StringChars((FString*)((nint)A->GetDefaultObject(0u) + 72)), StringChars((FString*)((nint)B->GetDefaultObject(0u) + 72)));
	}

	/// <summary>
	/// Only the FString at offset 8 needs explicit destruction here. The rest of the struct is left
	/// as it is.
	/// </summary>
	internal unsafe static void DestructSupportedCommandType(FObjectSupportedCommandType* _self)
	{
		DestructString((FString*)((nint)_self + 8));
	}

	/// <summary>
	/// Returns 0 when the browser root holds no control yet or when no output string was supplied.
	/// Otherwise it returns the count or status reported by the control's
	/// GenerateSelectedAssetString.
	/// </summary>
	internal unsafe static int ContentBrowserGenerateSelectedAssetString(FContentBrowser* _self, FString* out_ResultString)
	{
		MContentBrowserControl mContentBrowserControl = BrowserRootToControl((BrowserRoot*)((nint)_self + 12));
		int result = 0;
		if (mContentBrowserControl != null && out_ResultString != null)
		{
			result = mContentBrowserControl.GenerateSelectedAssetString(out_ResultString);
		}
		return result;
	}

	internal unsafe static uint ContentBrowserAllowPackageSave(FContentBrowser* _self, UPackage* PackageToSave)
	{
		MContentBrowserControl mContentBrowserControl = BrowserRootToControl((BrowserRoot*)((nint)_self + 12));
		return 1u;
	}

	internal unsafe static void DestructSelectedAssetInfo(FSelectedAssetInfo* _self)
	{
		DestructString((FString*)((nint)_self + 4));
	}

	/// <summary>
	/// Converts the native path to a managed string and maps the loading check's bool to 1 or 0 for
	/// native callers.
	/// </summary>
	internal unsafe static uint AssetPathPassesPrimaryCheck(FString* AssetPathName)
	{
		if (!NativeIsAssetValidForLoading(appStringFromFString(AssetPathName)))
		{
			return 0u;
		}
		return 1u;
	}

	/// <summary>
	/// Same conversion as the primary check, but uses the placing test instead of the loading test.
	/// </summary>
	internal unsafe static uint AssetPathPassesSecondaryCheck(FString* AssetPathName)
	{
		if (!NativeIsAssetValidForPlacing(appStringFromFString(AssetPathName)))
		{
			return 0u;
		}
		return 1u;
	}

	/// <summary>
	/// Forwards the new parent and bounds straight to the control held in the browser root at
	/// offset 12.
	/// </summary>
	internal unsafe static void ContentBrowserResize(FContentBrowser* _self, HWND__* hWndParent, int x, int y, int Width, int Height)
	{
		BrowserRootArrow((BrowserRoot*)((nint)_self + 12)).Resize(hWndParent, x, y, Width, Height);
	}

	/// <summary>
	/// The control is given focus only when one is present, but NotifyBrowserFocused runs in every
	/// case, so focus bookkeeping happens even before a control is assigned.
	/// </summary>
	internal unsafe static void ContentBrowserSetFocus(FContentBrowser* _self)
	{
		MContentBrowserControl mContentBrowserControl = BrowserRootToControl((BrowserRoot*)((nint)_self + 12));
		if (mContentBrowserControl != null)
		{
			mContentBrowserControl.SetFocus();
		}
		NotifyBrowserFocused(_self);
	}

	/// <summary>
	/// Calls the control directly without a null check, so the browser root must already hold a
	/// control when this is called.
	/// </summary>
	internal unsafe static ClassArray* ContentBrowserGetSharedThumbnailClasses(FContentBrowser* _self)
	{
		return BrowserRootToControl((BrowserRoot*)((nint)_self + 12)).GetSharedThumbnailClasses();
	}

	/// <summary>
	/// Like the thumbnail query, this requires an assigned control and returns the control's map
	/// pointer unchanged.
	/// </summary>
	internal unsafe static ClassToBrowsableTypeMap* ContentBrowserGetBrowsableObjectTypeMap(FContentBrowser* _self)
	{
		return BrowserRootToControl((BrowserRoot*)((nint)_self + 12)).GetBrowsableObjectTypeMap();
	}

	/// <summary>
	/// Ticks the control found through the root at offset 8 of this object, and only when that root
	/// currently holds a control.
	/// </summary>
	internal unsafe static void ContentBrowserTick(FContentBrowser* _self, float DeltaTime)
	{
		MContentBrowserControl mContentBrowserControl = BrowserRootToControl((BrowserRoot*)((nint)_self + 8));
		if (mContentBrowserControl != null)
		{
			mContentBrowserControl.Tick();
		}
	}

	/// <summary>
	/// The sync requests below pass the native set or array pointer straight through and do nothing
	/// when no control is assigned.
	/// </summary>
	internal unsafe static void ContentBrowserSyncToObjects(FContentBrowser* _self, ObjectSet* InObjects)
	{
		MContentBrowserControl mContentBrowserControl = BrowserRootToControl((BrowserRoot*)((nint)_self + 12));
		if (mContentBrowserControl != null)
		{
			mContentBrowserControl.SyncToObjects(InObjects);
		}
	}

	internal unsafe static void ContentBrowserSyncToPackages(FContentBrowser* _self, PackageArray* InPackages)
	{
		MContentBrowserControl mContentBrowserControl = BrowserRootToControl((BrowserRoot*)((nint)_self + 12));
		if (mContentBrowserControl != null)
		{
			mContentBrowserControl.SyncToPackages(InPackages);
		}
	}

	/// <summary>
	/// Collections created or destroyed through these two entry points always use the local
	/// collection type, whatever kind the name came from.
	/// </summary>
	internal unsafe static void ContentBrowserCreateCollection(FContentBrowser* _self, FString* InCollectionName)
	{
		MContentBrowserControl mContentBrowserControl = BrowserRootToControl((BrowserRoot*)((nint)_self + 12));
		if (mContentBrowserControl != null)
		{
			mContentBrowserControl.CreateCollection(appStringFromFString(InCollectionName), ContentBrowser.EBrowserCollectionType.CollectionType_LocalCollection);
		}
	}

	internal unsafe static void ContentBrowserDestroyCollection(FContentBrowser* _self, FString* InCollectionName)
	{
		MContentBrowserControl mContentBrowserControl = BrowserRootToControl((BrowserRoot*)((nint)_self + 12));
		if (mContentBrowserControl != null)
		{
			mContentBrowserControl.DestroyCollection(appStringFromFString(InCollectionName), ContentBrowser.EBrowserCollectionType.CollectionType_LocalCollection);
		}
	}

	/// <summary>
	/// Casts the database collection type directly to the browser's collection enum, so the two
	/// enums must keep matching numeric values.
	/// </summary>
	internal unsafe static void ContentBrowserSelectCollection(FContentBrowser* _self, FString* InCollectionToSelect, EGADCollection.Type InCollectionType)
	{
		MContentBrowserControl mContentBrowserControl = BrowserRootToControl((BrowserRoot*)((nint)_self + 12));
		if (mContentBrowserControl != null)
		{
			mContentBrowserControl.SelectCollection(appStringFromFString(InCollectionToSelect), (ContentBrowser.EBrowserCollectionType)InCollectionType);
		}
	}

	internal unsafe static void ContentBrowserGoToSearch(FContentBrowser* _self)
	{
		MContentBrowserControl mContentBrowserControl = BrowserRootToControl((BrowserRoot*)((nint)_self + 12));
		if (mContentBrowserControl != null)
		{
			mContentBrowserControl.GoToSearch();
		}
	}

	/// <summary>
	/// Handles the parameterless callback events. The switch works on the event's distance from
	/// LoadSelectedAssetsIfNeeded, so its case numbers depend on the order of ECallbackEventType.
	/// </summary>
	internal unsafe static void ContentBrowserSend(FContentBrowser* _self, ECallbackEventType Event)
	{
		MContentBrowserControl mContentBrowserControl = BrowserRootToControl((BrowserRoot*)((nint)_self + 4));
		if (mContentBrowserControl != null)
		{
			// Offsets outside 0 to 41 match no case and are ignored. Offsets 1 to 34, 37, 38 and
			// 39 are listed only to be ignored as well.
			switch (Event - ECallbackEventType.LoadSelectedAssetsIfNeeded)
			{
			case 0:
				// The int at offset 8 acts as a switch for both the load-if-needed step and the
				// selection sync in case 36. When it is 0, both steps are skipped.
				if (*(int*)((nint)_self + 8) != 0)
				{
					mContentBrowserControl.LoadSelectedObjectsIfNeeded();
				}
				break;
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 22:
			case 23:
			case 24:
			case 25:
			case 26:
			case 27:
			case 28:
			case 29:
			case 30:
			case 31:
			case 32:
			case 33:
			case 34:
			case 38:
			case 39:
				break;
			case 35:
				mContentBrowserControl.OnPendingGarbageCollection();
				break;
			// Offset 36 refreshes the asset list UI and the package list, then syncs the browser
			// selection with the global selection set if the offset 8 switch allows it.
			case 36:
				mContentBrowserControl.RequestAssetListUpdate(AssetListRefreshMode.UIOnly, 0, 1u);
				mContentBrowserControl.RequestPackageListUpdate(false, 0);
				if (*(int*)((nint)_self + 8) != 0)
				{
					mContentBrowserControl.SyncSelectedObjectsWithGlobalSelectionSet();
				}
				break;
			case 37:
				break;
			// Offsets 40 and 41 switch the control's window off and on respectively.
			case 40:
				mContentBrowserControl.EnableWindow(bInEnable: false);
				break;
			case 41:
				mContentBrowserControl.EnableWindow(bInEnable: true);
				break;
			}
		}
	}

	/// <summary>
	/// Reacts only to ObjectPropertyChanged events that have bit 0 of InFlags set. For example,
	/// InFlags 3 triggers the asset list, package list and source control refreshes, while InFlags
	/// 2 does nothing.
	/// </summary>
	internal unsafe static void ContentBrowserSend(FContentBrowser* _self, ECallbackEventType InType, uint InFlags)
	{
		MContentBrowserControl mContentBrowserControl = BrowserRootToControl((BrowserRoot*)((nint)_self + 4));
		if (mContentBrowserControl != null && InType == ECallbackEventType.ObjectPropertyChanged && ((int)InFlags & 1) != 0)
		{
			mContentBrowserControl.RequestAssetListUpdate(AssetListRefreshMode.UIOnly, 0, 1u);
			mContentBrowserControl.RequestPackageListUpdate(false, 0);
			mContentBrowserControl.RequestSCCStateUpdate();
		}
	}

	/// <summary>
	/// For ObjectModified events, only the modified object's thumbnail status is updated. Other
	/// events with an object argument are ignored.
	/// </summary>
	internal unsafe static void ContentBrowserSend(FContentBrowser* _self, ECallbackEventType Event, UObject* InObject)
	{
		MContentBrowserControl mContentBrowserControl = BrowserRootToControl((BrowserRoot*)((nint)_self + 4));
		if (mContentBrowserControl != null && Event == ECallbackEventType.ObjectModified)
		{
			mContentBrowserControl.OnObjectModification(InObject, ContentBrowser.AssetStatusUpdateFlags.Thumbnail);
		}
	}

	internal unsafe static void DestructFileDialog(WxFileDialog* _self)
	{
		DestructWxFileDialog((wxFileDialog*)_self);
	}

	/// <summary>
	/// Allocates a GCHandle with no target and stores its pointer value in the first 4 bytes of the
	/// root. This must run before Assign or any lookup, because those read the handle back from
	/// that field.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static FrameRoot* FrameRootConstruct(FrameRoot* _self)
	{
		System.IntPtr pointer = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(null));
		*(int*)_self = (int)pointer.ToPointer();
		return _self;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void FrameRootDestruct(FrameRoot* _self)
	{
		nint value = new System.IntPtr(*(int*)_self);
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		gCHandle.Free();
		*(int*)_self = 0;
	}

	/// <summary>
	/// Replaces the handle's target, so the root now keeps WPFFrame reachable by the garbage
	/// collector until it is reassigned or destructed.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static FrameRoot* FrameRootAssign(FrameRoot* _self, MWPFFrame WPFFrame)
	{
		nint value = new System.IntPtr(*(int*)_self);
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		gCHandle.Target = WPFFrame;
		return _self;
	}

	/// <summary>
	/// Reads back the handle target and casts it. If Assign has not run yet, the target is null and
	/// the result is null.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal unsafe static MWPFFrame FrameRootToFrame(FrameRoot* _self)
	{
		nint value = new System.IntPtr(*(int*)_self);
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		return (MWPFFrame)gCHandle.Target;
	}

	/// <summary>
	/// Arrow does the same lookup as FrameRootToFrame and is what callers use to invoke methods on
	/// the frame.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal unsafe static MWPFFrame FrameRootArrow(FrameRoot* _self)
	{
		nint value = new System.IntPtr(*(int*)_self);
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		return (MWPFFrame)gCHandle.Target;
	}

	/// <summary>
	/// The about panel root uses the same handle scheme as the frame root: construct with a null
	/// target, assign a panel, read it back, then free it and zero the field.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static AboutPanelRoot* AboutPanelRootConstruct(AboutPanelRoot* _self)
	{
		System.IntPtr pointer = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(null));
		*(int*)_self = (int)pointer.ToPointer();
		return _self;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void AboutPanelRootDestruct(AboutPanelRoot* _self)
	{
		nint value = new System.IntPtr(*(int*)_self);
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		gCHandle.Free();
		*(int*)_self = 0;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static AboutPanelRoot* AboutPanelRootAssign(AboutPanelRoot* _self, MAboutScreenPanel AboutScreenPanel)
	{
		nint value = new System.IntPtr(*(int*)_self);
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		gCHandle.Target = AboutScreenPanel;
		return _self;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static MAboutScreenPanel AboutPanelRootToPanel(AboutPanelRoot* _self)
	{
		nint value = new System.IntPtr(*(int*)_self);
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		return (MAboutScreenPanel)gCHandle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static MAboutScreenPanel AboutPanelRootArrow(AboutPanelRoot* _self)
	{
		nint value = new System.IntPtr(*(int*)_self);
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		return (MAboutScreenPanel)gCHandle.Target;
	}

	/// <summary>
	/// The browser root follows the same handle lifecycle. Because the target starts as null,
	/// BrowserRootToControl returns null until a control is assigned, which is why most content
	/// browser wrappers test for null.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static BrowserRoot* BrowserRootConstruct(BrowserRoot* _self)
	{
		System.IntPtr pointer = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(null));
		*(int*)_self = (int)pointer.ToPointer();
		return _self;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void BrowserRootDestruct(BrowserRoot* _self)
	{
		nint value = new System.IntPtr(*(int*)_self);
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		gCHandle.Free();
		*(int*)_self = 0;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static BrowserRoot* BrowserRootAssign(BrowserRoot* _self, MContentBrowserControl ContentBrowserControl)
	{
		nint value = new System.IntPtr(*(int*)_self);
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		gCHandle.Target = ContentBrowserControl;
		return _self;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static MContentBrowserControl BrowserRootToControl(BrowserRoot* _self)
	{
		nint value = new System.IntPtr(*(int*)_self);
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		return (MContentBrowserControl)gCHandle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static MContentBrowserControl BrowserRootArrow(BrowserRoot* _self)
	{
		nint value = new System.IntPtr(*(int*)_self);
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		return (MContentBrowserControl)gCHandle.Target;
	}

	/// <summary>
	/// Each container destructor forwards to its base destructor. ContainerA and ContainerC share
	/// the A base, while ContainerB and ContainerD share the B base.
	/// </summary>
	internal unsafe static void DestructContainerA(ContainerA* _self)
	{
		DestructContainerBaseA((ContainerBaseA*)_self);
	}

	internal unsafe static void DestructContainerB(ContainerB* _self)
	{
		DestructContainerBaseB((ContainerBaseB*)_self);
	}

	internal unsafe static void DestructContainerC(ContainerC* _self)
	{
		DestructContainerBaseA((ContainerBaseA*)_self);
	}

	internal unsafe static void DestructContainerD(ContainerD* _self)
	{
		DestructContainerBaseB((ContainerBaseB*)_self);
	}

	/// <summary>
	/// Reads a Dictionary from a root that uses the same handle layout as the other roots. A root
	/// with no assigned target yields null.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal unsafe static System.Collections.Generic.Dictionary<string, int> DictionaryRootToDictionary(DictionaryRoot* _self)
	{
		nint value = new System.IntPtr(*(int*)_self);
		System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		return (System.Collections.Generic.Dictionary<string, int>)gCHandle.Target;
	}

	/// <summary>
	/// Combines DestructSupportedCommandType's string teardown with an optional free when bit 0 of
	/// DeletingFlags is set, and returns the pointer either way.
	/// </summary>
	internal unsafe static void* SupportedCommandTypeDeletingDestructor(FObjectSupportedCommandType* _self, uint DeletingFlags)
	{
		DestructString((FString*)((nint)_self + 8));
		if ((DeletingFlags & 1) != 0)
		{
			delete(_self);
		}
		return _self;
	}

	internal unsafe static void DestructObjectArray(ObjectArray* _self)
	{
		DestructObjectArrayBase((ObjectArrayBase*)_self);
	}

	/// <summary>
	/// Writes fourteen 4-byte fields from offset 0 to offset 52. The fields at offsets 4, 8, 12 and
	/// 20 start as 1, and all others start as 0.
	/// </summary>
	internal unsafe static FGameAssetDatabaseStartupConfig* ConstructStartupConfig(FGameAssetDatabaseStartupConfig* _self)
	{
		*(int*)_self = 0;
		*(int*)((nint)_self + 4) = 1;
		*(int*)((nint)_self + 8) = 1;
		*(int*)((nint)_self + 12) = 1;
		*(int*)((nint)_self + 16) = 0;
		*(int*)((nint)_self + 20) = 1;
		*(int*)((nint)_self + 24) = 0;
		*(int*)((nint)_self + 28) = 0;
		*(int*)((nint)_self + 32) = 0;
		*(int*)((nint)_self + 36) = 0;
		*(int*)((nint)_self + 40) = 0;
		*(int*)((nint)_self + 44) = 0;
		*(int*)((nint)_self + 48) = 0;
		*(int*)((nint)_self + 52) = 0;
		return _self;
	}

	/// <summary>
	/// Cuts a branch name at its first slash and logs a warning whenever a slash is found. For
	/// example, "Main/Dev" becomes "Main". A leading slash, as in "/Main", cannot be trimmed and is
	/// returned unchanged, and a name without a slash is returned silently.
	/// </summary>
	internal static string ValidateBranchName(string InBranchName)
	{
		int SlashIndex = InBranchName.IndexOf("/");
		if (SlashIndex == 0)
		{
			WriteLog(EName.Warning, string.Format("Encountered entry with branch name {0}. I don't know how to fix it!", InBranchName));
			return InBranchName;
		}
		if (SlashIndex > 0)
		{
			string FixedName = InBranchName.Substring(0, SlashIndex);
			WriteLog(EName.Warning, string.Format("Encountered entry with branch name {0}. Fixed it; new name is {1}", InBranchName, FixedName));
			return FixedName;
		}
		return InBranchName;
	}

	/// <summary>
	/// All four index destructors forward to the shared IndexBase destructor.
	/// </summary>
	internal unsafe static void DestructIndexA(TagAssetsIndex* _self)
	{
		DestructIndexBase((IndexBase*)_self);
	}

	internal unsafe static void DestructIndexB(AssetTagsIndex* _self)
	{
		DestructIndexBase((IndexBase*)_self);
	}

	internal unsafe static void DestructIndexC(LocalTagAssetsIndex* _self)
	{
		DestructIndexBase((IndexBase*)_self);
	}

	internal unsafe static void DestructIndexD(LocalAssetTagsIndex* _self)
	{
		DestructIndexBase((IndexBase*)_self);
	}

	/// <summary>
	/// Changes may be committed only when the ints at offsets 200 and 208 of the database are both
	/// 0 and the process is not unit testing.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool CanCommitChanges(FGameAssetDatabase* _self)
	{
		return *(int*)((nint)_self + 200) == 0 && *(int*)((nint)_self + 208) == 0 && GIsUnitTesting == 0;
	}

	/// <summary>
	/// The tag wrappers below convert native strings and string arrays to managed ones and turn the
	/// managed bool into 1 or 0.
	/// </summary>
	internal unsafe static uint CreateTagNative(FGameAssetDatabase* _self, FString* InTag)
	{
		if (!FGameAssetDatabase.CreateTag(_self, appStringFromFString(InTag)))
		{
			return 0u;
		}
		return 1u;
	}

	internal unsafe static uint DestroyTagNative(FGameAssetDatabase* _self, FString* InTag)
	{
		if (!FGameAssetDatabase.DestroyTag(_self, appStringFromFString(InTag)))
		{
			return 0u;
		}
		return 1u;
	}

	internal unsafe static uint RemoveTagFromAssetsNative(FGameAssetDatabase* _self, StringArray* InAssetFullNames, FString* InTag)
	{
		if (!FGameAssetDatabase.RemoveTagFromAssetNames(_self, StringArrayToList(InAssetFullNames), appStringFromFString(InTag)))
		{
			return 0u;
		}
		return 1u;
	}

	internal unsafe static uint AddTagToAssetsNative(FGameAssetDatabase* _self, StringArray* InAssetFullNames, FString* InTag)
	{
		if (!FGameAssetDatabase.AddTagToAssetNames(_self, StringArrayToList(InAssetFullNames), appStringFromFString(InTag)))
		{
			return 0u;
		}
		return 1u;
	}

	/// <summary>
	/// Copies every asset from one tag to a new tag and, when bInMove is set, removes the old tag
	/// afterwards. Steps already done are not undone when a later step fails, so a false result can
	/// leave the new tag created.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool CopyTag(FGameAssetDatabase* _self, string InCurrentTagName, string InNewTagName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bInMove)
	{
		System.Collections.Generic.List<string> InAssetFullNames = null;
		// Names that differ only in case count as the same and throw, since the copy would
		// otherwise target the source tag.
		if (InCurrentTagName.Equals(InNewTagName, System.StringComparison.OrdinalIgnoreCase))
		{
			throw new System.SystemException("Incoming tag names must not be the same!");
		}
		// The assets are collected before any change, so a move still knows which assets carried
		// the old tag. An empty list skips the add step but still creates the new tag.
		GetAssetsWithTag(_self, InCurrentTagName, out InAssetFullNames);
		if (!FGameAssetDatabase.CreateTag(_self, InNewTagName))
		{
			return false;
		}
		if (InAssetFullNames.Count > 0 && !FGameAssetDatabase.AddTagToAssetNames(_self, InAssetFullNames, InNewTagName))
		{
			return false;
		}
		// The old tag is destroyed only after the new tag and its assets are in place.
		if (bInMove && !FGameAssetDatabase.DestroyTag(_self, InCurrentTagName))
		{
			return false;
		}
		return true;
	}

	internal unsafe static uint CreateCollectionNative(FGameAssetDatabase* _self, FString* InCollectionName, EGADCollection.Type InType)
	{
		if (!FGameAssetDatabase.CreateCollection(_self, appStringFromFString(InCollectionName), InType))
		{
			return 0u;
		}
		return 1u;
	}

	/// <summary>
	/// Shared and private collections are removed as database tags. Local collections are removed
	/// through DestroyLocalTag and always report success. Any other type value falls back to the
	/// shared tag type.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool DestroyCollection(FGameAssetDatabase* _self, string InCollectionName, EGADCollection.Type InType)
	{
		ESystemTagType tagType = ESystemTagType.SharedCollection;
		switch (InType)
		{
		case EGADCollection.Type.SHARED_COLLECTION:
			tagType = ESystemTagType.SharedCollection;
			break;
		case EGADCollection.Type.PRIVATE_COLLECTION:
			tagType = ESystemTagType.PrivateCollection;
			break;
		default:
			if (InType == EGADCollection.Type.LOCAL_COLLECTION)
			{
				DestroyLocalTag(_self, MakeSystemTag(ESystemTagType.LocalCollection, InCollectionName));
				return true;
			}
			break;
		}
		return FGameAssetDatabase.DestroyTag(_self, MakeSystemTag(tagType, InCollectionName));
	}

	internal unsafe static uint DestroyCollectionNative(FGameAssetDatabase* _self, FString* InCollectionName, EGADCollection.Type InType)
	{
		if (!DestroyCollection(_self, appStringFromFString(InCollectionName), InType))
		{
			return 0u;
		}
		return 1u;
	}

	/// <summary>
	/// Copies a collection's assets into a new collection, which may be of a different type, and
	/// destroys the source when bInMove is set. Both the name and the type must match to count as
	/// the same collection. For example, copying private "Foo" to shared "foo" is allowed.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool CopyCollection(FGameAssetDatabase* _self, string InCurrentCollectionName, EGADCollection.Type InCurrentType, string InNewCollectionName, EGADCollection.Type InNewType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bInMove)
	{
		System.Collections.Generic.List<string> InAssetFullNames = null;
		if (InCurrentType == InNewType && InCurrentCollectionName.Equals(InNewCollectionName, System.StringComparison.OrdinalIgnoreCase))
		{
			throw new System.SystemException("Incoming collection names must not be the same!");
		}
		ESystemTagType tagType;
		switch (InCurrentType)
		{
		default:
			tagType = ESystemTagType.SharedCollection;
			break;
		case EGADCollection.Type.SHARED_COLLECTION:
			tagType = ESystemTagType.SharedCollection;
			break;
		case EGADCollection.Type.PRIVATE_COLLECTION:
			tagType = ESystemTagType.PrivateCollection;
			break;
		case EGADCollection.Type.LOCAL_COLLECTION:
			tagType = ESystemTagType.LocalCollection;
			break;
		}
		// The source is found by its system tag, built from the current type, and its asset list
		// is taken before the new collection is created.
		string InTag = MakeSystemTag(tagType, InCurrentCollectionName);
		GetAssetsWithTag(_self, InTag, out InAssetFullNames);
		if (!FGameAssetDatabase.CreateCollection(_self, InNewCollectionName, InNewType))
		{
			return false;
		}
		if (InAssetFullNames.Count > 0 && !AddAssetsToCollection(_self, InNewCollectionName, InNewType, InAssetFullNames))
		{
			return false;
		}
		if (bInMove && !DestroyCollection(_self, InCurrentCollectionName, InCurrentType))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Shared and private collections tag the assets in the database, while local collections apply
	/// the tag only locally. Any other type is treated as shared.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool AddAssetsToCollection(FGameAssetDatabase* _self, string InCollectionName, EGADCollection.Type InType, System.Collections.Generic.ICollection<string> InAssetFullNames)
	{
		ESystemTagType tagType = ESystemTagType.SharedCollection;
		switch (InType)
		{
		case EGADCollection.Type.SHARED_COLLECTION:
			tagType = ESystemTagType.SharedCollection;
			break;
		case EGADCollection.Type.PRIVATE_COLLECTION:
			tagType = ESystemTagType.PrivateCollection;
			break;
		default:
			if (InType == EGADCollection.Type.LOCAL_COLLECTION)
			{
				return AddAssetsToLocalCollection(_self, MakeSystemTag(ESystemTagType.LocalCollection, InCollectionName), InAssetFullNames);
			}
			break;
		}
		return FGameAssetDatabase.AddTagToAssetNames(_self, InAssetFullNames, MakeSystemTag(tagType, InCollectionName));
	}

	/// <summary>
	/// Tags each asset locally with a non-strict match, but only when InTag parses as a local
	/// collection tag. The result is true after the loop even when the list is empty, and false
	/// without any change for any other tag.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool AddAssetsToLocalCollection(FGameAssetDatabase* _self, string InTag, System.Collections.Generic.ICollection<string> InAssetFullNames)
	{
		bool result = false;
		if (GetSystemTagType(InTag) == ESystemTagType.LocalCollection)
		{
			foreach (string InAssetFullName in InAssetFullNames)
			{
				bool bStrictMatch = false;
				FGameAssetDatabase.LocallyApplyTag(_self, InAssetFullName, InTag, bStrictMatch);
			}
			result = true;
		}
		return result;
	}

	internal unsafe static uint AddAssetsToCollectionNative(FGameAssetDatabase* _self, FString* InCollectionName, EGADCollection.Type InType, StringArray* InAssetFullNames)
	{
		if (!AddAssetsToCollection(_self, appStringFromFString(InCollectionName), InType, StringArrayToList(InAssetFullNames)))
		{
			return 0u;
		}
		return 1u;
	}

	internal unsafe static uint RemoveAssetsFromCollectionNative(FGameAssetDatabase* _self, FString* InCollectionName, EGADCollection.Type InType, StringArray* InAssetFullNames)
	{
		if (!RemoveAssetsFromCollection(_self, appStringFromFString(InCollectionName), InType, StringArrayToList(InAssetFullNames)))
		{
			return 0u;
		}
		return 1u;
	}

	/// <summary>
	/// Builds the system tag for the collection, fetches the assets that carry it and writes them
	/// into OutAssetFullNames. Unknown types read the shared collection.
	/// </summary>
	internal unsafe static void GetAssetsInCollectionNative(FGameAssetDatabase* _self, FString* InCollectionName, EGADCollection.Type InType, StringArray* OutAssetFullNames)
	{
		System.Collections.Generic.List<string> AssetFullNames = new System.Collections.Generic.List<string>();
		string CollectionName = appStringFromFString(InCollectionName);
		ESystemTagType tagType;
		switch (InType)
		{
		default:
			tagType = ESystemTagType.SharedCollection;
			break;
		case EGADCollection.Type.SHARED_COLLECTION:
			tagType = ESystemTagType.SharedCollection;
			break;
		case EGADCollection.Type.PRIVATE_COLLECTION:
			tagType = ESystemTagType.PrivateCollection;
			break;
		case EGADCollection.Type.LOCAL_COLLECTION:
			tagType = ESystemTagType.LocalCollection;
			break;
		}
		string InTag = MakeSystemTag(tagType, CollectionName);
		GetAssetsWithTag(_self, InTag, out AssetFullNames);
		ListToStringArray(AssetFullNames, OutAssetFullNames);
	}

	/// <summary>
	/// The mirror of AddAssetsToCollection. Shared and private collections drop the tag in the
	/// database, and local collections remove it locally.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool RemoveAssetsFromCollection(FGameAssetDatabase* _self, string InCollectionName, EGADCollection.Type InType, System.Collections.Generic.ICollection<string> InAssetFullNames)
	{
		ESystemTagType tagType = ESystemTagType.SharedCollection;
		switch (InType)
		{
		case EGADCollection.Type.SHARED_COLLECTION:
			tagType = ESystemTagType.SharedCollection;
			break;
		case EGADCollection.Type.PRIVATE_COLLECTION:
			tagType = ESystemTagType.PrivateCollection;
			break;
		default:
			if (InType == EGADCollection.Type.LOCAL_COLLECTION)
			{
				return RemoveAssetsFromLocalCollection(_self, MakeSystemTag(ESystemTagType.LocalCollection, InCollectionName), InAssetFullNames);
			}
			break;
		}
		return FGameAssetDatabase.RemoveTagFromAssetNames(_self, InAssetFullNames, MakeSystemTag(tagType, InCollectionName));
	}

	/// <summary>
	/// Removes the local tag from each asset when InTag is a local collection tag. It returns true
	/// even when the list is empty, and false for any other tag.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool RemoveAssetsFromLocalCollection(FGameAssetDatabase* _self, string InTag, System.Collections.Generic.ICollection<string> InAssetFullNames)
	{
		bool result = false;
		if (GetSystemTagType(InTag) == ESystemTagType.LocalCollection)
		{
			foreach (string InAssetFullName in InAssetFullNames)
			{
				FGameAssetDatabase.LocallyRemoveTag(_self, InAssetFullName, InTag);
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Parses the type name between a leading "[" and the first "]". For "[X]Foo", CloseIndex is 2,
	/// so TypeName is "X". The name's position in SystemTagTypeNames becomes the enum value, so the
	/// array order must follow the enum.
	/// </summary>
	internal static ESystemTagType GetSystemTagType(string Tag)
	{
		if (Tag.Length > 0 && Tag[0] == '[')
		{
			int CloseIndex = Tag.IndexOf(']');
			if (CloseIndex != -1)
			{
				string TypeName = Tag.Substring(1, CloseIndex - 1);
				int TypeIndex = System.Array.IndexOf(GADDefs.SystemTagTypeNames, TypeName);
				if (TypeIndex != -1)
				{
					return (ESystemTagType)TypeIndex;
				}
			}
		}
		// Empty tags, tags not starting with "[", tags without "]" and unknown type names all give
		// Invalid.
		return ESystemTagType.Invalid;
	}

	/// <summary>
	/// Returns the text after the first "]". For example, "[X]Foo" gives "Foo". For private
	/// collection tags, everything up to and including the first user delimiter is dropped as well.
	/// A tag without the bracket prefix gives an empty string.
	/// </summary>
	internal static string GetTagValue(string Tag)
	{
		if (Tag.Length > 0 && Tag[0] == '[')
		{
			int CloseIndex = Tag.IndexOf(']');
			if (CloseIndex != -1)
			{
				string result = Tag.Substring(CloseIndex + 1);
				if (Tag.Length > 0 && Tag[0] == '[' && GetSystemTagType(Tag) == ESystemTagType.PrivateCollection)
				{
					int DelimiterIndex = result.IndexOf(GADDefs.PrivateCollectionUserDelimiter);
					if (DelimiterIndex != -1)
					{
						result = result.Substring(DelimiterIndex + 1);
					}
				}
				return result;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// The result is "[" + type name + "]" + value. For example, type name "X" and value "Foo" give
	/// "[X]Foo". Private collection values first go through MakePrivateCollectionValue, and
	/// GetTagValue strips the part before the delimiter again.
	/// </summary>
	internal static string MakeSystemTag(ESystemTagType InSystemTagType, string TagValue)
	{
		// The enum value is used directly as an index into SystemTagTypeNames, which is the
		// reverse of GetSystemTagType's lookup.
		if (InSystemTagType == ESystemTagType.PrivateCollection)
		{
			TagValue = MakePrivateCollectionValue(TagValue);
		}
		return string.Concat(string.Concat("[" + GADDefs.SystemTagTypeNames[(int)InSystemTagType], "]"), TagValue);
	}

	/// <summary>
	/// Maps the collection type to its system tag type, with unknown types treated as shared, and
	/// then checks the parsed type of Tag against it.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsCollectionTagOfType(string Tag, EGADCollection.Type InType)
	{
		ESystemTagType tagType;
		switch (InType)
		{
		default:
			tagType = ESystemTagType.SharedCollection;
			break;
		case EGADCollection.Type.SHARED_COLLECTION:
			tagType = ESystemTagType.SharedCollection;
			break;
		case EGADCollection.Type.PRIVATE_COLLECTION:
			tagType = ESystemTagType.PrivateCollection;
			break;
		case EGADCollection.Type.LOCAL_COLLECTION:
			tagType = ESystemTagType.LocalCollection;
			break;
		}
		return Tag.Length > 0 && Tag[0] == '[' && GetSystemTagType(Tag) == tagType;
	}

	/// <summary>
	/// Compares the two strings' characters with appStricmp, so case differences do not affect the
	/// order.
	/// </summary>
	internal unsafe static int CompareStrings(FString* A, FString* B)
	{
		return appStricmp(StringChars(A), StringChars(B));
	}

	/// <summary>
	/// The database name is the FString stored at offset 4, converted to a managed string.
	/// </summary>
	internal unsafe static string GetDatabaseName(FGameAssetDatabase* _self)
	{
		return appStringFromFString((FString*)((nint)_self + 4));
	}

	internal unsafe static void DestructIndexMap(NameToIndexMap* _self)
	{
		DestructNameToIndexMapBase((NameToIndexMapBase*)_self);
	}

	/// <summary>
	/// The scalar fields are copied as raw ints, while the five container members go through their
	/// own copy routines, field by field at matching offsets. The method returns _self, like an
	/// assignment.
	/// </summary>
	internal unsafe static FPickColorStruct* CopyPickColorStruct(FPickColorStruct* _self, FPickColorStruct* InColor)
	{
		*(int*)_self = *(int*)InColor;
		*(int*)((nint)_self + 4) = *(int*)((nint)InColor + 4);
		CopyColorPointerArray((ColorPointerArray*)((nint)_self + 8), (ColorPointerArray*)((nint)InColor + 8));
		CopyLinearColorPointerArray((LinearColorPointerArray*)((nint)_self + 20), (LinearColorPointerArray*)((nint)InColor + 20));
		CopyVectorPointerArray((VectorPointerArray*)((nint)_self + 32), (VectorPointerArray*)((nint)InColor + 32));
		CopyVector4PointerArray((Vector4PointerArray*)((nint)_self + 44), (Vector4PointerArray*)((nint)InColor + 44));
		CopyObjectSet((ObjectSet*)((nint)_self + 56), (ObjectSet*)((nint)InColor + 56));
		*(int*)((nint)_self + 68) = *(int*)((nint)InColor + 68);
		*(int*)((nint)_self + 72) = *(int*)((nint)InColor + 72);
		return _self;
	}

	/// <summary>
	/// Ticks each color picker panel whose parent frame exists and whose window is visible. The
	/// panel count is read again on every pass, and a missing panel skips the frame lookup through
	/// the null-conditional call.
	/// </summary>
	internal unsafe static void TickColorPickerWPF()
	{
		for (uint PanelIndex = 0u; PanelIndex < MColorPickerPanel.GetNumColorPickerPanels(); PanelIndex++)
		{
			MColorPickerPanel staticColorPicker = MColorPickerPanel.GetStaticColorPicker(PanelIndex);
			MWPFFrame parentFrame = staticColorPicker?.GetParentFrame();
			if (staticColorPicker != null && parentFrame != null && IsWindowVisible(parentFrame.GetWindowHandle()) != 0)
			{
				staticColorPicker.Tick();
			}
		}
	}

	/// <summary>
	/// Works like ShowAboutScreen: GImportColorsScreen is created once, the raw block is freed only
	/// if construction throws, and every call shows the panel at offset 8 inside the frame at
	/// offset 4.
	/// </summary>
	internal unsafe static void ShowImportColorsScreen()
	{
		if (GImportColorsScreen == null)
		{
			FImportColorsScreen* Block = (FImportColorsScreen*)NativeNew((uint)sizeof(FImportColorsScreen));
			bool bConstructed = false;
			FImportColorsScreen* Screen;
			try
			{
				if (Block != null)
				{
					Screen = ConstructImportColorsScreen(Block);
					bConstructed = true;
				}
				else
				{
					Screen = null;
					bConstructed = true;
				}
			}
			finally
			{
				if (!bConstructed)
				{
					delete(Block);
				}
			}
			GImportColorsScreen = Screen;
		}
		FrameRootArrow((FrameRoot*)((nint)GImportColorsScreen + 4)).SetContentAndShow(ImportPanelRootToPanel((ImportPanelRoot*)((nint)GImportColorsScreen + 8)));
	}
}
