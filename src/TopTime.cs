/*
 * Holds a level's local leaderboard as a list sorted by ascending time and capped at NB_SCORES
 * entries, serialized under one key.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]

public class TopTime : ISerializable
{
  public static int NB_SCORES = 100;
  public TopTime()
  {
  }
  private List<PlayerTime> playerstimes = new List<PlayerTime>();

  public TopTime(SerializationInfo info, StreamingContext ctxt)
  {
    playerstimes = (List<PlayerTime>)info.GetValue("PlayersTimes", typeof(List<PlayerTime>));
  }
  public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
  {
    info.AddValue("PlayersTimes", playerstimes);
  }

  /// <summary>
  /// Inserts before the first entry whose time is equal or slower, so on a tie the newcomer ranks
  /// first: with times 10, 12 and 15, inserting 12 returns 1. Returns -1 when the table is full and
  /// the time is slower than every entry.
  /// </summary>
  public int addPlayerTime(PlayerTime playerTime)
  {
    int pos = 0;
    foreach (PlayerTime pt in playerstimes)
    {
      if(pt.BestTime >= playerTime.BestTime)
      {
        playerstimes.Insert(pos, playerTime);
        if(playerstimes.Count > NB_SCORES)
        {
          playerstimes.RemoveAt(playerstimes.Count-1);
        }
        return pos;
      }
      pos++;
    }

    if(playerstimes.Count < NB_SCORES)
    {
      playerstimes.Add(playerTime);
      return pos;
    }

    return -1;
  }

  public List<PlayerTime> getPlayersTimes()
  {
    return playerstimes;
  }
}
