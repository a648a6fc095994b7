/*
 * For each test this starts a scores server process on a free loopback port and points the player
 * at it through http_proxy, so the player's requests for the online top reach that server. A
 * server is filled by calling Get with a level, a time and a name, and it is read back by giving
 * only a level. The tests check that the menu and the pause HUD switch between the local and
 * online tops and that a finished time trial can submit its time. They also check that a proxy on
 * a port with no listener yields the connection error texts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

/// <summary>The scores server's stand-in on a free loopback port; the player reaches it through http_proxy.</summary>
sealed class ScoresServer : IDisposable
{
  /// <summary>
  /// Url is fixed when the object is built, so the server process is started on the port that
  /// FreePort has just found.
  /// </summary>
  public readonly string Url = "http://127.0.0.1:" + FreePort();
  /// <summary>
  /// The tests' own client bypasses any proxy and talks to the server directly.
  /// </summary>
  readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
  readonly Process process;

  public ScoresServer()
  {
    var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
    foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "ScoresServer.dll"), "--urls", Url, "--Logging:LogLevel:Default=Warning" })
      start.ArgumentList.Add(arg);
    process = Process.Start(start);
    // Polls the server until it answers. Failures are retried 100 times, 100 ms apart, and the
    // 101st failure is thrown out of the constructor.
    for (int i = 0; ; i++)
    {
      try
      {
        Get("l=0");
        return;
      }
      catch (Exception) when (i < 100)
      {
        Thread.Sleep(100);
      }
    }
  }

  /// <summary>
  /// Blocks until the reply arrives. A failed connection or a non-success status surfaces as an
  /// exception, which the startup loop depends on.
  /// </summary>
  public string Get(string query) => client.GetStringAsync(Url + "/minirace/?" + query).Result;

  /// <summary>A loopback port that nothing listens on.</summary>
  public static int FreePort()
  {
    // Port 0 lets the system pick a free port, and the listener is stopped at once so that nothing
    // listens there.
    var listener = new TcpListener(IPAddress.Loopback, 0);
    listener.Start();
    int port = ((IPEndPoint)listener.LocalEndpoint).Port;
    listener.Stop();
    return port;
  }

  public void Dispose()
  {
    process.Kill();
    process.Dispose();
  }
}

public class OnlineTests
{
  /// <summary>
  /// This proxy sits on a port with no listener, so each player request through it fails.
  /// </summary>
  static readonly string down = "http://127.0.0.1:" + ScoresServer.FreePort();

  [Fact]
  public void TheMenuSwitchesToTheOnlineTop()
  {
    using var server = new ScoresServer();
    server.Get("l=0&t=12.5&n=ann");
    server.Get("l=0&t=9.25&n=bob");
    // The online top shows Loading... at first and, a second later, the two times sorted fastest
    // first. Switching back shows the empty local top and a button that offers the online top
    // again.
    var shows = Play.Shows(Play.Run("click go_levels\nclick lvl_0\nclick top_switch\nshow\nwait 1\nshow\nclick top_switch\nshow\n", proxy: server.Url));
    Assert.Contains("score: Loading...", shows[0]);
    Assert.Contains("topMoreSwitch: Show\\nLocal TOP\ntopSwitch: Show\\nLocal TOP", shows[0]);
    Assert.Contains("score: bob  9.25\"\\nann  12.50\"\\n", shows[1]);
    Assert.Contains("scoreMore_name: bob\\nann\\n", shows[1]);
    Assert.Contains("score: No score...", shows[2]);
    Assert.Contains("topSwitch: Show\\nOnline TOP", shows[2]);

    var offline = Play.Run("click go_levels\nclick lvl_0\nclick top_switch\nwait 1\nshow\n", proxy: down);
    Assert.Contains("score: An error occured.\\nPlease check your connection.", offline);
  }

  [Fact]
  public void AFinishedTimeTrialIsSubmittedOnline()
  {
    using var server = new ScoresServer();
    // The name field keeps five of the eight typed letters. Five laps with 0.2 s waits take about
    // 3 seconds, which ranks first on an empty server. After Restart and a second run, Cancel
    // closes the form, and the server still holds only the one earlier row.
    var shows = Play.Shows(Play.Run(Play.TimeTrial + "key Space\n" + Play.Laps(5) + "press Submit Online\ntype abcdefgh\nshow\npress Submit !\nshow\nwait 1\nshow\n"
      + "press Restart\nkey Space\n" + Play.Laps(5) + "wait 1\npress Submit Online\nshow\npress Cancel\nshow\n", proxy: server.Url));
    Assert.Contains("TextField \"abcde\" black", shows[0]);
    Assert.Contains("Button \"Submitting...\"", shows[1]);
    Assert.Contains("Button \"Submitted !\"", shows[2]);
    Assert.Matches("Label \"abcde  3\\.\\d\\d\" \\.1\"", shows[2]);
    Assert.Contains("TextField \"abcde\" black", shows[3]);
    Assert.Contains("Button \"Submit Online\"", shows[4]);
    Assert.Single(server.Get("l=0").Split('\n', StringSplitOptions.RemoveEmptyEntries));

    // Under a comma locale, eleven faster times: the player's own 12th row is still shown.
    using var crowded = new ScoresServer();
    // The names p1 to p11 get times 1.1 to 1.9, then 1.10 and 1.11, all faster than the player's
    // run of about 3 seconds. That run ranks 12th, and under de_DE the times print with a decimal
    // comma.
    for (int i = 1; i <= 11; i++) crowded.Get("l=0&t=1." + i + "&n=p" + i);
    var last = Play.Run(Play.TimeTrial + "key Space\n" + Play.Laps(5) + "press Submit Online\ntype me\npress Submit !\nwait 1\nshow\n",
      proxy: crowded.Url, culture: "de_DE.UTF-8");
    Assert.Matches("Label \"p1  1,10\\d*\" \\.1\"", last);
    Assert.Matches("Label \"me  3,\\d+\" \\.12\"", last);
  }

  [Fact]
  public void TheHudSwitchesBetweenTheLocalAndTheOnlineTop()
  {
    using var server = new ScoresServer();
    server.Get("l=0&t=9.25&n=bob");
    // Pressing Local TOP relabels the button Online TOP and starts loading, and bob's row appears
    // a second later. Pressing Online TOP brings back the Local TOP button.
    var shows = Play.Shows(Play.Run(Play.TimeTrial + "key Space\nkey Escape\nshow\npress Local TOP\nshow\nwait 1\nshow\npress Online TOP\nshow\n", proxy: server.Url));
    Assert.Contains("Button \"Local TOP\"", shows[0]);
    Assert.Contains("Button \"Online TOP\" black\nLabel \"Loading...\"", shows[1]);
    Assert.Contains("Label \"bob  9.25\" .1\"", shows[2]);
    Assert.Contains("Button \"Local TOP\"", shows[3]);

    var offline = Play.Run(Play.TimeTrial + "key Space\nkey Escape\npress Local TOP\nwait 1\nshow\n", proxy: down);
    Assert.Contains("Label \"No internet\\nconnection.\"", offline);
  }
}
