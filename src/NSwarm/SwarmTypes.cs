namespace NSwarm
{
	/// <summary>
	/// Types MessageThreadData refers to; they carry nothing here.
	/// </summary>
	internal class FSwarmInterfaceManagedImpl
	{
	}

	internal interface IAgentInterfaceWrapper
	{
	}

	internal class AgentConfiguration
	{
	}
}
