using UnityEngine;
using System.IO;

/// <summary>
/// Game states and small shared services: file paths, the button sound, screen points and
/// particle effects.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Game : MonoBehaviour
{
	public enum GameState {
		init,
		start,
		ingame
	}

	public AudioClip soundButton;
	public GameObject[] particleEffects;

	public static GameState state { get; protected set; }

	static Game instance;

	void Awake()
	{
		instance = this;
		state = GameState.init;
	}

	void Update()
	{
		// The first Update runs after every Start, so the HUD is set up when the start screen is
		// entered.
		if (state == GameState.init)
			SetNextState(GameState.start);
	}

	public static void SetNextState(GameState _state)
	{
		state = _state;
		if (_state == GameState.ingame)
		{
			NewsGUI.SetState(News.GuiState.hidden);
			Savegame.StartGame();
		}
		HUD.OnGameStateChanged(_state);
	}

	public static string GetPath(string _file)
	{
		return Path.Combine(Application.persistentDataPath, _file);
	}

	public static void PlayButtonSound()
	{
		instance.audio.PlayOneShot(instance.soundButton);
	}

	/// <summary>
	/// The point in scaled GUI space (y down) where a world point appears on screen.
	/// </summary>
	public static Vector2 WorldToScreenPoint(Vector3 _pos)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(_pos);
		return new Vector2(p.x / GuiScaling.factor, (Screen.height - p.y) / GuiScaling.factor);
	}

	public static GameObject InstantiateParticleEffect(string _name)
	{
		for (int i = 0; i < instance.particleEffects.Length; i++)
		{
			if (instance.particleEffects[i] != null && instance.particleEffects[i].name == _name)
				return (GameObject)Instantiate(instance.particleEffects[i]);
		}
		Debug.LogError("Game: particle effect " + _name + " not found");
		return null;
	}
}
