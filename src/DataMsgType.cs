namespace Solvenex
{
	/// <summary>
	/// Ids of the messages GameDataMgr sends, the MyNetworkMessage ids NetworkMessageReceiver
	/// handles them under: a DataMessage goes to GetGameData, a SetPrepareMessage to SetPrepare.
	/// </summary>
	public enum DataMsgType : short
	{
		SetData = MyNetworkMessage.GetGameData,
		SetPrepare = MyNetworkMessage.SetPrepare
	}
}
