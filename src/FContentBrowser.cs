using System.Runtime.InteropServices;

// The content browser's 4-byte root slot: a GCHandle to its MContentBrowserControl.
[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct BrowserRoot
{
	[FieldOffset(0)] public int Handle;
}

// The native content browser. The host ticks it through its tickable part (+4, ContentBrowserTick)
// and sends it editor events through its event-device part (+8, ContentBrowserSend); both reach the
// control through the root at +12.
[StructLayout(LayoutKind.Explicit, Size = 20)]
internal struct FContentBrowser
{
	[FieldOffset(12)] public BrowserRoot Root;

	// Set while the browser holds the editor's selection: only then do the editor's events reload
	// the selected assets and resync the selection.
	[FieldOffset(16)] public int bReloadsSelection;
}

internal partial class Module1
{
	// Creates the native browser and its control, shown in ParentWindow inside Host.
	internal unsafe static FContentBrowser* ContentBrowserCreate(WxContentBrowserHost* Host, HWND__* ParentWindow)
	{
		FContentBrowser* Browser = (FContentBrowser*)NativeNew((uint)sizeof(FContentBrowser));
		MContentBrowserControl Control = new MContentBrowserControl(Browser);
		BrowserRootAssign(BrowserRootConstruct(&Browser->Root), Control);
		Control.InitContentBrowser(Host, ParentWindow);
		return Browser;
	}

	// The host calls these when the browser gains or yields the editor's selection.
	internal unsafe static void ContentBrowserBecameSelectionAuthority(FContentBrowser* Browser)
	{
		Browser->bReloadsSelection = 1;
		BrowserRootToControl(&Browser->Root)?.OnBecameSelectionAuthority();
	}

	internal unsafe static void ContentBrowserYieldSelectionAuthority(FContentBrowser* Browser)
	{
		Browser->bReloadsSelection = 0;
		BrowserRootToControl(&Browser->Root)?.OnYieldSelectionAuthority();
	}

	internal unsafe static void ContentBrowserDestroy(FContentBrowser* Browser)
	{
		BrowserRootToControl(&Browser->Root)?.Dispose();
		BrowserRootDestruct(&Browser->Root);
		EngineWorld.ContentBrowsers.Remove(new System.IntPtr(Browser));
		delete(Browser);
	}
}
