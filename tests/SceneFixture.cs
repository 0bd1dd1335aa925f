using System;
using System.IO;
using UnityEngine;
using Xunit;

// The example's scene built and loaded once in this test process (engine and game state are static),
// as the example program does it. Tests that call the game in-process join [Collection("scene")];
// they share the scene and its clock, so each one runs the frames it needs.
public class SceneFixture
{
	public SceneFixture()
	{
		Engine.Out = TextWriter.Null;
		Application.SetDataFolder(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
		UnityEngine.Random.InitState(1);
		Screen.SetResolution(1024, 768, true);
		Scene.Build(false);
		Engine.LoadScene();
		Engine.Frame();
	}

	// Runs frames until the game time reaches _time (seconds since the scene loaded).
	public static void RunUntil(float _time)
	{
		while (Time.time < _time - 1e-4f) Engine.Frame();
	}

	// Captures what the game prints from now on ([log], [error], [event], [url] lines).
	public static StringWriter Capture()
	{
		StringWriter w = new StringWriter();
		Engine.Out = w;
		return w;
	}
}

[CollectionDefinition("scene")]
public class SceneCollection : ICollectionFixture<SceneFixture> { }
