/*
 * Tints a transform's sprite hierarchy with a hit colour and fades each renderer back to its own
 * colour over a set time. ctrlBeAttackedColor takes a pooled entry, and the entry's init collects
 * the SpriteRenderers under the transform, records their colours and applies the tint at once.
 * LateUpdate then advances every active entry and restores the recorded colours when time runs
 * out. An entry also carries a separate alpha path, made up of Init, SetSpriteRendererAlpha and
 * RecoverAllSpriteRendererColor, which fades the whole hierarchy's alpha and can defer a re-scan
 * until the colours are restored.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
//用来控制被攻击变色
public class BeAttackedColorSystem : MonoBehaviour
{
	[HideInInspector]
	public Color beAttackedColor;
	[HideInInspector]
	public Color poinsonedColor;
	[HideInInspector]
	public Color burnedColor;
	[HideInInspector]
	public Color freezingColor;


	//总体持续时间设置
	[HideInInspector]
	public float beAttackedColor_duration = 0.1f;
	[HideInInspector]
	public float poinsonedColor_duration = 0.15f;
	[HideInInspector]
	public float burnedColor_duration = 0.15f;
	[HideInInspector]
	public float freezingColor_duration = 0.15f;



	/// <summary>
	/// Pool of entries; finished ones are marked can_reuse and stay in the list, and nothing
	/// removes them.
	/// </summary>
	private List<BeAttackedColorBean> bean_list;

	void Start()
	{
		bean_list = new List<BeAttackedColorBean>();
	}

	void LateUpdate()
	{
		UpdateBeAttackedColor();

		// More than 100 entries is only logged; the pool keeps growing.
		if(bean_list.Count > 100)
		{
			Debug.LogError("BeAttackedColorSystem :  too much obj!!! May be there is a Bug!");
		}
	}

	/// <summary>
	/// Returns true only while a flash for that transform is active, because finished entries have
	/// obj cleared.
	/// </summary>
	public bool IsHadBeenAttacked(Transform beAtk_t)
	{
		for(int i = 0; i < bean_list.Count; i++)
		{
			BeAttackedColorBean b = bean_list[i];
			if(b.obj == beAtk_t)
			{
				return true;
			}
		}
		return false;
	}

	public void ctrlBeAttackedColor(Transform transform, Color to_color, float duration)
	{
		for(int i = 0; i < bean_list.Count; i++)
		{
			BeAttackedColorBean attackedBean = bean_list[i];
			// A transform already flashing is skipped, so repeated hits during a flash do not
			// restart its timer.
			if(attackedBean.obj == transform)
			{
				return;
			}
		}
	
		
		BeAttackedColorBean b_use = null;
		// Takes the first free entry; a new one is added only when none is free.
		for(int i = 0; i < bean_list.Count; i++)
		{
			BeAttackedColorBean bA = bean_list[i];
			if(bA.can_reuse)
			{
				b_use = bA;
				break;
			}	
		}
		
		if(b_use == null)
		{
			b_use = new BeAttackedColorBean();
			
			bean_list.Add(b_use);
		}

		b_use.init (transform,to_color,duration);
	}

	private void UpdateBeAttackedColor()
	{ 	
		for(int i = 0; i < bean_list.Count; i++)
		{
			BeAttackedColorBean b = bean_list[i];
			if(!b.can_reuse)
			{
				// While the target still exists, renderers are set partway from to_color back to
				// their recorded colours by timer/duration. Example: original white, to_color red,
				// timer 0.05 of 0.1 gives (1, 0.5, 0.5).
				if(b.obj != null)
				{
					Color c = (Color.white - b.to_color) * (b.timer / b.duration) + b.to_color;
					b.setSpriteRendererColor(c);
				}

				
				// If the target was destroyed, the timer jumps to the end so the entry is released
				// in this same pass.
				if(b.obj == null)
				{
					b.timer = b.duration;
				}
				
				b.timer += Time.deltaTime;
				if(b.timer >= b.duration)
				{
					b.recoverSpriteRendererColor();
					b.renderer_list.Clear();
					b.original_color_list.Clear();
					// Clearing obj frees the transform for a new flash and makes IsHadBeenAttacked
					// false.
					b.obj = null;
					b.can_reuse = true;
				}
			}
		}
	}



	public class BeAttackedColorBean
	{
		public bool can_reuse;
		
		public Transform obj;
		public float timer;
		public float duration;
		
		public Color to_color;	
		public List<SpriteRenderer> renderer_list;
		public List<Color> original_color_list;

		public List<SpriteRenderer> alpha_render_list = null;
		public bool isNeedToInit = false;
		public bool isCanInit = true;//是否允许初始化

		/// <summary>
		/// Reuses the lists when they exist. At timer 0, the first setSpriteRendererColor call
		/// paints every collected renderer fully in to_color.
		/// </summary>
		public void init(Transform root, Color color, float duration)
		{
			if (null == renderer_list) {
				renderer_list = new List<SpriteRenderer>();
			}
			if (null == original_color_list) {
				original_color_list = new List<Color>();
			}
			can_reuse = false;
			
			renderer_list.Clear ();
			original_color_list.Clear ();
			
			timer = 0f;
			obj = root;
			to_color = color;
			this.duration = duration;

			getSpriteRendererAndColor(obj);
			setSpriteRendererColor(to_color);

		}

		/**
		 * 用来配合隐身使用
		 * */
		public void Init(Transform root)
		{
			// While SetSpriteRendererAlpha is in force, the re-scan is only flagged, and
			// RecoverAllSpriteRendererColor runs it later.
			if (!isCanInit) {
				isNeedToInit= true;
				return;
			}
			obj = root;
			alpha_render_list = new List<SpriteRenderer> ();
			original_color_list = new List<Color>();
			GetSpriteRenderAndColorAll (obj);
		}

		private void GetSpriteRenderAndColorAll(Transform transform)
		{
			// A node whose name matches these words is skipped together with its whole subtree.
			// alpha_render_list and original_color_list are filled in step, so index i pairs a
			// renderer with its colour.
			if (transform.name.Contains ("effect") || transform.name.Contains ("Effect") || transform.name.Contains("shadow") || transform.name.Contains("dialog")) {
				return;
			}
			SpriteRenderer alpha_render = transform.GetComponent<SpriteRenderer> ();
			if (null != alpha_render) {
				alpha_render_list.Add (alpha_render);
				original_color_list.Add (alpha_render.color);
			}
			if (transform.childCount == 0) {
				return;
			}
			for (int i = 0; i < transform.childCount; ++i) {
				GetSpriteRenderAndColorAll (transform.GetChild (i));
			}
		}

		private void getSpriteRendererAndColor(Transform transform)
		{
			// Unlike the alpha scan, this one also skips nodes named exactly hair or faceFeature,
			// with their subtrees.
			if(transform.name.Contains("effect")
			   || transform.name.Contains ("Effect")
			   || transform.name.Contains("shadow")
			   || transform.name.Contains("dialog")
			   || transform.name.Equals("hair")
			   || transform.name.Equals("faceFeature")
			){
				return;
			}
				
			SpriteRenderer sp = transform.GetComponent<SpriteRenderer>();

			if(null != sp )
			{
				renderer_list.Add(sp);
				original_color_list.Add(sp.color);
			}
			if(transform.childCount == 0)
			{
				return;
			}
			for(int i = 0; i < transform.childCount; ++i)
			{
				getSpriteRendererAndColor(transform.GetChild(i));
			}
		}
		
		public void setSpriteRendererColor(Color color)
		{
			for(int i = 0; i < renderer_list.Count; ++i)
			{
				SpriteRenderer sp = renderer_list[i];
				// The colour is taken from each renderer's own recorded colour, so differently
				// coloured parts each fade back to themselves.
				Color s_color = (original_color_list[i] - to_color) * (timer/duration) + to_color;
				if(null != sp)
				{
					
					sp.color = s_color;
				}
					
			}
		}

		//暂时是只给玩家角色使用，其他不要调用哦~
		public void SetSpriteRendererAlpha(float alpha)
		{
			// Blocks Init until RecoverAllSpriteRendererColor clears the flag; alpha is set on
			// each recorded colour, so the RGB values stay as recorded.
			isCanInit = false;
			for(int i = 0; i < alpha_render_list.Count; ++i)
			{
				SpriteRenderer sp = alpha_render_list[i];
				Color s_color = original_color_list[i];
				s_color.a = alpha;
				if(null != sp)
				{		
					sp.color = s_color;
				}	
			}
		}
		
		public void recoverSpriteRendererColor()
		{
			for(int i = 0; i < renderer_list.Count; ++i)
			{
				SpriteRenderer sp = renderer_list[i];
				Color s_color = original_color_list[i];
				if(null != sp)
				{
					
					sp.color = s_color;
				}
				
			}
			
			// BroadcastMessage calls any method of that name on components in obj's hierarchy, and
			// finding no receiver is not an error.
			if(obj != null)
			{
				//--变色后的策略
				obj.BroadcastMessage("RecoverAllSpriteRendererColor", SendMessageOptions.DontRequireReceiver);
			}
		}

		public void RecoverAllSpriteRendererColor()
		{
			// Init is allowed again, the colours are restored, and then a deferred Init runs.
			isCanInit = true;
			for(int i = 0; i < alpha_render_list.Count; ++i)
			{
				SpriteRenderer sp = alpha_render_list[i];
				Color s_color = original_color_list[i];
				if(null != sp)
				{				
					sp.color = s_color;
				}
			}
			if (isNeedToInit) {
				isNeedToInit = false;
				Init (obj);
			}
		}
	}
}
}
