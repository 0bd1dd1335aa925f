using UnityEngine;
using System.Collections;

[AddComponentMenu("Utilities/HUDFPS")]
public class HUDFPS : MonoBehaviour {
	float accum = 0; // FPS accumulated over the interval
	int frames = 0; // Frames drawn over the interval
	Color color = Color.white; // The color of the GUI, depending of the FPS ( R <= 19, Y < 29, G >= 29 )
	string sFPS = string.Empty; // The fps formatted into a string.
	GUIStyle style; // The style the text will be displayed at, based en defaultSkin.label.
	public Rect startRect = new Rect(8, 8, 64, 32); // The rect the window is initially displayed at.
	public bool updateColor = true; // Do you want the color to change if the FPS gets low
	public bool allowDrag = true; // Do you want to allow the dragging of the FPS window
	public float frequency = 0.5F; // The update frequency of the fps
	public int nbDecimal = 1;
	
	void Awake() {
		DontDestroyOnLoad(this);
	}
	
	void Start() {
		StartCoroutine(FPS());
	}
	
	void Update() {
		// Sums instant FPS (timeScale/deltaTime) each frame; averaging over frames gives the mean
		// FPS for the interval.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
	}
	
	// Coroutine that calculates fps
	IEnumerator FPS() {
		for(;;){
			yield return new WaitForSeconds(frequency);
			// Calculate FPS
			float fps = accum/frames;
			sFPS = fps.ToString("f"+Mathf.Clamp(nbDecimal, 0, 10));
			
			// 29 and above shows green, above 19 shows yellow, otherwise red.
			color = (fps >= 29) ? Color.green : ((fps > 19) ? Color.yellow : Color.red);
			accum = 0.0F;
			frames = 0;
		}
	}
	
	// Draw the FPS window
	void OnGUI() {
		if (style == null) {
			style = new GUIStyle(GUI.skin.label);
			style.normal.textColor = Color.white;
			style.alignment = TextAnchor.MiddleCenter;
		}
		
		GUI.color = updateColor ? color : Color.white;
		// Window id 0 may clash with other GUI.Window calls that use the same id.
		startRect = GUI.Window(0, startRect, DoMyWindow, "");
	}
	
	void DoMyWindow(int windowID) {
		GUI.Label(new Rect(0, 0, startRect.width, startRect.height), sFPS + " fps", style);
		// The drag area covers the full screen size, which the window rect clips.
		if (allowDrag) GUI.DragWindow(new Rect(0,0, GuiScaling.realWidth, GuiScaling.realHeight));
	}
}
