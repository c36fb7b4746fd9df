/*
 * Keeps an assigned Npc caged: Start hides the Npc's "detection" child and switches off its
 * NpcMoveAI, and when this component is destroyed both are turned back on. Each step is skipped
 * quietly if npc, the child or the AI component is absent.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class CageCanBeAtk : NetworkBehaviour {
		public Npc npc;
	    // Use this for initialization
	    void Start () {
	        if ( null != npc )
	        {
                // FindChild takes a child path, so the child must be named exactly "detection"
                // directly under the Npc.
                Transform detectionNode = npc.transform.FindChild( "detection" );
                if ( null != detectionNode )
                {
                    detectionNode.gameObject.SetActive( false );
                }
                
                // 别走了!
                NpcMoveAI moveAI = npc.GetComponent<NpcMoveAI>();
                if ( null != moveAI )
                {
                    moveAI.enabled = false;
                }
	        }
	    }
	
        void OnDestroy() {
            if( null != npc )
            {
                if ( null != npc.transform )
                {
                    Transform detectionNode = npc.transform.FindChild("detection");
                    if (null != detectionNode)
                    {
                        detectionNode.gameObject.SetActive(true);
                    }
                }
                
                // A missing NpcMoveAI leaves the Npc as it is; only the detection child is
                // restored then.
                if ( null != npc.GetComponent<NpcMoveAI>() )
                {
                    npc.GetComponent<NpcMoveAI>().enabled = true;
                }
            }
        }
	}
}
