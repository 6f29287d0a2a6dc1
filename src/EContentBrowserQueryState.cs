// No namespace path for class "EContentBrowserQueryState"
internal enum EContentBrowserQueryState
{
	/// <summary>
	/// Steps of an asset query; Idle means none is running.
	/// </summary>
	Idle = 0, // 0x00000000
	StartNewQuery = 1, // 0x00000001
	GatherObjects = 2, // 0x00000002
	AddLoadedAssets = 3, // 0x00000003
	AddNonLoadedAssets = 4, // 0x00000004
	RemoveMissingAssets = 5, // 0x00000005
}
