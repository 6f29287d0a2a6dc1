using System;

// No namespace path for class "QueryUpdateMode"
[Flags]
internal enum QueryUpdateMode
{
	/// <summary>
	/// Flags: Amortizing and QuickUpdate may combine; None means neither.
	/// </summary>
	None = 0, // 0x00000000
	Amortizing = 1, // 0x00000001
	QuickUpdate = 2, // 0x00000002
}
