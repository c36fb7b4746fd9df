namespace Solvenex
{
	/// <summary>
	/// Why a network game ended, as OffLineUI reports it.
	/// </summary>
	public enum OffLineReason
	{
		PlayerDisconnect,
		NetworkError
	}
}
