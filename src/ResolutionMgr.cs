using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

namespace Solvenex
{
	/// <summary>
	/// Holds the windowed presets and applies them. Index 0 means fullscreen fitted to 16:9; every
	/// other index is a windowed preset.
	/// </summary>
	public class ResolutionMgr : MonoBehaviour
	{
		public static ResolutionMgr Instance;
		
		/// <summary>
		/// Ordered from largest to smallest. The scans that take the first preset smaller than the
		/// display rely on this order to get the largest one that fits.
		/// </summary>
		private List<Vector2> resolution_list;
		
		//// Assuming the theoretical width and height you originally set up for your images.
		private static float targetAspectRatio = (float)16.0 / (float)9.0;
		//Generally, to get the device's physical pixel dimensions, you read the current resolution
		//when the game starts in fullscreen mode (this will always return the native resolution).
		private Resolution disPlayResolution;
		/// <summary>
		/// Set only when StartRoutine finishes and stays 0 until then.
		/// </summary>
		private float screenAspect;
		private Coroutine resizeWatcher;
		
		void Awake()
		{
			ResolutionMgr.Instance = this;
			this.Init();
		}
		
		void Start()
		{
			this.StartCoroutine(this.StartRoutine());
		}
		
		/// <summary>
		/// Off macOS, when launched fullscreen, it drops to windowed to read the desktop size, then
		/// restores fullscreen at the size read beforehand.
		/// </summary>
		IEnumerator StartRoutine()
		{
			if (Application.platform == RuntimePlatform.OSXPlayer)
			{
				disPlayResolution = Screen.currentResolution;
			}
			else
			{
				if (Screen.fullScreen)
				{
					// not reliable at app launch time: 
					Resolution r = Screen.currentResolution;
					Screen.fullScreen = false; // we assume initial position is 0,0 
					yield return null;// need to wait a frame or two
					yield return null; // need to wait a frame or two
					disPlayResolution = Screen.currentResolution;
					Screen.SetResolution(r.width, r.height, true);
					yield return null;
				}
				else
				{
					disPlayResolution = Screen.currentResolution;
				}
			}
			// Example: a 2560x1080 display gives about 2.37, which is wider than 16:9 (about
			// 1.78).
			screenAspect = (float)disPlayResolution.width / (float)disPlayResolution.height;
		}

		void Init()
		{			
			// Entries 0 and 1 are both 1920x1080. SetResolution computes the size for index 0
			// instead of reading it, so windowed 1920x1080 is index 1.
			this.resolution_list=new List<Vector2>();
			Vector2 v=new Vector2(1920,1080);
			this.resolution_list.Add(v);
			v=new Vector2(1920,1080);
			this.resolution_list.Add(v);
			v=new Vector2(1600,900);
			this.resolution_list.Add(v);
			v=new Vector2(1280,720);
			this.resolution_list.Add(v);
			v=new Vector2(960,540);
			this.resolution_list.Add(v);
			v=new Vector2(640,360);
			this.resolution_list.Add(v);
		}
		
		// Call this on the start of the game to set the appropriate resolution settings.
		public void SetResolution(int index)
		{
			bool isFullScrean=false;
			if(index==0)
			{
				isFullScrean=true;
			}
			// Read before SetResolution changes Screen.fullScreen, so it reflects the mode being
			// left.
			bool fullscreen2windowed = (Screen.fullScreen && isFullScrean == false);
			
			Vector2 resolution=new Vector2();
			if(index==0)//full
			{
				// Example: 2560x1080 takes the other branch, giving 1920x1080. 1280x1024 takes this
				// branch, giving 1280x720.
				if (this.screenAspect < ResolutionMgr.targetAspectRatio)
				{
					// letterbox ： height 
					resolution.y = Mathf.RoundToInt(disPlayResolution.width/ResolutionMgr.targetAspectRatio	);
					resolution.x = disPlayResolution.width;
				}
				else
				{
					// pillarbox : width
					resolution.y = disPlayResolution.height;
					resolution.x = Mathf.RoundToInt(ResolutionMgr.targetAspectRatio * disPlayResolution.height);
				}
				// x and y are already near 16:9, so a display larger than 1920x1080 ends at about
				// 1920x1080.
				if(resolution.x>1920)
				{
					resolution.x=1920;
				}
				if(resolution.y>1080)
				{
					resolution.y=1080;
				}
				
				Screen.SetResolution((int)resolution.x , (int)resolution.y , isFullScrean);
			}
			else
			{
				if (Application.platform == RuntimePlatform.OSXPlayer)
				{
					 resolution= this.resolution_list[index];
					// A preset that is too big in either dimension falls back to the first preset
					// strictly smaller in both. If none is smaller, nothing is applied.
					if(resolution.x>disPlayResolution.width||resolution.y>disPlayResolution.height)
					{
						foreach(Vector2 v in this.resolution_list)
						{
							if(v.x<(disPlayResolution.width)&&v.y<disPlayResolution.height)
							{
								resolution=v;
								Screen.SetResolution((int)v.x , (int)v.y , isFullScrean);
								break;
							}
						}
					}
					else
					{
						Screen.SetResolution((int)resolution.x , (int)resolution.y , isFullScrean);
					}

				}
				else if( Application.platform == RuntimePlatform.WindowsPlayer)
				{
					 resolution= this.resolution_list[index];
					Screen.SetResolution((int)resolution.x , (int)resolution.y , false);
				}
			}
						
			if (Application.platform == RuntimePlatform.OSXPlayer)
			{
				if (this.resizeWatcher != null)
					StopCoroutine(this.resizeWatcher);
                if(fullscreen2windowed)
				this.resizeWatcher = StartCoroutine(this.SetResolutionAfterResizeTimer(resolution));
			}
			
		}
		
