namespace Solvenex
{
	/// <summary>
	/// How the game is played. SingelPlayer, which the menus set for one player, is LocalSingle:
	/// GameDataMgr.Start runs a game locally only for LocalSingle and LocalMutilPlayer, and nothing
	/// fills the connection list a network game waits for.
	/// </summary>
	public enum GameType
	{
		LocalSingle,
		SingelPlayer = LocalSingle,
		LocalMutilPlayer,
		LanMutilPlayer
	}
}
