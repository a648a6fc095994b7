/*
 * These tests check what the player keeps in its data folder from one process to the next: the
 * local top, the best run's ghost, level unlocking, and the refusal of a save file of another
 * type. Each test passes one data folder to successive Play.Run calls or writes to the folder
 * directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class SaveTests
{
  [Fact]
  public void TheLocalTopSurvivesARestart()
  {
    string data = Play.NewData();
    // In one process, a run with 0.3 s waits is followed by a faster one with 0.2 s waits.
    Play.Run(Play.TimeTrial + "key Space\n" + Play.Laps(5, 0.3) + "press Restart\nkey Space\n" + Play.Laps(5, 0.2), data);
    var shows = Play.Shows(Play.Run("click go_levels\nclick lvl_0\nshow\nclick lvl_time\nkey Space\nwait 0.1\nenter cp_1\nkey Escape\nshow\n", data));
    Assert.Contains("score: 3.30\"\\n4.80\"\\n", shows[0]);
    // The next process lists the faster run first. Its cp_1 at 0.12, compared with the faster
    // run's cp_1, gives -0.10 in green.
    Assert.Contains("Label \"1\" grey\nLabel \"0.12\"\"\nLabel \"-0.10\"\" green", shows[1]);
    Assert.Contains("Label \"3.30\" .1\"\nLabel \"4.80\" .2\"", shows[1]);
  }

  [Fact]
  public void TheBestRunsGhostIsReplayed()
  {
    string data = Play.NewData();
    var first = Play.Shows(Play.Run(Play.TimeTrial + "key Space\nshow\n" + Play.Laps(5, 1), data));
    // The first run has no ghost and leaves save/0.ghost behind. In the next run the ghost is at x
    // 100 after 1.5 s and at z 100 a second later.
    Assert.Contains("ghost: none", first[0]);
    Assert.True(File.Exists(Path.Combine(data, "save", "0.ghost")));
    var next = Play.Shows(Play.Run(Play.TimeTrial + "key Space\nwait 1.5\nshow\nwait 1\nshow\n", data));
    Assert.Contains("ghost: (100.00, 0.00, 0.00)", next[0]);
    Assert.Contains("ghost: (100.00, 0.00, 100.00)", next[1]);
  }

  [Fact]
  public void FinishingUnderTheLevelsTimeUnlocksTheNext()
  {
    // Finishing in about 3 seconds unlocks lvl_1. Waiting 91 seconds before the laps puts the run
    // over the 90.00 limit and keeps the lock.
    var fast = Play.Shows(Play.Run(Play.TimeTrial + "key Space\n" + Play.Laps(5) + "press Back to menu\nshow\nclick lvl_1\nclick lvl_race\nshow\n"));
    Assert.DoesNotContain("lvl_1_lock_text", fast[0]);
    Assert.Contains("level: lvl_1", fast[1]);
    var slow = Play.Shows(Play.Run(Play.TimeTrial + "key Space\nwait 91\n" + Play.Laps(5) + "press Back to menu\nshow\n"));
    Assert.Contains("lvl_1_lock_text: Beat 90.00", slow[0]);
  }

  [Fact]
  public void ASaveOfAnotherTypeIsRefused()
  {
    string data = Play.NewData();
    // Writes 0.top with BinaryFormatter but with a dictionary inside. The player ignores it: the
    // menu shows no score, and the next finish counts as a new record.
    Directory.CreateDirectory(Path.Combine(data, "save"));
    using (var file = File.Create(Path.Combine(data, "save", "0.top")))
      new BinaryFormatter().Serialize(file, new Dictionary<string, float> { ["x"] = 1f });
    var shows = Play.Shows(Play.Run("click go_levels\nclick lvl_0\nshow\nclick lvl_time\nkey Space\n" + Play.Laps(5) + "show\n", data));
    Assert.Contains("score: No score...", shows[0]);
    Assert.Contains("Label \"New record !\" green", shows[1]);
  }
}
