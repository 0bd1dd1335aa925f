// The host's part of the game: builds the scene in code (what Unity's scene loading does), loads it,
// and runs frames while it reads an input script. Usage:
//   dotnet run --project example -- [--data DIR] [--seed N] [--no-tutorial] [SCRIPT]
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] _args)
	{
		string data = "game-data", script = null;
		int seed = 1;
		bool tutorial = true;
		for (int i = 0; i < _args.Length; i++)
		{
			if (_args[i] == "--data") data = _args[++i];
			else if (_args[i] == "--seed") seed = int.Parse(_args[++i]);
			else if (_args[i] == "--no-tutorial") tutorial = false;
			else script = _args[i];
		}

		// The device language (LANG) picks the texts only; the game writes and reads its numbers as the player does, invariant.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Out = Console.Out;
		Application.SetDataFolder(data);
		UnityEngine.Random.InitState(seed);
		Screen.SetResolution(1024, 768, true);
		Scene.Build(tutorial);
		Engine.LoadScene();

		TextReader input = script == null ? Console.In : new StreamReader(script);
		string line;
		while (!Engine.quitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))) break;
		}
		Console.Out.Flush();
		return 0;
	}

	static float F(string _s) { return float.Parse(_s, CultureInfo.InvariantCulture); }

	// Runs frames; stops early when the game quits.
	static void Frames(int _n)
	{
		for (int i = 0; i < _n && !Engine.quitRequested; i++) Engine.Frame();
	}

	// Script positions are screen pixels with the origin top-left; Input wants y up.
	static void Move(float _x, float _y) { Input.SetMousePosition(new Vector2(_x, Screen.height - _y)); }

	static bool Run(string[] _c)
	{
		switch (_c[0])
		{
		case "wait":
			Frames(Mathf.RoundToInt(F(_c[1]) / Time.step));
			break;
		case "click":
			Move(F(_c[1]), F(_c[2]));
			Input.SetMouseButton(0, true);
			Frames(1);
			Input.SetMouseButton(0, false);
			Frames(3);
			break;
		case "drag":
			{
				// drag X1 Y1 X2 Y2 [X3 Y3 ...] [S]: press at the first point, pass each point in turn over S seconds, release at the last.
				int n = (_c.Length - 1) / 2 * 2;
				int legFrames = Math.Max(1, Mathf.RoundToInt((_c.Length - 1 > n ? F(_c[_c.Length - 1]) : 0.5f) / Time.step / (n / 2 - 1)));
				Move(F(_c[1]), F(_c[2]));
				Input.SetMouseButton(0, true);
				Frames(1);
				for (int p = 3; p < n; p += 2)
				{
					float x1 = F(_c[p - 2]), y1 = F(_c[p - 1]), x2 = F(_c[p]), y2 = F(_c[p + 1]);
					for (int i = 1; i <= legFrames; i++)
					{
						Move(Mathf.Lerp(x1, x2, (float)i / legFrames), Mathf.Lerp(y1, y2, (float)i / legFrames));
						Frames(1);
					}
				}
				Input.SetMouseButton(0, false);
				Frames(3);
			}
			break;
		case "key":
			{
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), _c[1], true);
				Input.SetKey(key, true);
				Frames(1);
				Input.SetKey(key, false);
				Frames(1);
			}
			break;
		case "pinch":
			PinchRecognizer.SimulatePinch(F(_c[1]));
			Frames(1);
			break;
		case "tilt":
			Input.SetAcceleration(new Vector3(F(_c[1]), F(_c[2]), F(_c[3])));
			Frames(1);
			break;
		case "head":
			HeadTrackingReceiver.Feed(F(_c[1]), F(_c[2]));
			Frames(1);
			break;
		case "find":
			Find(_c[1]);
			break;
		case "gui":
			foreach (GUI.Drawn d in GUI.lastFrame) Console.WriteLine("[gui] " + d);
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("[script] unknown command: " + string.Join(" ", _c));
			break;
		}
		return true;
	}

	// Prints the screen pixel (origin top-left) of a named object, at its collider's centre when it has one.
	static void Find(string _name)
	{
		GameObject go = GameObject.Find(_name);
		if (go == null)
		{
			Console.WriteLine("[find] " + _name + " not found");
			return;
		}
		BoxCollider col = go.GetComponent<BoxCollider>();
		Vector3 world = col != null ? go.transform.TransformPoint(col.center) : go.transform.position;
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[find] {0} {1:0} {2:0}", _name, p.x, Screen.height - p.y));
	}
}
