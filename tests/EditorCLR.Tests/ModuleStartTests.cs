/*
 * Checks what module startup sets up: the vector constants it fills, and that a cleanup handler
 * registered with the module uninitializer runs when its AppDomain unloads.
 */
using System;
using System.IO;
using CrtImplementationDetails;
using Xunit;

namespace EditorCLR.Tests
{
	public class ModuleStartTests
	{
		[Fact]
		public void ModuleStartFillsTheVectorConstants()
		{
			Assert.Equal(new[] { 0f, 0f, 0f, 1f }, Components(Module1.VectorUnitW));
			Assert.Equal(new[] { -1f, -1f, -1f, 1f }, Components(Module1.VectorNegateXYZ));
			Assert.Equal(new[] { -1f, 1f, 1f, -1f }, Components(Module1.VectorNegateXW));
			Assert.Equal(new[] { 1E-05f, 1E-05f, 1E-05f, 1E-05f }, Components(Module1.VectorDelta));
		}

		[Fact]
		public void ARegisteredCleanUpRunsWhenTheDomainUnloads()
		{
			string Marker = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			AppDomain Domain = AppDomain.CreateDomain("ModuleUnload", null, AppDomain.CurrentDomain.SetupInformation);
			// The marker path travels as domain data because the callback runs inside the other
			// domain.
			Domain.SetData("Marker", Marker);
			Domain.DoCallBack(RegisterMarkerHandler);
			Assert.False(File.Exists(Marker));
			AppDomain.Unload(Domain);
			// The marker appears only once the domain unloads.
			Assert.True(File.Exists(Marker));
			File.Delete(Marker);
		}

		private static void RegisterMarkerHandler()
		{
			ModuleUninitializer._ModuleUninitializer.AddHandler((Source, Arguments) => File.WriteAllText((string)AppDomain.CurrentDomain.GetData("Marker"), "unloaded"));
		}

		private static float[] Components(VectorRegister Vector)
		{
			return new[] { Vector.X, Vector.Y, Vector.Z, Vector.W };
		}
	}
}
