using System.Windows;
using System.Windows.Interop;

// A top-level WPF window holding one panel. A frame that hides on close can be shown again;
// any other frame is closed for good.
internal class MWPFFrame : Window
{
	public MWPFFrame(string InTitle, bool bHideOnClose)
	{
		Title = InTitle;
		SizeToContent = SizeToContent.WidthAndHeight;
		ResizeMode = ResizeMode.NoResize;
		if (bHideOnClose)
		{
			Closing += (Sender, Args) =>
			{
				Args.Cancel = true;
				Hide();
			};
		}
	}

	public void SetContentAndShow(UIElement InContent)
	{
		Content = InContent;
		Show();
		Activate();
	}

	public unsafe HWND__* GetWindowHandle()
	{
		return (HWND__*)new WindowInteropHelper(this).EnsureHandle().ToPointer();
	}
}

// A 4-byte native root slot holding a GCHandle to a frame (FrameRootConstruct and the rest).
internal struct FrameRoot { public int Handle; }
