/*
 * These tests call the game's ranking, top-time and save-file code directly rather than through a
 * player process. The ranking tests fill slots of Race through refreshPosition and read each
 * slot's position back through getPosition. The top-time test shrinks the shared cap and then
 * restores it.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, called in-process; these are the only tests that touch the
// game's static state in this process.
public class RulesTests
{
  /// <summary>
  /// Returns the positions of slot ids 0 to 3, in id order.
  /// </summary>
  static int[] Ranks() => new[] { 0, 1, 2, 3 }.Select(id => Race.getPosition(id).position).ToArray();

  [Fact]
  public void FinishedPlayersRankFirstByTime()
  {
    // Cars passed true come before all others, ordered by the fifth argument, so slot 2 (40) ranks
    // first and slot 1 (50) second. The unfinished cars follow: slot 0, with last argument 5,
    // before slot 3, with 2.
    Race.refreshPosition(0, 3, 1f, false, 0f, 5);
    Race.refreshPosition(1, 1, 9f, true, 50f, 6);
    Race.refreshPosition(2, 1, 9f, true, 40f, 6);
    Race.refreshPosition(3, 2, 1f, false, 0f, 2);
    Assert.Equal(new[] { 3, 2, 1, 4 }, Ranks());
  }

  [Fact]
  public void UnfinishedPlayersRankByLapThenCheckpointThenDistance()
  {
    // Slots 0, 1 and 2 share a last argument of 2, while slot 3 has 1 and so comes last. Slot 2's
    // second argument of 2 puts it behind the two slots with 3, and those two split on their third
    // argument, 4 ranking before 7.5.
    Race.refreshPosition(0, 3, 4f, false, 0f, 2);
    Race.refreshPosition(1, 3, 7.5f, false, 0f, 2);
    Race.refreshPosition(2, 2, 1f, false, 0f, 2);
    Race.refreshPosition(3, 3, 0f, false, 0f, 1);
    Assert.Equal(new[] { 1, 2, 3, 4 }, Ranks());
  }

  [Fact]
  public void EmptySlotsTakeNoRank()
  {
    // Resets the four slots to null, so only slots 0 and 2 then hold players. They rank 2 and 1,
    // and the empty slots take no rank.
    typeof(Race).GetField("positions", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new PlayerPosition[4]);
    Race.refreshPosition(0, 2, 5f, false, 0f, 1);
    Race.refreshPosition(2, 3, 5f, false, 0f, 1);
    Assert.Equal(new[] { 2, 1 }, new[] { Race.getPosition(0).position, Race.getPosition(2).position });
  }

  [Fact]
  public void TopTimeKeepsOrderAndCap()
  {
    int cap = TopTime.NB_SCORES;
    // NB_SCORES is shared static state, so the finally block restores it for the other tests.
    TopTime.NB_SCORES = 3;
    try
    {
      var top = new TopTime();
      // Each call returns the index the new time takes, or -1 if it falls outside the list. a 30
      // gives 0, b 20 gives 0, and c 25 gives 1 between them. d 10 gives 0 and pushes a out of the
      // three, and e 40 gives -1.
      Assert.Equal(0, top.addPlayerTime(new PlayerTime("a", 30f, null, -1)));
      Assert.Equal(0, top.addPlayerTime(new PlayerTime("b", 20f, null, -1)));
      Assert.Equal(1, top.addPlayerTime(new PlayerTime("c", 25f, null, -1)));
      Assert.Equal(0, top.addPlayerTime(new PlayerTime("d", 10f, null, -1)));
      Assert.Equal(-1, top.addPlayerTime(new PlayerTime("e", 40f, null, -1)));
      Assert.Equal(new[] { "d", "b", "c" }, top.getPlayersTimes().Select(p => p.PlayerName));
    }
    finally
    {
      TopTime.NB_SCORES = cap;
    }
  }

  [Fact]
  public void SaveFilesReadBackGhostsAndRefuseOtherTypes()
  {
    // Points the save folder at an empty temporary folder, so the files are written there.
    Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    var ghost = new Ghost { MeshInfos = new List<MeshInfo> { new MeshInfo(1.5f, new Vector3(1, 2, 3), new Quaternion(0, 0, 0, 1)) } };
    FileUtils.SaveObjectToFile("save/0.ghost", ghost);
    var read = (Ghost)FileUtils.ReadObjectFromFile("save/0.ghost");
    Assert.Equal(1.5f, read.MeshInfos[0].TrackTime);
    Assert.Equal(3f, read.MeshInfos[0].Position.z);

    FileUtils.SaveObjectToFile("save/other", new Dictionary<string, int> { ["x"] = 1 });
    // A file written by the same call but holding a dictionary is refused on reading.
    Assert.Throws<SerializationException>(() => FileUtils.ReadObjectFromFile("save/other"));
  }
}
