using System;
using System.Diagnostics;
using System.IO;

// Runs the example program (the host that plays Unity's part) on an input script in a data folder,
// and gives back what it printed.
public static class Example
{
	public static string NewDataFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static string Run(string _data, string _script, params string[] _args)
	{
		string script = Path.Combine(_data, "script-" + Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllText(script, _script);
		ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "example.dll"));
		psi.ArgumentList.Add("--data");
		psi.ArgumentList.Add(_data);
		// LANG=... sets the process's language (the device's locale) instead of being an argument.
		psi.Environment["LANG"] = "en_US.UTF-8";
		foreach (string a in _args)
		{
			if (a.StartsWith("LANG=")) psi.Environment["LANG"] = a.Substring(5);
			else psi.ArgumentList.Add(a);
		}
		psi.ArgumentList.Add(script);
		using (Process p = Process.Start(psi))
		{
			var err = p.StandardError.ReadToEndAsync();
			string output = p.StandardOutput.ReadToEnd();
			if (!p.WaitForExit(180000)) p.Kill();
			return output + err.Result;
		}
	}
}
