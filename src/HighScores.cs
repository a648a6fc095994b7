/*
 * Keeps one local leaderboard per level in a static array, loaded on first use and saved to a file
 * per level, and wraps one shared web request for fetching or submitting online scores. A level's
 * slot is filled by getPlayersTimes, which must run before submitTime. Callers start a request,
 * then poll requestHasCrashed and requestIsDone, and read response once it is done; starting a new
 * request replaces the old one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;

public class HighScores
{
  public HighScores()
  {
  }

  private static TopTime[] tops = new TopTime[Properties.NB_LEVEL];

  public static int submitTime(int level, PlayerTime playerTime)
  {
    int pos = tops[level].addPlayerTime(playerTime);
    try
    {
      FileUtils.SaveObjectToFile("save/" + level + ".top", tops[level]);
    }
    catch (Exception) {}
    return pos;
  }

  /// <summary>
  /// Loads the table on first access, or starts empty if reading fails, then sets each entry's pos
  /// to its index and returns the live list.
  /// </summary>
  public static List<PlayerTime> getPlayersTimes(int level)
  {
    if (tops[level] == null)
    {
      try
      {
        tops[level] = (TopTime)FileUtils.ReadObjectFromFile("save/" + level + ".top");
      }
      catch (Exception)
      {
        tops[level] = new TopTime();
      }
    }

    for (int i = 0; i < tops[level].getPlayersTimes().Count; i++)
    {
      tops[level].getPlayersTimes()[i].pos = i;
    }

    return tops[level].getPlayersTimes();
  }

  static WWW www;
  public static void requestOnline(int level)
  {
    requestSubmitOnline(level, null);
  }

  /// <summary>
  /// Without a time, only the level goes in the query; with one, the time uses invariant culture so
  /// the decimal stays a dot, and the name is escaped.
  /// </summary>
  public static void requestSubmitOnline(int level, PlayerTime playerTime)
  {
    var BASE_URL = "http://scores.example/minirace/";
    var ARGS = "l="+level;
    if(playerTime != null)
    {
      ARGS += "&t=" + playerTime.BestTime.ToString(CultureInfo.InvariantCulture) + "&n=" + WWW.EscapeURL(playerTime.PlayerName);
    }
    Debug.Log(BASE_URL+"?"+ARGS);
    www = new WWW(BASE_URL + "?" + ARGS);
  }

  public static List<PlayerTime> response()
  {
    return parse(www.text);
  }

  public static bool requestHasCrashed()
  {
    return www.error != null;
  }

  public static bool requestIsDone()
  {
    return www.isDone;
  }

  /// <summary>
  /// A line must have exactly two tab-separated fields, time then name; other lines are skipped and
  /// take no position.
  /// </summary>
  private static List<PlayerTime> parse(String content)
  {
    var l = new List<PlayerTime>();

    var lines = content.Split(new Char[] { '\n' });
    var pos = 0;
    foreach (var line in lines)
    {
      var elements = line.Split(new Char[] { '\t' });
      if(elements.Length != 2)
      {
        continue;
      }
      var pt = new PlayerTime(elements[1], float.Parse(elements[0], CultureInfo.InvariantCulture), null, pos);
      pos++;
      l.Add(pt);
    }

    return l;
  }

  private static WWW syncGet(String url, String arg)
  {
    var www = new WWW(url + "?" + arg);

    for (int i = 0; i < 20; i++)
    {
      if (www.isDone)
      {
        break;
      }
      Thread.Sleep(250);
    }
    return www;
  }


}
