/*
 * Runs timed animations on image-effect components attached to the same camera object: shake,
 * blur, motion blur, tilt-shift, twirl, screen fade, vignette and fisheye. Each effect has a
 * public starter that sets its flags, timer and component settings. Update then advances every
 * running effect each frame by Time.deltaTime. Awake caches the components, and most starters use
 * them directly, so the matching component must be present on this object.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Solvenex{
	public class CameraEffectCtrl : MonoBehaviour
	{
		#region 相机抖动效果
		private Vector3 shakePos=Vector3.zero;
		/// <summary>
		/// beforeShake_pos is the unshaken position. lastAfterShake_pos is what this script last
		/// wrote, so movement made elsewhere since then, such as CameraCtrl following, is added to
		/// the base instead of being undone by the shake.
		/// </summary>
		private Vector3 beforeShake_pos=Vector3.zero;
		private Vector3 lastAfterShake_pos=Vector3.zero;
		private bool isShake=false;
		private float shakeTimer;
		private float shakeAmount;
		#endregion


		#region 相机光效果
		private BlurOptimized blur;
		private bool isBlur;
		#endregion

		private CameraMotionBlur blurMotion;
		private bool isBlurMotion;
		private float blurMotion_timer;
		private TiltShift tiltShiftHdr;
		private bool isTiltShiftHdr;
		private float tiltShiftHdr_timer;

		private Twirl twirl;
		private bool isTwirl;
		private Vector2 twirl_radius;
		private float twirl_angle;
		private float twirl_duration;
		private float twirl_timer;

		private ScreenOverlay screenOverlay;//做渐入渐出效果
		private bool isScreenOverlay;//是否执行
		private bool isFadeIn;
		private float fade_timer;
		private float fade_duration;

		private VignetteAndChromaticAberration vignette; //(镜头边缘变黑色)dust mutant效果
		private bool isVignette;
		private float vignette_timer;
		private float vignette_duration;
		private float vignette_intensity;
		private bool vignette_isMutant;

		private Fisheye fishEye;//鱼眼效果
		private bool isFishEye;
		private bool fishEye_dir;
		void Awake(){
			blur=GetComponent<BlurOptimized>();
			blurMotion=GetComponent<CameraMotionBlur>();
			tiltShiftHdr=GetComponent<TiltShift>();
			twirl=GetComponent<Twirl>();
			screenOverlay=GetComponent<ScreenOverlay>();
			vignette=GetComponent<VignetteAndChromaticAberration>();
			fishEye=GetComponent<Fisheye>();
		}
		void Update ()
		{
			UpdateBlur();
			UpdateShake();
			UpdateTwirl();
			UpdateScreenOverlay();
			UpdateVignette();
			UpdateFishEye();
		}

		#region 摄像机抖动
		public void shakeCam(float shakeTime=0.15f,float amount=0.1f)
		{
			isShake=true;
			shakeTimer=shakeTime;
			shakeAmount=amount;
			beforeShake_pos=transform.localPosition;
			lastAfterShake_pos=transform.localPosition;
		}
		private bool UpdateShake(){
			if(isShake==false){
				return false;
			}
			beforeShake_pos+=transform.localPosition-lastAfterShake_pos;
			shakeTimer-=Time.deltaTime;
			// With deltaTime 0, as when paused, the current offset stays and the timer does not
			// advance.
			if(Time.deltaTime>0)
			{
				if(shakeTimer>0)
				{
					shakePos=Random.insideUnitCircle*shakeAmount;
					transform.localPosition=beforeShake_pos+shakePos;
				}
				else
				{
					isShake=false;
					transform.localPosition=beforeShake_pos;
				}
			}
			lastAfterShake_pos=transform.localPosition;
			return true;
		}
		#endregion

		#region 摄像机光效果
		public void blurCamera(bool isBlur){
			this.isBlur=isBlur;
			// Turning on restarts blurSize at 0. UpdateBlur grows it by 0.8 per second until it
			// passes 2, about 2.5 seconds, and the blur then stays on until this is called with
			// false.
			if(isBlur){
				blur.enabled=true;
				blur.blurIterations=1;
				blur.blurSize=0;
				blur.downsample=0;
			}else{
				blur.enabled=false;
			}
		}
		public void blurMotionCamera(float blurMotion_time){
			isBlurMotion=true;
			blurMotion_timer=blurMotion_time;
			if(null==blurMotion){
				blurMotion=GetComponent<CameraMotionBlur>();
			}
			blurMotion.enabled=true;
		}
		public void blurTiltShiftHdr(float blurTiltShiftHdr_time){
			isTiltShiftHdr=true;
			tiltShiftHdr_timer=blurTiltShiftHdr_time;
			tiltShiftHdr.enabled=true;
		}
		private void UpdateBlur(){
			if(isBlur){
				if(blur.blurSize>2){
					isBlur=false;
				}else{
					blur.blurSize+=Time.deltaTime*0.8f;
				}
			}
			if(isBlurMotion){
				blurMotion_timer-=Time.deltaTime;
				if(blurMotion_timer<0){
					isBlurMotion=false;
					blurMotion.enabled=false;
				}
			}
			
			if(isTiltShiftHdr){
				tiltShiftHdr_timer-=Time.deltaTime;
				if(tiltShiftHdr_timer<0){
					isTiltShiftHdr=false;
					tiltShiftHdr.enabled=false;
				}
			}
		}
		#endregion

		#region Twirl特效效果
		public void TwirlCamera(Vector2 center,Vector2 radius,float angle,float duration){
			// A twirl that is already running ignores new requests instead of restarting.
			if(isTwirl){
				return;
			}
			isTwirl=true;
			twirl.center=center;
			twirl_radius=radius;
			twirl_duration=duration;
			twirl_angle=angle;
			twirl_timer=0;
			twirl.enabled=true;
		}
		private void UpdateTwirl(){
			if(isTwirl==false){
				return;
			}
			// The radius ramps up along a quarter sine over the first 30% of the duration, holds,
			// and ramps down over the last 30%; at per=0.15 the factor is sin(π/4) ≈ 0.71. The
			// angle rises along one quarter sine to its full value at the end.
			float per=twirl_timer/twirl_duration;
			float sin=1.0f;
			if(per<0.3f){
				sin=Mathf.Sin((Mathf.PI/2.0f)*per/0.3f);
			}else if(per>0.7f){
				sin=Mathf.Sin(Mathf.PI/2.0f+(Mathf.PI/2.0f)*(per-0.7f)/0.3f);
			}else{
				sin=1.0f;
			}
			twirl.radius=twirl_radius*sin;
			twirl.angle=Mathf.Sin((Mathf.PI*0.5f)*per)*twirl_angle;
			twirl_timer+=Time.deltaTime;
			if(twirl_timer>twirl_duration){
				isTwirl=false;
				twirl.center=Vector2.zero;
				twirl.radius=Vector2.zero;
				twirl.angle=0;
				twirl.enabled=false;
			}
		}
		#endregion

		#region 加屏效果
		public void FadeInCamera(float duration){
			isScreenOverlay=true;
			isFadeIn=true;
			fade_timer=0;
			fade_duration=duration;
			screenOverlay.blendMode=ScreenOverlay.OverlayBlendMode.Multiply;
			screenOverlay.intensity=0;
			screenOverlay.texture=null;
			screenOverlay.enabled=true;
		}
		public void FadeOutCamera(float duration){
			isScreenOverlay=true;
			isFadeIn=false;
			fade_timer=0;
			fade_duration=duration;
			screenOverlay.blendMode=ScreenOverlay.OverlayBlendMode.Multiply;
			screenOverlay.intensity=2;
			screenOverlay.texture=null;
			screenOverlay.enabled=true;
		}
		/// <summary>
		/// Fade-in raises the Multiply overlay from 0 to 2 along a quarter sine and then disables
		/// it; halfway through a 1-second fade it is sin(π/4) * 2 ≈ 1.41. Fade-out runs from 2 down
		/// toward 0 and leaves the overlay enabled.
		/// </summary>
		private void UpdateScreenOverlay(){
			if(!isScreenOverlay){
				return;
			}
			float per=fade_timer/fade_duration;
			if(isFadeIn){
				screenOverlay.intensity=Mathf.Sin(Mathf.PI/2.0f*per)*2;
			}else{
				screenOverlay.intensity=Mathf.Sin(Mathf.PI/2.0f+Mathf.PI/2.0f*per)*2;
			}
			fade_timer+=Time.deltaTime;
			if(fade_timer>fade_duration){
				isScreenOverlay=false;
				if(isFadeIn){
					screenOverlay.enabled=false;
				}
			}
		}
		#endregion

		#region 镜头边缘变黑色
		public void vignetteCamera(float intensity,float duration,bool isMutant){
			if(isVignette){
				return;
			}
			isVignette=true;
			vignette_timer=0;
			vignette_duration=duration;
			vignette_intensity=intensity;
			vignette_isMutant=isMutant;
			vignette.enabled=true;
		}
		private void UpdateVignette(){
			if(!isVignette){
				return;
			}
			// Mutant mode starts at 1 + intensity and falls along a cosine toward 1. Otherwise it
			// rises from 1 to 1 + intensity at the midpoint and back, so intensity 0.5 peaks at
			// 1.5. At the end the value resets to 1.
			float per=vignette_timer/vignette_duration;
			float inten=1.0f;
			if(vignette_isMutant==true){
				inten+=Mathf.Cos(Mathf.PI/2.0f*per)*vignette_intensity;
			}else{
				inten+=Mathf.Sin(Mathf.PI*per)*vignette_intensity;
			}
			vignette.intensity=inten;
			vignette_timer+=Time.deltaTime;
			if(vignette_timer>vignette_duration){
				isVignette=false;
				vignette.intensity=1.0f;
			}
		}
		#endregion

		#region 镜头鱼眼效果
		public void FishEyeCamera(bool isFish){
			isFishEye=isFish;
			if(isFish==true){
				fishEye.enabled=true;
				fishEye.strengthX=0;
				fishEye.strengthY=0;
				fishEye_dir=true;
			}else{
				fishEye.enabled=false;
			}
		}
		private void UpdateFishEye(){
			if(isFishEye==false){
				return;
			}
			// strengthX swings between about -0.1 and 0.1 at 0.1 per second, with strengthY moving
			// opposite, and flips direction past either bound. The swing continues until
			// FishEyeCamera(false).
			if(fishEye.strengthX>0.1f){
				fishEye_dir=false;
			}else if(fishEye.strengthX<-0.1f){
				fishEye_dir=true;
			}
			if(fishEye_dir==true){
				fishEye.strengthX+=Time.deltaTime*0.1f;
				fishEye.strengthY-=Time.deltaTime*0.1f;
			}else{
				fishEye.strengthX-=Time.deltaTime*0.1f;
				fishEye.strengthY+=Time.deltaTime*0.1f;
			}
		}
		#endregion
	}

}
