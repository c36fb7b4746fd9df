/*
 * Makes a UI Text pulse while selected. BeSelected saves its color, switches to to_color and
 * starts the effect; Update fades alpha over a two-second cycle followed by a half-second pause;
 * HideSelected stops it and restores the saved color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
	public class TextColorTransition : MonoBehaviour
	{
		private float transparentTimer;
		private float transparentTime = 2f;
		private float waitTimer;
		private float waitTime = 0.5f;
		private bool isWait;
		private bool isShowEffect;
		
		private Text text;
		public Color to_color;
		private Color origin_color;
		private void Start()
		{
			this.text=this.GetComponent<Text>();
		}
		
		// Update is called once per frame
		private void Update ()
		{
			if (this.isShowEffect) {
				if (!this.isWait) {
					this.transparentTimer += RealTime.deltaTime;

					if (this.transparentTimer >= this.transparentTime) {
						this.transparentTimer = 0;
						this.isWait = true;
					}
					// Alpha is |cos(t/2·π)|+0.2: 1.2 at t=0, 0.2 at t=1, 1.2 again at t=2, so the
					// text dips once per cycle.
					float a = Mathf.Abs (Mathf.Cos (this.transparentTimer / this.transparentTime * 3.1415927f)) + 0.2f;
					Color color = this.text.color;
					color.a = a;
					this.text.color = color;
				} else {
					this.waitTimer += RealTime.deltaTime;

					if (this.waitTimer >= this.waitTime) {
						this.isWait = false;
						this.waitTimer = 0;
					}
				}
			}
		}
		
		public void HideSelected()
		{
			if(null==text)
			{
				this.text=this.GetComponent<Text>();
			}

			// A default color means BeSelected never ran, so the current color is kept.
			if (this.origin_color != default(Color))
				this.text.color = this.origin_color;			
			this.transparentTimer = 0f;
			this.isShowEffect = false;
		}
		
		public void BeSelected()
		{
			if(null==text)
			{
				this.text=this.GetComponent<Text>();
			}
			this.isShowEffect = true;
			this.origin_color = this.text.color;
			this.text.color = this.to_color;
			this.transparentTimer = 0f;
		}
	
	}

}
