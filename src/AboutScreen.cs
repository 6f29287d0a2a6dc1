using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

// The about screen's native block: the frame root at +4 and the panel root at +8.
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct FAboutScreen
{
	[FieldOffset(4)] public FrameRoot Frame;
	[FieldOffset(8)] public AboutPanelRoot Panel;
}

// A 4-byte native root slot holding a GCHandle to the about panel.
internal struct AboutPanelRoot { public int Handle; }

// Shows this module's name and version, read from its assembly, and a button that closes the frame.
internal class MAboutScreenPanel : StackPanel
{
	public MAboutScreenPanel(MWPFFrame InParentFrame)
	{
		AssemblyName ModuleName = typeof(MAboutScreenPanel).Assembly.GetName();
		Margin = new Thickness(16);
		Children.Add(new TextBlock { Text = ModuleName.Name, FontSize = 16, FontWeight = FontWeights.Bold });
		Children.Add(new TextBlock { Text = "Version " + ModuleName.Version, Margin = new Thickness(0, 4, 0, 12) });
		Button CloseButton = new Button { Content = "Close", Width = 80, HorizontalAlignment = HorizontalAlignment.Right, IsDefault = true };
		CloseButton.Click += (Sender, Args) => InParentFrame.Close();
		Children.Add(CloseButton);
	}
}

internal partial class Module1
{
	internal unsafe static FAboutScreen* GAboutScreen;

	internal unsafe static FAboutScreen* ConstructAboutScreen(FAboutScreen* _self)
	{
		FrameRootConstruct(&_self->Frame);
		AboutPanelRootConstruct(&_self->Panel);
		MWPFFrame Frame = new MWPFFrame("About", true);
		FrameRootAssign(&_self->Frame, Frame);
		AboutPanelRootAssign(&_self->Panel, new MAboutScreenPanel(Frame));
		return _self;
	}

	internal unsafe static void DestructAboutScreen(FAboutScreen* _self)
	{
		AboutPanelRootDestruct(&_self->Panel);
		FrameRootDestruct(&_self->Frame);
	}
}