		IEnumerator SetResolutionTimer(int index)
		{
			bool isFullScrean=false;
			if(index==0)
			{
				isFullScrean=true;
			}
			bool fullscreen2windowed = (Screen.fullScreen && isFullScrean == false);
			
       		 // wait for a few frames so that unity has enough time to change internal screen width/height
     		// that information is needed for our calculations below
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			
			Vector2 resolution=new Vector2();
			if(index==0)//full
			{
				if (Convert.ToSingle(Screen.height) / Screen.width > ResolutionMgr.targetAspectRatio)
				{
					// pillarbox ： height 
					resolution.y = Mathf.RoundToInt(Screen.width/ResolutionMgr.targetAspectRatio	);
					resolution.x = Screen.width;
				}
				else
				{
					// letterbox : width
					resolution.y = Screen.height;
					resolution.x = Mathf.RoundToInt(ResolutionMgr.targetAspectRatio * Screen.height);
				}
				if(resolution.x>1920)
				{
					resolution.x=1920;
				}
				if(resolution.y>1080)
				{
					resolution.y=1080;
				}
				
				Screen.SetResolution((int)resolution.x , (int)resolution.y , true);
			}
			else
			{
				 resolution= this.resolution_list[index];
				Screen.SetResolution((int)resolution.x , (int)resolution.y , false );
			}
			UnityEngine.Debug.Log(string.Concat(resolution,",",index));
			
			// wait another few frames so that the width and height have actually changed.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			
			if (Application.platform == RuntimePlatform.OSXPlayer)
			{

				SetResolutionAfterResize(fullscreen2windowed,resolution);
			}
			
		}
		
		// This code is required for OS X arround changing between windowed mode and fullscreen at runtime
		private void SetResolutionAfterResize(bool fullscreen2windowed,Vector2 resolution)
		{
			if (this.resizeWatcher != null)
				StopCoroutine(this.resizeWatcher);
			if (fullscreen2windowed)
				this.resizeWatcher = StartCoroutine(this.SetResolutionAfterResizeTimer(resolution));
		}

		// This code is required for OS X arround changing between windowed mode and fullscreen at runtime
		private IEnumerator SetResolutionAfterResizeTimer(Vector2 resolution)
		{
			// timeout when resize does not happen
			int maxTime = 5;
			float time = Time.time;
			// These two frames let the requested size take effect first, so it is not itself read
			// as a later resize.
			yield return null;
			yield return null;
			int lastW = (int)resolution.x;
			int lastH = (int)resolution.y;

			while ((Time.time - time) < maxTime)
			{
				if (lastW != Screen.width || lastH != Screen.height)
				{
					// resize happened, set the wanted resolution again
					Screen.SetResolution((int)resolution.x, (int)resolution.y, Screen.fullScreen);
					yield break;
				}
				else
				{
					// try next frame
					yield return null;
				}
			}
		}
		
		/// <summary>
		/// Acts only on the first game. Windows gets fitted fullscreen; macOS gets the largest
		/// windowed preset smaller than the display.
		/// </summary>
		public void ChangeToBestResolution()
		{			
			if (GameDataPersistance.GetIsFirstGame())
			{
				if (Application.platform == RuntimePlatform.WindowsPlayer)
				{
					this.SetResolution(0);
				}
				else if (Application.platform == RuntimePlatform.OSXPlayer)//this is for resolution initial
				{                       
					StartCoroutine(this.ChangeToBestResolutionTimer());
				}
				
			}
		}
		
		private IEnumerator ChangeToBestResolutionTimer()
		{
			// wait for a few frames so that unity has enough time to change internal screen width/height
     		// that information is needed for our calculations below
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			
			foreach(Vector2 v in this.resolution_list)
			{
				if(v.x<(disPlayResolution.width)&&v.y<disPlayResolution.height)
				{
					Screen.SetResolution((int)v.x , (int)v.y , false );
					// Passed as true so the resize watcher always runs after this switch to
					// windowed.
					this.SetResolutionAfterResize(true,v);
					break;
				}
			}
			
		}
	}
}
