using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

// A colour request: the colours to edit, by kind (see stubs/PickColorArrays.cs). The ints at 0, 4,
// 68 and 72 are the host's own; CopyPickColorStruct copies them as they are.
[StructLayout(LayoutKind.Explicit, Size = 76)]
internal struct FPickColorStruct
{
	[FieldOffset(8)] public ColorPointerArray Colors;
	[FieldOffset(20)] public LinearColorPointerArray LinearColors;
	[FieldOffset(32)] public VectorPointerArray Vectors;
	[FieldOffset(44)] public Vector4PointerArray Vector4s;
	[FieldOffset(56)] public ObjectSet Objects;
}

// Edits the colours a request points at: a chosen colour is set into every one of them, and the
// first one is what the panel shows. Open pickers are kept in a registry until their frame closes.
internal unsafe class MColorPickerPanel : StackPanel
{
	private static readonly List<MColorPickerPanel> Panels = new List<MColorPickerPanel>();
	private static readonly string[] ChannelNames = { "Alpha", "Red", "Green", "Blue" };

	// The saved colours every picker offers; the import-colors screen adds to them.
	internal static readonly List<Color> SavedColors = new List<Color>();

	private readonly MWPFFrame ParentFrame;
	private readonly FPickColorStruct* PickColor;
	private readonly SolidColorBrush PreviewBrush = new SolidColorBrush();
	private readonly Slider[] Channels = new Slider[4];
	private readonly WrapPanel Swatches = new WrapPanel { Margin = new Thickness(0, 8, 0, 0) };
	private bool bShowingValue;

	public MColorPickerPanel(MWPFFrame InParentFrame, FPickColorStruct* InPickColor)
	{
		ParentFrame = InParentFrame;
		PickColor = InPickColor;
		Width = 280;
		Margin = new Thickness(8);
		Children.Add(new Border { Height = 32, Background = PreviewBrush, BorderBrush = Brushes.Black, BorderThickness = new Thickness(1) });
		for (int i = 0; i < 4; i++)
		{
			DockPanel Row = new DockPanel { Margin = new Thickness(0, 4, 0, 0) };
			Row.Children.Add(new TextBlock { Text = ChannelNames[i], Width = 48 });
			Channels[i] = new Slider { Maximum = 255, SmallChange = 1, LargeChange = 16, TickFrequency = 1, IsSnapToTickEnabled = true };
			Channels[i].ValueChanged += OnChannelChanged;
			Row.Children.Add(Channels[i]);
			Children.Add(Row);
		}
		Children.Add(Swatches);
		ParentFrame.Closed += OnFrameClosed;
		Panels.Add(this);
		Tick();
	}

	public static uint GetNumColorPickerPanels()
	{
		return (uint)Panels.Count;
	}

	public static MColorPickerPanel GetStaticColorPicker(uint Index)
	{
		return Panels[(int)Index];
	}

	public MWPFFrame GetParentFrame()
	{
		return ParentFrame;
	}

	// Shows the current value of the first edited colour, and any saved colours added since.
	public void Tick()
	{
		for (int i = Swatches.Children.Count; i < SavedColors.Count; i++)
		{
			Color Saved = SavedColors[i];
			Button Swatch = new Button { Width = 20, Height = 20, Margin = new Thickness(1), Background = new SolidColorBrush(Saved), ToolTip = Saved.ToString() };
			Swatch.Click += (Sender, Args) => SetColor(Saved);
			Swatches.Children.Add(Swatch);
		}
		Color? First = ReadFirstColor();
		if (First == null)
		{
			return;
		}
		Color Value = First.Value;
		PreviewBrush.Color = Value;
		bShowingValue = true;
		Channels[0].Value = Value.A;
		Channels[1].Value = Value.R;
		Channels[2].Value = Value.G;
		Channels[3].Value = Value.B;
		bShowingValue = false;
	}

	private void OnChannelChanged(object Sender, RoutedPropertyChangedEventArgs<double> Args)
	{
		if (!bShowingValue)
		{
			SetColor(Color.FromArgb((byte)Channels[0].Value, (byte)Channels[1].Value, (byte)Channels[2].Value, (byte)Channels[3].Value));
		}
	}

	private static void* ColorAt(NativeArray* Array, int Index)
	{
		return *(void**)Array->Item(Index, sizeof(IntPtr));
	}

	// Sets Value into every colour of the request, each in its own form (floats are linear).
	private void SetColor(Color Value)
	{
		for (int i = 0; i < PickColor->Colors.Array.ArrayNum; i++)
		{
			byte* BGRA = (byte*)ColorAt(&PickColor->Colors.Array, i);
			BGRA[0] = Value.B;
			BGRA[1] = Value.G;
			BGRA[2] = Value.R;
			BGRA[3] = Value.A;
		}
		SetFloats(&PickColor->LinearColors.Array, Value, 4);
		SetFloats(&PickColor->Vectors.Array, Value, 3);
		SetFloats(&PickColor->Vector4s.Array, Value, 4);
		Tick();
	}

	private static void SetFloats(NativeArray* Array, Color Value, int Count)
	{
		for (int i = 0; i < Array->ArrayNum; i++)
		{
			float* RGBA = (float*)ColorAt(Array, i);
			RGBA[0] = Value.ScR;
			RGBA[1] = Value.ScG;
			RGBA[2] = Value.ScB;
			if (Count == 4)
			{
				RGBA[3] = Value.ScA;
			}
		}
	}

	// The first colour of the request (BGRA, then linear, 3-float and 4-float), or null if it has none.
	private Color? ReadFirstColor()
	{
		if (PickColor->Colors.Array.ArrayNum > 0)
		{
			byte* BGRA = (byte*)ColorAt(&PickColor->Colors.Array, 0);
			return Color.FromArgb(BGRA[3], BGRA[2], BGRA[1], BGRA[0]);
		}
		NativeArray* Floats = PickColor->LinearColors.Array.ArrayNum > 0 ? &PickColor->LinearColors.Array : PickColor->Vectors.Array.ArrayNum > 0 ? &PickColor->Vectors.Array : &PickColor->Vector4s.Array;
		if (Floats->ArrayNum == 0)
		{
			return null;
		}
		float* RGBA = (float*)ColorAt(Floats, 0);
		return Color.FromScRgb(Floats == &PickColor->Vectors.Array ? 1f : RGBA[3], RGBA[0], RGBA[1], RGBA[2]);
	}

	private void OnFrameClosed(object Sender, EventArgs Args)
	{
		Panels.Remove(this);
		PickColor->Colors.Array.Empty(0, sizeof(IntPtr));
		PickColor->LinearColors.Array.Empty(0, sizeof(IntPtr));
		PickColor->Vectors.Array.Empty(0, sizeof(IntPtr));
		PickColor->Vector4s.Array.Empty(0, sizeof(IntPtr));
		PickColor->Objects.Empty(0);
		Module1.delete(PickColor);
	}
}

internal partial class Module1
{
	// Opens a colour picker in its own frame on a copy of the request, freed when the frame closes.
	internal unsafe static void PickColorWPF(FPickColorStruct* InColorStruct)
	{
		FPickColorStruct* Copy = CopyPickColorStruct((FPickColorStruct*)NativeNew((uint)sizeof(FPickColorStruct)), InColorStruct);
		MWPFFrame Frame = new MWPFFrame("Pick Color", false);
		Frame.SetContentAndShow(new MColorPickerPanel(Frame, Copy));
	}
}
