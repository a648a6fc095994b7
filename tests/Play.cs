using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>Runs the player, as the README starts it, on typed commands; a new call is a new process.</summary>
static class Play
{
  public static string NewData() => Directory.CreateTempSubdirectory().FullName;

  public static string Run(string commands, string data = null, string proxy = null, string culture = null)
  {
    var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
    start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
    start.ArgumentList.Add("--data");
    start.ArgumentList.Add(data ?? NewData());
    start.Environment["http_proxy"] = proxy ?? "";
    if (culture != null) start.Environment["LC_ALL"] = culture;
    using var player = Process.Start(start);
    player.StandardInput.Write(commands);
    player.StandardInput.Close();
    string output = player.StandardOutput.ReadToEnd();
    player.WaitForExit();
    return output;
  }

  /// <summary>What each show printed, in order.</summary>
  public static string[] Shows(string output) => output.Split("> show\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();

  /// <summary>Commands that pass cp_1, cp_2, cp_3 in order for that many laps, waiting before each.</summary>
  public static string Laps(int laps, double wait = 0.2) =>
    string.Concat(Enumerable.Repeat($"wait {wait}\nenter cp_1\nwait {wait}\nenter cp_2\nwait {wait}\nenter cp_3\n", laps));

  public const string Race = "click go_levels\nclick lvl_0\nclick lvl_race\n";
  public const string TimeTrial = "click go_levels\nclick lvl_0\nclick lvl_time\n";
}
