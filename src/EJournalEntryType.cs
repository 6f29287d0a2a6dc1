// No namespace path for class "EJournalEntryType"
internal enum EJournalEntryType
{
	/// <summary>
	/// Zero is Invalid, so a default-initialised entry is never taken as a tag change.
	/// </summary>
	Invalid = 0, // 0x00000000
	AddTag = 1, // 0x00000001
	RemoveTag = 2, // 0x00000002
	CreateTag = 3, // 0x00000003
	DestroyTag = 4, // 0x00000004
}
