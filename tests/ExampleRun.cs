// Runs the example as its own process with a command script, so that the game's static singletons
// start fresh, and gives back what it printed and the PlayerPrefs it saved.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

public class ExampleRun
{
    public readonly string Output;
    public readonly JObject Prefs;

    public ExampleRun(string i_Commands, string i_Prefs = null, string i_RemoteConfig = null)
    {
        string l_Folder = Directory.CreateTempSubdirectory("snakerace").FullName;
        string l_PrefsFile = Path.Combine(l_Folder, "prefs.json");
        if (i_Prefs != null) File.WriteAllText(l_PrefsFile, i_Prefs);
        ProcessStartInfo l_Start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = l_Folder,
        };
        l_Start.Environment["PLAYERPREFS_FILE"] = l_PrefsFile;
        if (i_RemoteConfig != null)
        {
            File.WriteAllText(Path.Combine(l_Folder, "remote.json"), i_RemoteConfig);
            l_Start.Environment["REMOTE_CONFIG_FILE"] = Path.Combine(l_Folder, "remote.json");
        }
        using (Process l_Process = Process.Start(l_Start))
        {
            l_Process.StandardInput.Write(i_Commands.Replace(';', '\n') + "\nquit\n");
            l_Process.StandardInput.Close();
            this.Output = l_Process.StandardOutput.ReadToEnd();
            l_Process.WaitForExit();
        }
        this.Prefs = File.Exists(l_PrefsFile) ? JObject.Parse(File.ReadAllText(l_PrefsFile)) : new JObject();
        Directory.Delete(l_Folder, true);
    }

    public bool Has(string i_Text) { return this.Output.Contains(i_Text); }

    public int Index(string i_Text) { return this.Output.IndexOf(i_Text, StringComparison.Ordinal); }

    /// <summary>The positions the objects command printed for objects of that name, in order.</summary>
    public float[][] Positions(string i_Name)
    {
        return Regex.Matches(this.Output, "object " + Regex.Escape(i_Name) + @" at \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)")
            .Select(m => new[] { float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value) }).ToArray();
    }
}
