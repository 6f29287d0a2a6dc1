// No namespace path for class "AssetListRefreshMode"
internal enum AssetListRefreshMode
{
	/// <summary>
	/// Refreshes the displayed list without re-querying assets.
	/// </summary>
	UIOnly = 0, // 0x00000000
	Repopulate = 1, // 0x00000001
	QuickRepopulate = 2, // 0x00000002
}
