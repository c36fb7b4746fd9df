/*
 * Locates the scene's UI controllers under this object by child path, sizes full-screen panels and
 * the UI camera to the screen relative to a 1920x1080 layout, and restyles every Text when the
 * game language changes. Awake collects the references, then calls Init, which resizes, subscribes
 * to GameLanguageChangeSub and applies the current language once. SpriteScale is a static helper
 * that TutorUI uses to fit icons into a square limit. OnDestroy removes the subscription.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Solvenex{
	public class UIMgr : MonoBehaviour,Observer {

		/// <summary>
		/// These fields are filled at runtime by Awake and kept out of Unity serialization, so no
		/// inspector value replaces them.
		/// </summary>
		[System.NonSerialized]
		public Camera uiCamera;

		[System.NonSerialized]
		public GameUI gameUI;
		[System.NonSerialized]
		public TipBoxMgr tipBoxMgr;
		[System.NonSerialized]
		public BloodEdg bloodEdg;
		[System.NonSerialized]
		public BossUICtrl bossUICtrl;

		[System.NonSerialized]
		public ReviveUI reviveUI;
		[System.NonSerialized]
		public Transform dialog_layer;
		[System.NonSerialized]
		public MoneyValueMgr moneyValueMgr;
		[System.NonSerialized]
		public StageName stageName;
		[System.NonSerialized]
		public PotionTipsMgr potionTipMgr;

		[System.NonSerialized]
		public Transform  gameUICanvas;
		[System.NonSerialized]
		public PauseMenu pauseMenu;
		[System.NonSerialized]
		public GameOverAnim gameOverAnim;
		[System.NonSerialized]
		public ClearOverAnim clearOverAnim;

		[System.NonSerialized]
		public ClearOverMenu clearOverMenu;
		[System.NonSerialized]
		public GameOverMenu gameOverMenu;
		[System.NonSerialized]
		public SettingUI settingUI;
		[System.NonSerialized]
		public SceneChange sceneChange;

		[System.NonSerialized]
		public RecordUI recordUI;
		[System.NonSerialized]
		public GeniusUI geniusUI;
		[System.NonSerialized]
		public LocalCoopUI localCoopUI;
		[System.NonSerialized]
		public LanCoopUI lanCoopUI;
		[System.NonSerialized]
		public MainMenu mainMenu;
		[System.NonSerialized]
		public ResolutionMgr resolutionMgr;
		[System.NonSerialized]
		public OffLineUI offLineUI;

		/// <summary>
		/// Tracks whether the application window has focus, updated by OnApplicationFocus.
		/// </summary>
		[System.NonSerialized]
		public bool isFocuse = true;

		/// <summary>
		/// Reference layout size that Init fits to the screen.
		/// </summary>
		private int ManualWidth = 1920;
		private int ManualHeight = 1080;

		/// <summary>
		/// Language last applied by ChangeLanguage; None means no language has been applied yet,
		/// which decides whether font sizes get rescaled.
		/// </summary>
		private GameLanguage lastLanguage = GameLanguage.None;


		/// <summary>
		/// Each child lookup is optional: a missing path leaves its field null and Awake goes on
		/// with the rest.
		/// </summary>
		void Awake()
		{
			// find all UI controller in scene UI
			if (null != transform.FindChild("UI_Camera")) {
				uiCamera = transform.FindChild("UI_Camera").GetComponent<Camera>();
			}

			if (null != transform.FindChild("GameUI_Canvas")) {
				gameUICanvas = transform.FindChild ("GameUI_Canvas");
			}

			if (null != transform.FindChild ("GameUI_Canvas/GameUI")) {
				gameUI = transform.FindChild ("GameUI_Canvas/GameUI").GetComponent<GameUI> ();
			}

			//增加新遮罩
			if (null != transform.FindChild ("GameUI_Canvas/BloodEdg")) {
				bloodEdg = transform.FindChild ("GameUI_Canvas/BloodEdg").GetComponent<BloodEdg> ();
			}

			if (null != transform.FindChild ("GameUI_Canvas/BossUI")) {
				bossUICtrl = transform.FindChild ("GameUI_Canvas/BossUI").GetComponent<BossUICtrl> ();
			}

			if (null != transform.FindChild ("GameUI_Canvas/ReviveUI")) {
				reviveUI = transform.FindChild ("GameUI_Canvas/ReviveUI").GetComponent<ReviveUI> ();
			}
			if (null != transform.FindChild ("GameUI_Canvas/GameUI/stage_name")) {
				stageName = transform.FindChild ("GameUI_Canvas/GameUI/stage_name").GetComponent<StageName> ();
			}
			if (null != transform.FindChild("Other_Canvas/Dialog")) {
				dialog_layer = transform.FindChild("Other_Canvas/Dialog");
			}

			if(null != transform.FindChild("Other_Canvas/PotionTipsMgr")){
				potionTipMgr = transform.FindChild("Other_Canvas/PotionTipsMgr").GetComponent<PotionTipsMgr>() ;
			}
			if(null != transform.FindChild("Other_Canvas/TipBoxMgr")){
				tipBoxMgr = transform.FindChild("Other_Canvas/TipBoxMgr").GetComponent<TipBoxMgr>() ;
			}

			if(null != transform.FindChild("Other_Canvas/MoneyValueMgr")){
				moneyValueMgr = transform.FindChild("Other_Canvas/MoneyValueMgr").GetComponent<MoneyValueMgr>() ;

			}

			if(null != transform.FindChild("Menu_Canvas/PauseMenu")) {
				pauseMenu = transform.FindChild("Menu_Canvas/PauseMenu").GetComponent<PauseMenu>();
			}

			if(null != transform.FindChild("Menu_Canvas/GameOverAnim")) {
				gameOverAnim = transform.FindChild("Menu_Canvas/GameOverAnim").GetComponent<GameOverAnim>();
			}

			if(null != transform.FindChild("Menu_Canvas/ClearOverAnim")) {
				clearOverAnim = transform.FindChild("Menu_Canvas/ClearOverAnim").GetComponent<ClearOverAnim>();
			}
				
			if(null != transform.FindChild("Menu_Canvas/GameOverMenu")) {
				gameOverMenu = transform.FindChild("Menu_Canvas/GameOverMenu").GetComponent<GameOverMenu>();
			}

			if(null != transform.FindChild("Menu_Canvas/ClearOverMenu")) {
				clearOverMenu = transform.FindChild("Menu_Canvas/ClearOverMenu").GetComponent<ClearOverMenu>();
			}


			if(null != transform.FindChild("Menu_Canvas/SettingUI")) {
				settingUI = transform.FindChild("Menu_Canvas/SettingUI").GetComponent<SettingUI>();
			}

			if(null != transform.FindChild("Forward_Canvas/SceneChangeAnim")) {
				sceneChange = transform.FindChild("Forward_Canvas/SceneChangeAnim").GetComponent<SceneChange>();
			}

			if(null != transform.FindChild("Record_Canvas/RecordUI")) {
				recordUI = transform.FindChild("Record_Canvas/RecordUI").GetComponent<RecordUI>();
			}

			if(null != transform.FindChild("Record_Canvas/GeniusUI")) {
				geniusUI = transform.FindChild("Record_Canvas/GeniusUI").GetComponent<GeniusUI>();
			}

			if(null != transform.FindChild("LocalCoopUI")) {
				localCoopUI = transform.FindChild("LocalCoopUI").GetComponent<LocalCoopUI>();
			}

			if(null != transform.FindChild("LanCoopUI")) {
				lanCoopUI = transform.FindChild("LanCoopUI").GetComponent<LanCoopUI>();
			}

			if(null != transform.FindChild("OffLineUI")) {
				offLineUI = transform.FindChild("OffLineUI").GetComponent<OffLineUI>();
			}

			if(null != transform.FindChild("MainMenu")) {
				mainMenu = transform.FindChild("MainMenu").GetComponent<MainMenu>();
			}

			// ResolutionMgr is read from this same object, not from a child.
			resolutionMgr = GetComponent<ResolutionMgr> ();

			//初始化摄像头位置
			Init();

		}

		/// <summary>
		/// Keeps the 1920x1080 reference and stretches one axis to the screen aspect. A 1920x1200
		/// screen is taller (0.625 &gt; 0.5625), so width stays 1920 and height becomes 1200; a
		/// 2560x1080 screen keeps height 1080 and widens to 2560. The UI camera's field of view is
		/// multiplied by height/1080, 1.11 in the first case and 1 in the second. Requires
		/// uiCamera, which is used without a null check.
		/// </summary>
		private void Init()
		{
			int height, width;

			if(Convert.ToSingle(Screen.height) / Screen.width > Convert.ToSingle(ManualHeight) / ManualWidth){
				height = Mathf.RoundToInt(Convert.ToSingle(ManualWidth) / Screen.width * Screen.height);
				width = ManualWidth;
			}
			else{
				height = ManualHeight;
				width = Mathf.RoundToInt(Convert.ToSingle(ManualHeight) / Screen.height * Screen.width);
			}

			float scale = Convert.ToSingle(height) / ManualHeight;
			uiCamera.fieldOfView = uiCamera.fieldOfView * scale;//按照2：1.78分辨率调整摄像机视角大小

			//调整新界面
			if(null != gameUI)
				gameUI.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);
			if (null != bloodEdg)
				bloodEdg.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);

			if (null != bossUICtrl)
				bossUICtrl.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);

			// For geniusUI only its bg child is resized, and that child must exist.
			if (null != geniusUI) {
				geniusUI.transform.FindChild ("bg").GetComponent<RectTransform>().sizeDelta = new Vector2 (width, height);
			}

			// Subscribing here lets later language changes reach onNotify; the direct
			// ChangeLanguage call covers the language already set.
			GameLanguageChangeSub.GetInstance().addObserver(this);
			ChangeLanguage();
		}

		/// <summary>
		/// Sets the image size so the sprite fits iconMaxSize while keeping its aspect ratio, or
		/// uses native size when neither side exceeds the limit. Very wide or very tall sprites
		/// (aspect above 2 or below 0.5) get a box 1.2 times larger: with limit 80, a 300x100
		/// sprite gives 96x32, a 100x300 one gives 32x96, and a 150x100 one gives 80x53.3.
		/// </summary>
		public static void SpriteScale(Image image,Sprite sprite ,int iconMaxSize){//缩放图片
			Rect spriteRect =sprite.rect ;
			if(spriteRect.width>iconMaxSize && spriteRect.height >iconMaxSize){
				float scale = spriteRect.width/spriteRect.height;
				if(scale > 1){
					if(scale>2){
						image.rectTransform.sizeDelta = new  Vector2 (iconMaxSize*1.2f ,iconMaxSize/scale*1.2f);
					}else{
						image.rectTransform.sizeDelta = new  Vector2 (iconMaxSize,iconMaxSize/scale);
					}

				}else if(scale <0.5){
					image.rectTransform.sizeDelta = new  Vector2 (iconMaxSize*scale*1.2f ,iconMaxSize*1.2f);
				}else{
					image.rectTransform.sizeDelta = new  Vector2 (iconMaxSize*scale ,iconMaxSize);
				}
			}else if(spriteRect.width>iconMaxSize){
				float scale = spriteRect.width/spriteRect.height;
				if(scale>2){
					image.rectTransform.sizeDelta = new  Vector2 (iconMaxSize*1.2f ,iconMaxSize/scale*1.2f);
				}else{
					image.rectTransform.sizeDelta = new  Vector2 (iconMaxSize,iconMaxSize/scale);
				}
			}else if(spriteRect.height >iconMaxSize){
				float scale = spriteRect.width/spriteRect.height;
				if(scale>2){
					image.rectTransform.sizeDelta = new  Vector2 (iconMaxSize*scale*1.2f ,iconMaxSize*1.2f);
				}else{
					image.rectTransform.sizeDelta = new  Vector2 (iconMaxSize*scale ,iconMaxSize);
				}
			}else{
				image.SetNativeSize();
			}
		}

		#region LanuageChange
		public void onNotify(ObEvent obEvent){
			ObEventType tempType = obEvent.type;
				switch(tempType){
			case ObEventType.GameLanguageChange:
				ChangeLanguage();
				break;
			}
		}

		private void ChangeLanguage(){
			// Passing true includes Text on inactive objects, so hidden panels are restyled too.
			Text[] allTexts = GetComponentsInChildren<Text>(true);
			for (int i = 0; i < allTexts.Length; i++)
			{
				// Sizes are only rescaled on a switch between languages, because each pass
				// multiplies or divides the current size. Chinese shrinks by 0.8 rounded up and
				// English divides by 0.8 rounded down: 27 becomes 22 and then 27 again. The first
				// English pass after None changes no size, while the first Chinese pass shrinks.
				switch (GameSettingMgr.singleton.language)
				{
					case GameLanguage.English:
						allTexts[i].fontStyle = FontStyle.Normal;
					if (lastLanguage != GameLanguage.English && lastLanguage != GameLanguage.None) {
						allTexts [i].fontSize = Mathf.FloorToInt (allTexts [i].fontSize / 0.8f);
						Outline outline = allTexts [i].GetComponent<Outline> ();
						if (outline != null) {
							outline.enabled = true;
						}
					}
						break;
					case GameLanguage.SimplifiedChinese:
						allTexts[i].fontStyle = FontStyle.Bold;
					if (lastLanguage != GameLanguage.SimplifiedChinese) {
						allTexts [i].fontSize = Mathf.CeilToInt (allTexts [i].fontSize * 0.8f);
						Outline outline = allTexts [i].GetComponent<Outline> ();
						if (outline != null) {
							outline.enabled = false;
						}
					}
						break;
				
				}
			}
			// Other languages change no Text but still become lastLanguage.
			lastLanguage = GameSettingMgr.singleton.language;
		}

		private void SetTextLanguage(){
		}
		#endregion LanuageChange


		void OnDestroy()
		{
			ClearSelfFromSub();
		}
		public void ClearSelfFromSub(){
			GameLanguageChangeSub.GetInstance ().removeObserver (this);
		}

		private void OnApplicationFocus(bool focusStatus)
		{
			isFocuse = focusStatus;
		}
	}
	
}
