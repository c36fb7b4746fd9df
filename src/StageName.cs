/*
 * Shows a stage title on a UI Text by fading its alpha in and out along a sine curve, pausing at
 * full opacity halfway through. UpdateStageName sets the text and starts the fade coroutine;
 * HideStageName sets a flag that the coroutine checks every frame to clear the alpha and stop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
namespace Solvenex
{
	public class StageName : MonoBehaviour {
		private Text stageText;
		/// <summary>
		/// Total time of the fade in plus the fade out, in seconds. stayTime is the hold at full
		/// opacity.
		/// </summary>
		float fadeOutTime = 1.0f;

		float stayTime = 2f;

		[SerializeField]
		public DictionaryOfGameLanguageAndString start_stage_name;

		private bool isHide=false;
		// Use this for initialization
		void Start () {
			stageText = GetComponent<Text> ();
		}

		public void UpdateStageName(string stageName)
		{
			// Clears the hide flag so the new fade is not cut short by an earlier HideStageName.
			isHide = false;
			stageText.text = stageName;
			StartCoroutine (ShowStageName ());
		}
		public void HideStageName()
		{
			isHide = true;
			Color c = stageText.color;
			c.a = 0;
			stageText.color = c;
		}
		IEnumerator ShowStageName () {

			float fadeOutTimer = 0;
			float stayTimer = 0;

			bool isStay = false;

			while (true) {



				if(isHide)
				{
					Color c = stageText.color;
					c.a = 0.0f;
					stageText.color = c;
					break;
				}
				if (!isStay) {

					fadeOutTimer += Time.deltaTime;

                    // At the midpoint the alpha is sin(0.5π) = 1, so the fade pauses there. The
                    // stayTimer == 0 check allows only one pause, because stayTimer is never
                    // reset.
                    if (fadeOutTimer >= fadeOutTime / 2 && stayTimer == 0)
                    {
						isStay = true;
					}

					if (fadeOutTimer >= fadeOutTime) {

						Color c = stageText.color;
						c.a = 0.0f;
						stageText.color = c;

						break;
					}

					// Example: at 0.25 s of 1 s, the alpha is sin(0.25π) ≈ 0.71; at 1 s it returns
					// to 0.
					float alpha = Mathf.Sin(fadeOutTimer / fadeOutTime * Mathf.PI);
					Color color = stageText.color;
					color.a = alpha;
					stageText.color = color;
				}else{
					stayTimer += Time.deltaTime;
					if (stayTimer >= stayTime) {

						isStay = false;
					}
				}
				yield return new WaitForEndOfFrame ();
			}


		}
	}
}
