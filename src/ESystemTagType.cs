// No namespace path for class "ESystemTagType"
internal enum ESystemTagType
{
	/// <summary>
	/// Zero is Invalid, so default values never match a real system tag.
	/// </summary>
	Invalid = 0, // 0x00000000
	ObjectType = 1, // 0x00000001
	OutermostPackage = 2, // 0x00000002
	SharedCollection = 3, // 0x00000003
	PrivateCollection = 4, // 0x00000004
	LocalCollection = 5, // 0x00000005
	Unverified = 6, // 0x00000006
	Ghost = 7, // 0x00000007
	Archetype = 8, // 0x00000008
	DateAdded = 9, // 0x00000009
	Quarantined = 10, // 0x0000000a
}
