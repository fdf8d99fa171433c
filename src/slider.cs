/*
 * Runs the orrery's on-screen controls and its simulated clock, sharing static state with other
 * scripts such as rotate. Update moves the static date now forward by daysPerSecond each frame and
 * fades the GUI in on input or out after idling. OnGUI draws the speed slider, the date buttons,
 * the settings toggles and the first-launch popup, and it writes every setting to PlayerPrefs. The
 * Today button only records a request in setrot and newnow. The next Update carries out the jump
 * and puts its size into off for one frame.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class slider : MonoBehaviour {
	public GUISkin mySkin;
	public GUISkin mySkin2;
	[NonSerialized]
	public static DateTime now = DateTime.UtcNow;
	[NonSerialized]
	public static DateTime newnow;
	[NonSerialized]
	public static float daysPerSecond = 10;
	[NonSerialized]
	public static float slider_real = 10;
	public bool alphaWait = false;
	public GameObject mercury;
	public GameObject venus;
	public GameObject earth;
	public GameObject moon;
	public GameObject mars;
	public GameObject jupiter;
	public GameObject saturn;
	public GameObject uranus;
	public GameObject neptune;
	public GameObject roids1;
	public GameObject roids2;
	public GameObject np;
	public GameObject all;
	public GameObject flare;
	public GameObject music;
	public Texture btnTexture;
	public Texture btnTexture2;
	[NonSerialized]
	public static string days=" days per second";
	[NonSerialized]
	public static bool open=false;
	[NonSerialized]
	public static bool hidden=false;
	[NonSerialized]
	public static bool showSettings=false;
	[NonSerialized]
	public static bool hasTrails=false;
	[NonSerialized]
	public static bool hasAsteroids=true;
	[NonSerialized]
	public static bool hasSound=false;
	[NonSerialized]
	public static bool hasQuality=false;
	[NonSerialized]
	public static bool hasMesh=true;
	[NonSerialized]
	public static bool hasLens=true;
	[NonSerialized]
	public static bool firstLaunch=true;
	[NonSerialized]
	public static bool showPopupWindow=true;
	public float fadeSpeed = 0.5f;
	[NonSerialized]
	public static float alpha=1f;
	/// <summary>
	/// Days skipped by a Today jump, set only on the frame of the jump and zero on every other
	/// frame.
	/// </summary>
	[NonSerialized]
	public static float off=0f;
	[NonSerialized]
	public static int popWidth=320;
	[NonSerialized]
	public static int popHeight=230;
	[NonSerialized]
	public static int popBtnSpace=65;
	[NonSerialized]
	public static int popBtnWidth=200;
	[NonSerialized]
	public static int popBtnHeight=42;
	[NonSerialized]
	public static int popOff=20;
	[NonSerialized]
	public static int xBtnSize=30;
	[NonSerialized]
	public static int xBtnOffTop=24;
	[NonSerialized]
	public static int xBtnOffLeft=13;
	/// <summary>
	/// +1 fades the GUI in and -1 fades it out; alpha moves by fadeDir*fadeSpeed*deltaTime, so at
	/// 0.5 a full fade takes two seconds.
	/// </summary>
	private int fadeDir = -1;
	/// <summary>
	/// Seconds without user activity; after 8 the GUI fades out.
	/// </summary>
	private float idle = 0;
	private bool down = false; 
	private GUISkin skin;
	[NonSerialized]
	public static string lang="English";
	[NonSerialized]
	public static bool setrot=false;
	[NonSerialized]
	public static bool skiptrails=false;

	/// <summary>
	/// Draws the inside of the popup window. Both the OK button and the close button clear
	/// showPopupWindow and firstLaunch, and firstLaunch is saved under "first", so the popup does
	/// not come back on later launches.
	/// </summary>
	public virtual void DoPopup()
	{
		if(GUI.Button(new Rect(popWidth/2f-popBtnWidth/2f,popHeight-popBtnSpace,popBtnWidth,popBtnHeight),"OK")){
			showPopupWindow=false;
			firstLaunch=false;
		}
		if(GUI.Button(new Rect(popWidth-xBtnSize-xBtnOffLeft,xBtnOffTop,xBtnSize,xBtnSize),string.Empty,GUI.skin.GetStyle("xButton"))){
			showPopupWindow=false;
			firstLaunch=false;
		}
		string hint = "Double-tap celestial bodies to focus on them - again for information.";
		if(lang=="German")hint="Doppel-Tippen Sie auf Himmelskörper um sie zu fokussieren - nochmals für Informationen.";
		GUI.backgroundColor = Color.clear;
		GUI.Label(new Rect(popOff,popOff/1.5f,popWidth-popOff*2,popHeight-popOff*2),hint);
		GUI.contentColor = Color.gray;
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.Label(new Rect(xBtnOffTop,xBtnOffTop/2,popWidth,popBtnHeight),"ORRERY");

	}

	public virtual void OnGUI(){				
		lang = Application.systemLanguage.ToString();	
		if(lang=="de")lang="German";
		int space=5;
		int leftspace=10;
		int pwSpace = 10;
		int r = 80;
		int iconSize = 24;
		int h = 42;
		//Menu
		int toggleHeight=26;
		int toggleWidth=155;
		int dateWidth=155;
		int labelWidth = 250;
		int width = Screen.width;
		int height = Screen.height;
		// These sizes are reset on every call before they may be doubled below, so the doubling
		// never builds up from frame to frame.
		popWidth=320;
		popHeight=230;
		popBtnSpace=65;
		popBtnWidth=275;
		popBtnHeight=42;
		popOff=30;
		xBtnSize=30;
		xBtnOffTop=24;
		xBtnOffLeft=13;
		toggleWidth=170;
		// Screens with 921600 pixels or more use the second skin and have every size doubled.
		if(Screen.width*Screen.height<921600){
			GUI.skin = mySkin;
			skin = mySkin;
		}else{
			GUI.skin = mySkin2;
			skin = mySkin2;	
			space*=2;
			iconSize*=2;
			h*=2;
			leftspace*=2;
			toggleWidth*=2;
			dateWidth*=2;
			toggleHeight*=2;
			pwSpace*=2;
			r*=2;
			labelWidth*=2;
			popWidth*=2;popHeight*=2;popBtnWidth*=2;popBtnHeight*=2;popBtnSpace*=2;popOff*=2;xBtnSize*=2;xBtnOffTop*=2;xBtnOffLeft*=2;
		}
				
		// While the popup is shown, the fade step is skipped and alpha stays where it is.
		if (showPopupWindow && firstLaunch)GUI.Window (1, new Rect (Screen.width / 2f - popWidth / 2f, Screen.height / 2f - popHeight / 2f, popWidth, popHeight), id => DoPopup(), string.Empty);
		else{
			alpha += fadeDir * fadeSpeed * Time.deltaTime;
			alpha = Mathf.Clamp01 (alpha);
		}
		
		Color col = GUI.color;
		col.a = alpha;
		GUI.color = col;
		// Mouse down and up are consumed while the GUI is partway through a fade, so none of the
		// controls drawn below react to clicks then.
		if(alpha!=0 && alpha!=1){
			Event e = Event.current;
			switch (e.type)
			{
			case EventType.MouseDown:
				e.Use();
				break;
			case EventType.MouseUp:
				e.Use();
				break;
			}	
		}
		Rect sliderArea = new Rect (leftspace, height-h-pwSpace, width-leftspace*2, height-pwSpace);
		GUI.depth=999;
		GUI.skin.label.alignment=TextAnchor.MiddleCenter;
		string unit=" days/second";
		if(daysPerSecond==1)unit=" day/second";
		if(lang=="German"){unit=" Tage/Sekunde"; if(daysPerSecond==1)unit=" Tag/Sekunde";}
		if(daysPerSecond!=0)GUI.Label(new Rect(width/2f - labelWidth/2f, height-h*2-pwSpace*2, labelWidth,h),(Mathf.Round(daysPerSecond*100)/100)+unit);
		GUILayout.BeginArea (sliderArea);
		float previous = slider_real;
		// The slider ranges from 0 to 191.2, and 19.12² is about 365.6, so the far right end
		// reaches the 365 cap.
		slider_real = GUI.HorizontalSlider (new Rect (0, 0, width-leftspace*2, h), slider_real, 0.0f, 191.2f, skin.GetStyle("musicSlider"), skin.GetStyle("onOffSliderThumb"));
		// A move is undone unless the GUI is fully visible, so a faded slider cannot change the
		// speed.
		if(alpha != 1)slider_real=previous;
		// Quadratic mapping: slider_real 10 gives 1 day per second, and slider_real 50 gives 25.
		daysPerSecond = slider_real/10*slider_real/10;
		if(daysPerSecond>365)daysPerSecond=365;
		GUILayout.EndArea(); 
		
		if (showSettings) {
			GUI.Label(new Rect(leftspace,pwSpace+h+space,toggleWidth+leftspace,h+toggleHeight*5+pwSpace*5),"");			
			GUILayout.BeginArea(new Rect(leftspace,h*2+pwSpace*2,leftspace+toggleWidth,r+toggleHeight*5));
			hasQuality = GUI.Toggle(new Rect(0,0,toggleWidth,toggleHeight), hasQuality, (lang!="German")?"High quality":"Hohe Qualität");
			hasSound = GUI.Toggle(new Rect(0,toggleHeight+pwSpace,toggleWidth,toggleHeight), hasSound, (lang!="German")?"Play music":"Spiele Musik");
			hasAsteroids = GUI.Toggle(new Rect(0,toggleHeight*2+pwSpace*2,toggleWidth,toggleHeight), hasAsteroids, (lang!="German")?"Show asteroids":"Zeige Asteroiden");
			hasTrails = GUI.Toggle(new Rect(0,toggleHeight*3+pwSpace*3,toggleWidth,toggleHeight), hasTrails, (lang!="German")?"Show trails":"Zeige Bahnen");
			hasMesh = GUI.Toggle(new Rect(0,toggleHeight*4+pwSpace*4,toggleWidth,toggleHeight), hasMesh, (lang!="German")?"Show mechanism":"Zeige Mechanik");
			// The lens flare toggle is drawn only when the screen is taller than 320 pixels.
			if(Screen.height>320)hasLens = GUI.Toggle(new Rect(0,toggleHeight*5+pwSpace*5,toggleWidth,toggleHeight), hasLens, (lang!="German")?"Show lens flare":"Zeige Lens Flare");
			GUILayout.EndArea();
		}

		// Sends the current simulated date as a getDate message to np's dp component's object and
		// its children.
		if(GUI.Button(new Rect(width-dateWidth-leftspace,pwSpace,dateWidth,h),now.ToString("MM/dd/yyyy"))){
			var control = np.GetComponent("dp");
			control.BroadcastMessage("getDate",now);
		}

		// GUI.Button is evaluated first, so a click is taken even when alpha is below 1, but
		// setIndex 10 is sent only when alpha is 1.
		if(GUI.Button(new Rect(width-leftspace-h,pwSpace+h+space,h,h),string.Empty) && alpha == 1){
			var control = GetComponent("zCombo");
			control.BroadcastMessage("setIndex",10);
		}

		// Today is greyed out when the simulated date already matches today's UTC date.
		// GUI.enabled is turned back on right after the button.
		if(now.Year==DateTime.UtcNow.Year)
			if(now.Month==DateTime.UtcNow.Month)
				if(now.Day==DateTime.UtcNow.Day)GUI.enabled=false;
			
		// Only records the request; Update reads setrot on its next run and performs the jump.
		if(GUI.Button(new Rect(width-dateWidth-leftspace,pwSpace+h+space,dateWidth-h-space,h),(lang!="German")? "Today":"Heute")){
			setrot=true;
			newnow=DateTime.UtcNow;
		}
		GUI.enabled=true;
		GUI.DrawTexture(new Rect(width-leftspace-h+(h-iconSize)/2.2f,pwSpace+h+space+(h-iconSize)/2.2f, iconSize, iconSize),btnTexture, ScaleMode.ScaleToFit, true);

		if(GUI.Button(new Rect(leftspace,pwSpace+h+space,h,h),string.Empty))showSettings=!showSettings;
		GUI.DrawTexture(new Rect(leftspace+(h-iconSize)/2.2f,pwSpace+h+space+(h-iconSize)/2.2f, iconSize, iconSize),btnTexture2, ScaleMode.ScaleToFit, true);
		((TrailRenderer)mercury.GetComponent(typeof(TrailRenderer))).enabled = hasTrails;
		((TrailRenderer)venus.GetComponent(typeof(TrailRenderer))).enabled = hasTrails;
		((TrailRenderer)earth.GetComponent(typeof(TrailRenderer))).enabled = hasTrails;
		((TrailRenderer)moon.GetComponent(typeof(TrailRenderer))).enabled = hasTrails;
		((TrailRenderer)mars.GetComponent(typeof(TrailRenderer))).enabled = hasTrails;
		((TrailRenderer)jupiter.GetComponent(typeof(TrailRenderer))).enabled = hasTrails;
		((TrailRenderer)saturn.GetComponent(typeof(TrailRenderer))).enabled = hasTrails;
		((TrailRenderer)uranus.GetComponent(typeof(TrailRenderer))).enabled = hasTrails;
		((TrailRenderer)neptune.GetComponent(typeof(TrailRenderer))).enabled = hasTrails;
		
		// Walk all child renderers only when the flag changes; meshShown starts true to match the
		// default.
		if(hasMesh!=meshShown){
			Component[] renderers = all.GetComponentsInChildren(typeof(Renderer));
			foreach(Component child in renderers){
				((Renderer)child).enabled = hasMesh;
			}
		}
		meshShown = hasMesh;
				
		// The settings are saved on every GUI event and again in OnApplicationQuit.
		PlayerPrefs.SetInt("trails",(hasTrails)? 1:0);
		PlayerPrefs.SetInt("asteroids",(hasAsteroids)? 1:0);
		PlayerPrefs.SetInt("sound",(hasSound)? 1:0);
		PlayerPrefs.SetInt("quality",(hasQuality)? 1:0);
		PlayerPrefs.SetInt("mesh",(hasMesh)? 1:0);
		PlayerPrefs.SetInt("lens",(hasLens)? 1:0);
		PlayerPrefs.SetInt("first",(firstLaunch)? 1:0);
						
	}
	

	private bool meshShown = true;
	
	public virtual void OnApplicationPause(){

	}
	
	public virtual void fadeIn(){
		fadeDir=1;
	}
	
	/// <summary>
	/// Coroutine that waits two seconds and then starts a fade out, unless down is set.
	/// </summary>
	public virtual IEnumerator fadeOut(){
		yield return new WaitForSeconds(2);
		if(!down)fadeDir=-1;
	}
	
	public virtual void Awake () {
		

		
	}
	
	/// <summary>
	/// Defaults apply when a key is missing: trails off, asteroids off, sound on, quality off,
	/// mechanism on, lens on, first launch true. Setting alpha to 0 makes the GUI start out
	/// invisible.
	/// </summary>
	public virtual void Start () {
		((AudioSource)music.GetComponent(typeof(AudioSource))).volume=1;
		Application.targetFrameRate = 30;
		alpha = 0;
		hasTrails = PlayerPrefs.GetInt("trails",0)==1;
		hasAsteroids = PlayerPrefs.GetInt("asteroids",0)==1;
		hasSound = PlayerPrefs.GetInt("sound",1)==1;
		hasQuality = PlayerPrefs.GetInt("quality",0)==1;
		hasMesh = PlayerPrefs.GetInt("mesh",1)==1;
		hasLens = PlayerPrefs.GetInt("lens",1)==1;
		firstLaunch = PlayerPrefs.GetInt("first",1)==1;
	}
	
	public virtual void OnApplicationQuit(){

		PlayerPrefs.SetInt("trails",(hasTrails)? 1:0);
		PlayerPrefs.SetInt("asteroids",(hasAsteroids)? 1:0);
		PlayerPrefs.SetInt("sound",(hasSound)? 1:0);
		PlayerPrefs.SetInt("quality",(hasQuality)? 1:0);
		PlayerPrefs.SetInt("mesh",(hasMesh)? 1:0);
		PlayerPrefs.SetInt("lens",(hasLens)? 1:0);
		PlayerPrefs.SetInt("first",(firstLaunch)? 1:0);		
	}

	public virtual void Update () {
		
		// Cleared every frame and set again only on the frame of a date jump.
		skiptrails=false;

		// The quality level is set again on every frame, to level 3 or level 0.
		if(hasQuality){
			QualitySettings.SetQualityLevel(3,true);
		}else{
			QualitySettings.SetQualityLevel(0,true);
		}
		if(hasAsteroids){
			roids1.SetActive(true);roids2.SetActive(true);
		}else{
			roids1.SetActive(false);roids2.SetActive(false);
		}

		if(hasSound){
			// The volume rises at 0.3 per second and falls at 0.5 per second, so turning music on
			// takes about 3.3 seconds to reach full volume.
			if(AudioListener.volume<1)AudioListener.volume+=0.3f*Time.deltaTime;
		}else{
			if(AudioListener.volume>0)AudioListener.volume-=0.5f*Time.deltaTime;
					
		}
				
		flare.SetActive(hasLens);
		
		if(!hidden){
			if(Input.GetKeyDown(KeyCode.Escape)){
				Application.Quit();
			}
		}
		
		// Any press, held mouse button, active control, pending jump or open flag resets the idle
		// timer and fades the GUI in; while hidden, nothing does.
		if(!hidden && (setrot || Input.GetMouseButton(0) || Input.GetMouseButton(1) || GUIUtility.hotControl!=0 || open || Input.GetKeyDown(KeyCode.Menu))){
			idle=0;
			fadeDir=1;
		}else{
			idle+=Time.deltaTime;
		}
				
		// This check comes after the activity check, so hidden always wins and the GUI fades out.
		if(idle>8 || hidden)fadeDir=-1;

		// Once the year reaches 9999, the date is pinned instead of advanced, because
		// DateTime.AddSeconds throws when the result would go past DateTime.MaxValue.
		if(now.Year==9999){
			now = new DateTime(9999,12,31);
			now = now.ToUniversalTime();
		}else now = now.AddSeconds(daysPerSecond*Time.deltaTime*24f*60f*60f);


		int trailTime = 5;	
		
		// Reset on every frame, so off is nonzero only on the frame where a jump happens.
		off=0;
		
		// A jump of 10 days and 12 hours sets off to 10 + 12/24 = 10.5. The speed and the slider
		// drop to zero, and trailTime 0 stops the trails from drawing a streak across the jump. On
		// the next frame the trails go back to 5.
		if(setrot == true){
			var old = now;
			now = newnow;
			TimeSpan jump = now-old;
			daysPerSecond = 0;slider_real=0;
			off = jump.Days+(jump.Hours/24f);
			setrot = false;
			skiptrails=true;
			trailTime=0;
		}
		((TrailRenderer)mercury.GetComponent(typeof(TrailRenderer))).time = trailTime;
		((TrailRenderer)venus.GetComponent(typeof(TrailRenderer))).time = trailTime;
		((TrailRenderer)earth.GetComponent(typeof(TrailRenderer))).time = trailTime;
		((TrailRenderer)moon.GetComponent(typeof(TrailRenderer))).time = trailTime;
		((TrailRenderer)mars.GetComponent(typeof(TrailRenderer))).time = trailTime;
		((TrailRenderer)jupiter.GetComponent(typeof(TrailRenderer))).time = trailTime;
		((TrailRenderer)saturn.GetComponent(typeof(TrailRenderer))).time = trailTime;
		((TrailRenderer)uranus.GetComponent(typeof(TrailRenderer))).time = trailTime;
		((TrailRenderer)neptune.GetComponent(typeof(TrailRenderer))).time = trailTime;
	}
}
