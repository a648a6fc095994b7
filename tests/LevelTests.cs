/*
 * Each test feeds a script of player commands to a fresh player process through Play.Run, then
 * reads what each show command printed through Play.Shows and checks labels, buttons and state
 * lines in that text. The scripts start a race or a time trial on lvl_0, drive laps by entering
 * the checkpoints cp_1, cp_2 and cp_3 in turn, and use wait to let game time pass. Together they
 * cover lap counting and rank, time trial deltas and records, the pause menu, the driving inputs,
 * trigger effects, the sound button and the ads.
 */
using System.Linq;
using Xunit;

public class LevelTests
{
  [Fact]
  public void RaceCountsLapsInOrderAndRanksAgainstTheCpuCars()
  {
    // The cp_2 and cp_3 entered before any cp_1 leave the car on lap 1 in 4th, so shows[2] reads
    // as shows[1]. The following cp_1, cp_2, cp_3 count lap 2 and put the car first, and
    // Play.Laps(4) brings the total to five laps, which wins.
    var shows = Play.Shows(Play.Run("click go_levels\nclick lvl_0\nclick go_color\nclick color_0\nclick lvl_race\nshow\n"
      + "key Space\nwait 1\nshow\nenter cp_2\nenter cp_3\nshow\nenter cp_1\nenter cp_2\nenter cp_3\nshow\n" + Play.Laps(4) + "show\n"));
    Assert.Contains("Label \"Touch\\nto\\nstart\"", shows[0]);
    Assert.Contains("colours: car colors_0, cpu0 colors_1, cpu1 colors_2, cpu2 colors_3", shows[0]);
    Assert.Contains("Label \"4\"\nLabel \"th\"\nLabel \"1\"\nLabel \" /5\"", shows[1]);
    Assert.Contains("Label \"4\"\nLabel \"th\"\nLabel \"1\"\nLabel \" /5\"", shows[2]);
    Assert.Contains("Label \"1\"\nLabel \"st\"\nLabel \"2\"\nLabel \" /5\"", shows[3]);
    Assert.Contains("Label \"Winner !\" green", shows[4]);

    // With 60 seconds waited after the start, the same five laps end in the loss label instead.
    var late = Play.Shows(Play.Run(Play.Race + "key Space\nwait 60\n" + Play.Laps(5) + "show\n"));
    Assert.Contains("Label \"Loser...\" red", late[0]);
  }

  [Fact]
  public void TimeTrialShowsCheckpointDeltasAndEntersTheLocalTop()
  {
    // First run: the clock reads 2.02 after wait 2, and cp_1 comes 0.5 later at 2.52 with an empty
    // delta, since no record exists yet; the finish is a new record. After Restart, cp_1 entered
    // at once reads 0.02, so its delta is 0.02 - 2.52 = -2.50 in green. cp_2 after wait 4 is a
    // second slower than in the first run, shown in red, and the slower finish gives the bad
    // label.
    var shows = Play.Shows(Play.Run(Play.TimeTrial + "key Space\nwait 2\nshow\nwait 0.5\nenter cp_1\nshow\nwait 0.5\nenter cp_2\nenter cp_3\n"
      + Play.Laps(4, 0.5) + "show\npress Restart\nkey Space\nenter cp_1\nshow\nwait 4\nenter cp_2\nshow\nenter cp_3\n" + Play.Laps(4, 1)
      + "show\npress Back to menu\nshow\n"));
    Assert.Contains("Label \"2.02\"\"", shows[0]);
    Assert.Contains("Label \"1\" grey\nLabel \"2.52\"\"\nLabel \"\"\n", shows[1]);
    Assert.Contains("Label \"New record !\" green", shows[2]);
    Assert.Contains("Label \"1\" grey\nLabel \"0.02\"\"\nLabel \"-2.50\"\" green", shows[3]);
    Assert.Contains("Label \"2\" grey\nLabel \"4.04\"\"\nLabel \"+1.00\"\" red", shows[4]);
    Assert.Contains("Label \"So bad...\" red", shows[5]);
    Assert.Contains("level: menu", shows[6]);
    // The menu's local top lists the first run, about 2 + 0.5 + 0.5 + 4 × 3 × 0.5 = 9 seconds,
    // above the second, about 4 + 4 × 3 × 1 = 16 seconds. Each newline in the label is printed as
    // a backslash and n.
    Assert.Matches("score: 9\\.\\d\\d\"\\\\n1\\d\\.\\d\\d\"\\\\n", shows[6]);
  }

