/*
 * These tests drive the menu scene with click, key, drag and wait commands, then check what show
 * prints: where the camera heads, level names, lock texts and the loaded level. Two tests pass the
 * same data folder to two Play.Run calls, so a setting written by the first process must be read
 * back by the second. The last test loads the welcome scene instead and works its buttons.
 */
using Xunit;

public class MenuTests
{
  [Fact]
  public void NavigationMovesTheCameraAndEscapeStepsBack()
  {
    var shows = Play.Shows(Play.Run("""
      click go_levels
      wait 5
      show
      click lvl_2
      wait 5
      show
      click go_color
      wait 5
      show
      key Escape
      wait 5
      show
      key Escape
      wait 5
      show
      key Escape
      wait 5
      show
      click go_levels
      click lvl_0
      click go_top_more
      wait 5
      show
      click go_main
      wait 5
      show
      """));
    // go_levels, lvl_2 and go_color each move the target 200 further. The three Escapes step back
    // to 400, then to 300, then to (0, 300, -100). That last point is also where go_main leads
    // from the top view at (200, 0, 1000).
    string[] targets = { "(0.00, 0.00, 200.00)", "(0.00, 0.00, 400.00)", "(0.00, 0.00, 600.00)", "(0.00, 0.00, 400.00)",
      "(0.00, 0.00, 300.00)", "(0.00, 300.00, -100.00)", "(200.00, 0.00, 1000.00)", "(0.00, 300.00, -100.00)" };
    for (int i = 0; i < targets.Length; i++)
      Assert.Contains("camera target: " + targets[i], shows[i]);
  }

  [Fact]
  public void ALevelShowsItsNameAndTopAndTheTopScrollsWithinLimits()
  {
    var shows = Play.Shows(Play.Run("""
      click go_levels
      click lvl_1
      show
      click go_top_more
      drag 100
      wait 5
      show
      drag 1000
      wait 5
      show
      drag -2000
      wait 5
      show
      """));
    Assert.Contains("levelName: Beach", shows[0]);
    // A fresh data folder has no local times, so both top lists read No score...
    Assert.Contains("score: No score...", shows[0]);
    Assert.Contains("scoreMore_info: No score...", shows[0]);
    // From the top view at z 1000, drag 100 moves the target to 980, drag 1000 stops at 880 and
    // drag -2000 stops at 1000. The scroll therefore stays between 880 and 1000.
    Assert.Contains("camera target: (200.00, 0.00, 980.00)", shows[1]);
    Assert.Contains("camera target: (200.00, 0.00, 880.00)", shows[2]);
    Assert.Contains("camera target: (200.00, 0.00, 1000.00)", shows[3]);
  }

  [Fact]
  public void ALockedLevelDoesNotLoad()
  {
    var shows = Play.Shows(Play.Run("""
      click go_levels
      click lvl_1
      click lvl_race
      click lvl_time
      wait 1
      show
      click lvl_0
      click lvl_race
      show
      """));
    // Neither lvl_race nor lvl_time loads the locked lvl_1, whose lock text names the 90.00 time
    // to beat, while lvl_0 loads.
    Assert.Contains("level: menu", shows[0]);
    Assert.Contains("lvl_1_lock_text: Beat 90.00\"\\nat previous level !", shows[0]);
    Assert.Contains("level: lvl_0", shows[1]);
  }

  [Fact]
  public void SoundSettingSurvivesARestart()
  {
    string data = Play.NewData();
    // The first process switches the sound off. The second starts with it off, and its click turns
    // it back on.
    Assert.Contains("soundLabel: Sound : off", Play.Run("click mute_unmute\nshow\n", data));
    var shows = Play.Shows(Play.Run("show\nclick mute_unmute\nshow\n", data));
    Assert.Contains("soundLabel: Sound : off", shows[0]);
    Assert.Contains("soundLabel: Sound : on", shows[1]);
  }

  [Fact]
  public void ColourIsAppliedAndKept()
  {
    string data = Play.NewData();
    // A new data folder starts with colors_3. Choosing color_1 applies it and returns the camera
    // to the level view at 400, and the choice is still set in the next process.
    Assert.Contains("car colour: colors_3", Play.Run("show\n", data));
    var output = Play.Run("click go_levels\nclick lvl_0\nclick go_color\nclick color_1\nwait 5\nshow\n", data);
    Assert.Contains("car colour: colors_1", output);
    Assert.Contains("camera target: (0.00, 0.00, 400.00)", output);
    Assert.Contains("car colour: colors_1", Play.Run("show\n", data));
  }

  [Fact]
  public void QuitEndsTheProgram()
  {
    // The output echoes each command after "> ". Quit ends the process, so the following show
    // never runs.
    Assert.EndsWith("> click quit\n", Play.Run("click quit\nshow\n"));
  }

  [Fact]
  public void WelcomeMenuSetsTheNameLoadsTheFirstLevelAndQuits()
  {
    var output = Play.Run("""
      load welcome
      type Bob
      wait 0.1
      show
      press Niveau 1
      show
      load welcome
      press Quitter
      show
      """);
    // The welcome scene's text field keeps the typed Bob, and Niveau 1 loads lvl_0. Quitter ends
    // the program before the last show, leaving two shows.
    var shows = Play.Shows(output);
    Assert.Contains("TextField \"Bob\" black", shows[0]);
    Assert.Contains("level: lvl_0", shows[1]);
    Assert.Equal(2, shows.Length);
  }
}
