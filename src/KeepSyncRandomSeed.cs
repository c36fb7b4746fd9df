/*
 * Every server frame sends the host's Random.seed to clients, which adopt it unless they are the
 * host.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class KeepSyncRandomSeed : NetworkBehaviour
	{
		[ServerCallback]
		void  Update ()
		{
			if (!NetworkServer.active)
				return;
			RpcUpdateGameSeed(Random.seed);
		}

		[ClientRpc]
		public void RpcUpdateGameSeed(int seed)
		{
			if(!isServer)
			{
				Random.seed = seed;
			}
		}
	}
}
