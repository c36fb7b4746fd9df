/*
 * Holds one map stage's settings: its level, localized name, camera limits, an upper ground
 * height, and the stage ways leading in and out. Awake caches the entity child and its named
 * sublayers for other code to parent objects under. Start hides the NetworkManager's HUD if one is
 * attached.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Solvenex{
	public class GameStage : MonoBehaviour
	{
		public StageLevel level;
		public DictionaryOfGameLanguageAndString stage_name;

		[Tooltip("相机最左边界")]
		public float camera_min_x;
		[Tooltip("相机最右边界")]
		public float camera_max_x;
		[Tooltip("相机最下边界")]
		public float camera_min_y;

		[Tooltip("上方地面的y轴坐标")]
		public float up_ground_y;

		public StageWay entry_way;//大地图的入口，默认可以连接回去的地图。
		public List<StageWay> exit_ways;
		[System.NonSerialized]
		public StageWay lasted_activated_stageWay;//如果本场景是被其他场景推出的场景，则代表那个场景的出口，可以直接连回去

		[System.NonSerialized]
		public Transform entity_layer;
		[System.NonSerialized]
		public Transform hero_layer;
		[System.NonSerialized]
		public Transform monster_layer;
		[System.NonSerialized]
		public Transform other_layer;
		[System.NonSerialized]
		public Transform item_layer;
		[System.NonSerialized]
		public Transform effect_layer;
		[System.NonSerialized]
		public Transform props_layer;
		[System.NonSerialized]
		public Transform temp_objs_layer;

		void Awake(){
			// Expects a child named entity holding sublayers with these exact names.
			entity_layer=transform.FindChild("entity");
			hero_layer=entity_layer.FindChild("hero");
			monster_layer=entity_layer.FindChild("monster");
			other_layer=entity_layer.FindChild("other");
			item_layer=entity_layer.FindChild("item");
			effect_layer=entity_layer.FindChild("effect");
			props_layer=entity_layer.FindChild("props");
			temp_objs_layer=entity_layer.FindChild("temp_objs");
		}
		
		void Start ()
		{
			NetworkManagerHUD HUD;
			HUD=NetworkManager.singleton.GetComponent<NetworkManagerHUD>();
			if(HUD!=null){
				HUD.showGUI = false;
			}
		}
	}
}
