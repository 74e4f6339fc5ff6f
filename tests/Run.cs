// Starts the built player as a process with its own prefs file, feeds it commands and keeps
// what it prints and the prefs it writes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

class Run
{
    public readonly string Output;
    public readonly string PrefsPath;

    public Run(string commands, int seed = 1, string prefs = null)
    {
        PrefsPath = Path.Combine(Path.GetTempPath(), "bowling-" + Guid.NewGuid().ToString("N") + ".json");
        if (prefs != null) { File.WriteAllText(PrefsPath, prefs); }
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --prefs \"{PrefsPath}\" --seed {seed}")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        using (Process p = Process.Start(start))
        {
            p.StandardInput.Write(commands.Replace(";", "\n"));
            p.StandardInput.Close();
            Output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
        }
    }

    /// <summary>The saved profile, as the game's own JSON under userDataLocal.</summary>
    public JsonElement Profile { get { return JsonDocument.Parse(Prefs.GetProperty("userDataLocal").GetString()).RootElement; } }

    public JsonElement Prefs { get { return JsonDocument.Parse(File.ReadAllText(PrefsPath)).RootElement; } }

    /// <summary>A prefs file holding the fresh profile with the given fields changed, and other prefs.</summary>
    public static string Profiled(object fields, string more = "")
    {
        var profile = new Dictionary<string, object>
        {
            ["UserName"] = "Player (You)", ["UserFBID"] = "0", ["UserEmail"] = "", ["UserBall"] = 0, ["OpenBalls"] = "0",
            ["DailyRewarded"] = "01-01-2017 12:00", ["Points"] = 0, ["Cash"] = 20000, ["Winings"] = 0, ["Played"] = 1, ["BestRecord"] = 0,
        };
        foreach (var p in fields.GetType().GetProperties()) { profile[p.Name] = p.GetValue(fields); }
        return "{\"userDataLocal\":" + JsonSerializer.Serialize(JsonSerializer.Serialize(profile)) + more + "}";
    }
}
