using System;
using System.Runtime.CompilerServices;
using CrtImplementationDetails;

/// <summary>
/// The module's start: it runs once when the module loads, and registers the module's clean-up.
/// </summary>
internal partial class Module1
{
	internal static VectorRegister VectorZero, VectorOne, VectorUnitW, VectorSmallNumber, VectorHundredth, VectorNegateW, VectorHalf, VectorNegateXYZ, VectorNegateYW, VectorNegateZW, VectorNegateXW, VectorDelta, VectorOnes;

	[ModuleInitializer]
	internal static void ModuleStart()
	{
		InitVectorZero();
		InitVectorOne();
		InitVectorUnitW();
		InitVectorSmallNumber();
		InitVectorHundredth();
		InitVectorNegateW();
		InitVectorHalf();
		InitVectorNegateXYZ();
		InitVectorNegateYW();
		InitVectorNegateZW();
		InitVectorNegateXW();
		InitVectorDelta();
		InitVectorOnes();
		ModuleUninitializer._ModuleUninitializer.AddHandler(new EventHandler(ModuleUnload));
	}

	/// <summary>
	/// Shuts the asset database down and frees the about and import-colors screens if they were
	/// created.
	/// </summary>
	internal unsafe static void ModuleUnload(object Source, EventArgs Arguments)
	{
		FGameAssetDatabase.Destroy();
		if (GAboutScreen != null)
		{
			DestructAboutScreen(GAboutScreen);
			delete(GAboutScreen);
			GAboutScreen = null;
		}
		if (GImportColorsScreen != null)
		{
			DestructImportColorsScreen(GImportColorsScreen);
			delete(GImportColorsScreen);
			GImportColorsScreen = null;
		}
	}
}

namespace System.Runtime.CompilerServices
{
	/// <summary>
	/// The compiler's mark for a module initializer, which net48 does not declare.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class ModuleInitializerAttribute : Attribute
	{
	}
}
