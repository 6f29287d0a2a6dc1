/*
 * Builds the import-colors screen and its panel, which reads a text file of colours and appends
 * each parsable line to the saved colours shared with the colour pickers. The screen's native
 * block holds two slots, each storing a GCHandle, one for a frame and one for the panel.
 * Construction creates both handles before setting their targets, and destruction frees the
 * panel's handle before the frame's.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;

// The import-colors screen's native block: the frame root at +4 and the panel root at +8.
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct FImportColorsScreen
{
	[FieldOffset(4)] public FrameRoot Frame;
	[FieldOffset(8)] public ImportPanelRoot Panel;
}

// A 4-byte native root slot holding a GCHandle to the import-colors panel.
internal struct ImportPanelRoot { public int Handle; }

// Imports a text file of colours into the saved colours that every colour picker offers.
internal class MImportColorsPanel : StackPanel
{
	private readonly TextBlock Status = new TextBlock { Text = "Choose a file with one colour a line.", Margin = new Thickness(0, 0, 0, 12) };

	public MImportColorsPanel()
	{
		Margin = new Thickness(16);
		Children.Add(Status);
		Button ImportButton = new Button { Content = "Import...", Width = 80, HorizontalAlignment = HorizontalAlignment.Right };
		ImportButton.Click += (Sender, Args) => Import();
		Children.Add(ImportButton);
	}

	private void Import()
	{
		OpenFileDialog Dialog = new OpenFileDialog { Title = "Import Colors", Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*" };
		// ShowDialog returns a nullable bool, so a cancelled or closed dialog returns here and
		// leaves Status unchanged.
		if (Dialog.ShowDialog() != true)
		{
			return;
		}
		// One colour a line as "#AARRGGBB" (or "#RRGGBB" for opaque); blank lines are skipped.
		string[] Lines;
		try
		{
			Lines = File.ReadAllLines(Dialog.FileName);
		}
		catch (Exception Error) when (Error is IOException || Error is UnauthorizedAccessException)
		{
			Status.Text = Error.Message;
			return;
		}
		int Imported = 0;
		int Skipped = 0;
		// Whitespace-only lines are dropped before parsing, so they count as neither imported nor
		// skipped.
		foreach (string Line in Array.FindAll(Lines, Text => Text.Trim().Length > 0))
		{
			try
			{
				// A line ColorConverter cannot parse throws FormatException and is counted in
				// Skipped, while the loop goes on with the next line.
				MColorPickerPanel.SavedColors.Add((Color)ColorConverter.ConvertFromString(Line.Trim()));
				Imported++;
			}
			catch (FormatException)
			{
				Skipped++;
			}
		}
		// For example, five lines with one blank and one bad give "Imported 3 colours from x.txt,
		// skipped 1 unreadable lines."
		Status.Text = "Imported " + Imported + " colours from " + Path.GetFileName(Dialog.FileName) + (Skipped > 0 ? ", skipped " + Skipped + " unreadable lines." : ".");
	}
}

internal partial class Module1
{
	internal unsafe static FImportColorsScreen* GImportColorsScreen;

	internal unsafe static FImportColorsScreen* ConstructImportColorsScreen(FImportColorsScreen* _self)
	{
		FrameRootConstruct(&_self->Frame);
		ImportPanelRootConstruct(&_self->Panel);
		FrameRootAssign(&_self->Frame, new MWPFFrame("Import Colors", true));
		ImportPanelRootAssign(&_self->Panel, new MImportColorsPanel());
		return _self;
	}

	internal unsafe static void DestructImportColorsScreen(FImportColorsScreen* _self)
	{
		ImportPanelRootDestruct(&_self->Panel);
		FrameRootDestruct(&_self->Frame);
	}

	internal unsafe static ImportPanelRoot* ImportPanelRootConstruct(ImportPanelRoot* _self)
	{
		// The handle starts with a null target, so ImportPanelRootToPanel returns null until
		// ImportPanelRootAssign sets the panel.
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)_self = (int)pointer.ToPointer();
		return _self;
	}

	internal unsafe static void ImportPanelRootDestruct(ImportPanelRoot* _self)
	{
		// After Free the slot is zeroed, so the slot no longer holds the released handle's value.
		GCHandle.FromIntPtr(new IntPtr(*(int*)_self)).Free();
		*(int*)_self = 0;
	}

	internal unsafe static ImportPanelRoot* ImportPanelRootAssign(ImportPanelRoot* _self, MImportColorsPanel ImportColorsPanel)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)_self));
		gCHandle.Target = ImportColorsPanel;
		return _self;
	}

	internal unsafe static MImportColorsPanel ImportPanelRootToPanel(ImportPanelRoot* _self)
	{
		return (MImportColorsPanel)GCHandle.FromIntPtr(new IntPtr(*(int*)_self)).Target;
	}
}
