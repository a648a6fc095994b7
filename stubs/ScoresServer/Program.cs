// Plain stand-in for the game's online scores server, which is not to be had: it keeps each
// level's submitted times in memory, adds one when t and n are given, and answers the level's
// list, fastest first, one "time<TAB>name" line each. Run it on loopback only:
// dotnet run --project stubs/ScoresServer -- --urls http://127.0.0.1:8089
using System.Globalization;

var app = WebApplication.Create(args);
var tops = new Dictionary<string, List<(float time, string name)>>();

app.MapGet("/minirace/", (string l, string t, string n) =>
{
  lock (tops)
  {
    if (!tops.TryGetValue(l, out var top)) tops[l] = top = new List<(float, string)>();
    if (t != null && n != null && float.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out var time))
    {
      top.Add((time, n));
      top.Sort((a, b) => a.time.CompareTo(b.time));
    }
    return string.Concat(top.Select(e => e.time.ToString(CultureInfo.InvariantCulture) + "\t" + e.name + "\n"));
  }
});

app.Run();