  [Fact]
  public void PauseStopsTimeAndOffersContinueRestartAndMenu()
  {
    // While paused, time stands still: after wait 1 and Escape, two more seconds leave the clock
    // at 1.04, and after Continue one more second brings it to 2.06. Restart returns to the start
    // prompt, and Back to menu also works from a pause made before any lap.
    var shows = Play.Shows(Play.Run(Play.TimeTrial + "key Space\nwait 1\nkey Escape\nwait 2\nshow\npress Continue\nwait 1\nshow\n"
      + "key Escape\npress Restart\nshow\nkey Space\nkey Escape\npress Back to menu\nshow\n"));
    Assert.Contains("Label \"1.04\"\"", shows[0]);
    Assert.Contains("Button \"Continue\" black\nButton \"Restart\" black\nButton \"Back to menu\" black", shows[0]);
    Assert.Contains("Label \"2.06\"\"", shows[1]);
    Assert.DoesNotContain("Continue", shows[1]);
    Assert.Contains("Label \"Touch\\nto\\nstart\"", shows[2]);
    Assert.Contains("level: menu", shows[3]);
  }

  [Fact]
  public void DrivingFollowsKeysTouchesAndWheels()
  {
    // Full forward throttle gives motorTorque 300. After the physics command the same throttle
    // gives 60, with a field of view of 52. Reverse gives negative torque, brakeTorque 500 and
    // full stop lights. Horizontal 1 steers to -20. A touch at (80, 240) or at (0, 240) steers the
    // same way, while a touch at (700, 300) gives torque 60. The wheel effects play after physics
    // 0 3 0, but not after physics 0 1 0.
    var shows = Play.Shows(Play.Run(Play.Race + "key Space\naxis Vertical 1\nshow\nphysics 2000 0 30\nshow\naxis Vertical -1\nshow\n"
      + "axis Vertical 0\naxis Horizontal 1\nshow\naxis Horizontal 0\ntouch 80 240\nshow\ntouch 700 300\nshow\ntouch\n"
      + "physics 0 3 0\nshow\nphysics 0 1 0\nshow\ntouch 0 240\nshow\n"));
    Assert.Contains("car: motorTorque 300 steerAngle 0 brakeTorque 0\nlights: stop 0.4 0.4 arriere 0.2", shows[0]);
    Assert.Contains("car: motorTorque 60 steerAngle 0 brakeTorque 0", shows[1]);
    Assert.Contains("fieldOfView 52", shows[1]);
    Assert.Contains("car: motorTorque -60 steerAngle 0 brakeTorque 500\nlights: stop 1 1 arriere 1", shows[2]);
    Assert.Contains("car: motorTorque 0 steerAngle -20 brakeTorque 0", shows[3]);
    Assert.Contains("car: motorTorque 0 steerAngle -20 brakeTorque 0", shows[4]);
    Assert.Contains("car: motorTorque 60 steerAngle 0 brakeTorque 0", shows[5]);
    Assert.Contains("playing: car/FrontLeftWheel, car/FrontRightWheel, car/BackLeftWheel, car/BackRightWheel, cp_1/ps1", shows[6]);
    Assert.Contains("playing: cp_1/ps1\n", shows[7]);
    Assert.Contains("car: motorTorque 0 steerAngle -20 brakeTorque 0", shows[8]);
  }

  [Fact]
  public void TriggersPlayEffectsMinesPushAndHitsSound()
  {
    // Of the two enters on t_prtcl_1, at least one gets the player's no object report, and prtcl_1
    // then shows among the objects and is still playing 0.6 seconds later. The mine adds one
    // mineClip and one explosion. Of hit 5 and hit 30, only one adds boumAudioClip.
    var output = Play.Run(Play.Race + "key Space\nenter t_prtcl_1\nenter t_prtcl_1\nenter mine_1\nwait 0.4\nshow\nwait 0.2\nshow\nhit 5\nhit 30\nshow\n");
    var shows = Play.Shows(output);
    Assert.Contains("no object t_prtcl_1", output);
    Assert.Contains("prtcl_1, mine_1\n", shows[0]);
    Assert.Contains("car sounds: mineClip; explosions 1", shows[0]);
    Assert.Contains("playing: cp_1/ps1, prtcl_1\n", shows[1]);
    Assert.Contains("car sounds: mineClip, boumAudioClip; explosions 1", shows[2]);
  }

  [Fact]
  public void TheSoundButtonSwitchesSound()
  {
    // The pause menu's sound button reads soundOn and turns to soundOff when pressed. After Back
    // to menu, the menu's label says sound is off.
    var shows = Play.Shows(Play.Run(Play.Race + "key Space\nkey Escape\nshow\npress soundOn\nshow\npress Back to menu\nshow\n"));
    Assert.Contains("Button \"soundOn\"", shows[0]);
    Assert.Contains("Button \"soundOff\"", shows[1]);
    Assert.Contains("soundLabel: Sound : off", shows[2]);
  }

  [Fact]
  public void AdsShowFromTheStartUntilTheFinish()
  {
    var shows = Play.Shows(Play.Run(Play.Race + "show\nkey Space\nshow\n" + Play.Laps(5) + "show\n"));
    // Each show must print an ads line. The ads are hidden before Space, shown during the race and
    // hidden again after the fifth lap.
    Assert.Equal(new[] { "hidden", "shown", "hidden" }, shows.Select(s => s.Split("ads: ")[1].Trim()));
  }
}
