/*
 * Computes, in Awake, one uniform scale factor that fits a 1024x768 reference layout onto the real
 * screen, treating the longer screen side as the width. It stores the real and scaled sizes,
 * rects, diagonals and a GUI matrix in static properties. SetScaling applies that matrix to GUI
 * drawing, CreateRectScaled builds rects in scaled units, and IsFingerInScaledRect turns screen
 * positions into scaled units for hit tests. Until Awake has run, factor is 0, and the static
 * helpers divide by it.
 */
using UnityEngine;

public class GuiScaling : MonoBehaviour 
{
	//---------------------------------//
	
	private static GuiScaling instance;

	public static float realWidth { get; protected set; }
	public static float realHeight { get; protected set; }
	public static Rect realScreenRect { get; protected set; }
	public static float realDiagonal { get; protected set; }
	
	public static float scaledWidth { get; protected set; }
	public static float scaledHeight { get; protected set; }
	public static float scaledDiagonal { get; protected set; }
	public static Rect scaledScreenRect { get; protected set; }
	
	public static Rect scaledScreenSquare { get; protected set; }
	
	public static float factor { get; protected set; }
	public static Matrix4x4 matrix { get; protected set; }
	
	//---------------------------------//
	
	public void Awake()
	{
		// A later instance removes only its own component; the statics keep the values computed by
		// the first instance.
		if (instance != null)
		{
			Destroy (this);
		}
		else
		{
			instance = this;
			// Swaps the sides so that realWidth is always the longer side, whatever the
			// orientation at startup.
			if (Screen.width > Screen.height)
			{
				realWidth = Screen.width;
				realHeight = Screen.height;
			}
			else
			{
				realWidth = Screen.height;
				realHeight = Screen.width;
			}
			
			// Takes the smaller ratio so the reference layout fits both ways. For 1920x1080,
			// 1080/768=1.40625 and 1920/1024=1.875 give factor 1.40625, scaledWidth about 1365.33
			// and scaledHeight 768.
			factor = (realHeight/768f <= realWidth/1024f)? realHeight/768f : realWidth/1024f;
				
			scaledWidth = realWidth/factor;
			scaledHeight = realHeight/factor;
			
			matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3(factor, factor, 1));
			
			scaledScreenRect = new Rect (0, 0, scaledWidth, scaledHeight);
			// Gives a square of side scaledHeight, centred horizontally. For the 1920x1080 case, x
			// = (1365.33-768)*0.5 ≈ 298.67.
			scaledScreenSquare = new Rect ((scaledWidth - scaledHeight)*0.5f, 0, scaledHeight, scaledHeight);
			scaledDiagonal = Mathf.Sqrt(scaledWidth*scaledWidth + scaledHeight*scaledHeight);
			
			realDiagonal = Mathf.Sqrt(realWidth*realWidth + realHeight*realHeight);
			realScreenRect = new Rect (0, 0, realWidth, realHeight);
		}
	}
	
	//---------------------------------//
	
	public static bool IsFingerInScaledRect(Vector2 _pos, Rect _rect)
	{
		// Flips y against realHeight, because screen input has a bottom-left origin and GUI rects
		// use top-left. It divides by factor and subtracts the rect origin, giving a position
		// relative to the rect.
		Vector2 finger = new Vector2 (_pos.x / factor - _rect.x, (GuiScaling.realHeight - _pos.y) / factor - _rect.y);
		
		// Both edges count as inside.
		if (finger.x < 0 || finger.x > _rect.width)
			return false;
		
		if (finger.y < 0 || finger.y > _rect.height)
			return false;

		return true;
	}
	
	//---------------------------------//
	
	public static void SetScaling(bool _set)
	{
		GUI.matrix = _set ? GuiScaling.matrix : Matrix4x4.identity;
	}
	
	//---------------------------------//
	
	public static Rect CreateRectScaled(float _x, float _y, float _width, float _height)
	{
		Rect r = new Rect ();
		
		// Zero or negative arguments mean full size or centred. CreateRectScaled(0,0,400,200) on
		// 1365.33x768 gives x≈482.67, y=284.
		r.width = _width > 0 ? _width : scaledWidth;
		r.height = _height > 0 ? _height : scaledHeight;
		r.x = _x > 0 ? _x : (scaledWidth - r.width) * 0.5f;
		r.y = _y > 0 ? _y : (scaledHeight - r.height) * 0.5f;
		
		return r;
	}
}
