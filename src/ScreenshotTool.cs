using UnityEngine;
using System.IO;

public class ScreenshotTool : MonoBehaviour {
	bool screenshot;
	
	public float fov = 50.0f;
	public Vector2 size = new Vector2( 2048, 1152 );
	public KeyCode key = KeyCode.F12;
	public string path = "/../../../Screenshots/";
	
	void Start() {
		#if UNITY_IPHONE || UNITY_ANDROID
		Destroy( gameObject );
		#endif
	}
	
	void Update() {
		if( Input.GetKeyDown( key ) ) screenshot = true;
	}
	
	void LateUpdate() {
		if( screenshot ) {
			screenshot = false;
			float aspect = Camera.main.aspect;
			float originFov = Camera.main.fieldOfView;
			
			Camera.main.aspect = size.x/size.y;
			Camera.main.fieldOfView = fov;
			
			RenderTexture screenTexture = new RenderTexture( (int)size.x, (int)size.y, 24 );
			if( screenTexture == null ) {
				Debug.LogError( "Create RenderTexture " + size.x + "x" + size.y + "failed!" );
				return;
			}
			Camera.main.targetTexture = screenTexture;
			
			Texture2D renderResult = new Texture2D( (int)size.x, (int)size.y, TextureFormat.RGB24, false );
			if( renderResult == null ) {
				Debug.LogError( "Create Texture2D " + size.x + "x" + size.y + "failed!" );
				return;
			}
			Camera.main.Render();
			RenderTexture.active = screenTexture;
			renderResult.ReadPixels( new Rect( 0, 0, size.x, size.y), 0, 0 );
			Camera.main.targetTexture = null;
			RenderTexture.active = null;
			screenTexture.Release();
			Destroy( screenTexture );
			byte[] bytes = renderResult.EncodeToPNG();
			Destroy( renderResult );
			
			// create new directories
			if( !Directory.Exists( Application.dataPath + path ) )
				Directory.CreateDirectory( Application.dataPath + path );			
			
			// write out file
			System.DateTime n = System.DateTime.Now;
			string date = n.Year.ToString("00") + n.Month.ToString("00") + n.Day.ToString("00") + "_" + 
				n.Hour.ToString("00") + n.Minute.ToString("00") + n.Second.ToString("00");
			File.WriteAllBytes( Application.dataPath + path + "Screenshot_" + date + ".png", bytes ); 
			
			Camera.main.aspect = aspect;
			Camera.main.fieldOfView = originFov;
		}
	}
}
