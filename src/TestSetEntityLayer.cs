/*
 * Walks the target's hierarchy depth-first, target included, and puts every sprite on the Entity
 * sorting layer, except objects named shadow, which go to Background.
 */
using UnityEngine;

public class TestSetEntityLayer : MonoBehaviour 
{
	public GameObject target;
	
	void Start ()
	{

	}

	void Update ()
	{
	}

	public void setEntityLayerForTarget()
	{
		setEntityLayer(target.transform);

	}
	

	void setEntityLayer(Transform t)
	{
		SpriteRenderer spr = t.GetComponent<SpriteRenderer>();
		if( spr != null )
		{		
			if( t.name.Equals("shadow") )
				spr.sortingLayerName = "Background";
			else
				spr.sortingLayerName = "Entity";
		}

		if( t.childCount == 0 ) 
		{return;}
			
			for(int i = 0; i < t.childCount; i ++)
			{
				Transform temp = t.GetChild(i);
				
				setEntityLayer(temp);
			}


	}

}
