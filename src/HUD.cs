/*
 * Drives the in-race heads-up display through one delegate, gui, which OnGUI calls on every GUI
 * event. Start freezes time and audio and shows the start screen. The first key press that is not
 * Escape calls started, which resumes time and switches to the running screen. finished is called
 * from outside; it records the result and switches to the results screen, from which a name-entry
 * screen can submit the time online. In time mode the running screen records the car's path for a
 * ghost, replays the stored ghost and shows checkpoint splits against the best local run; race
 * mode shows position and lap instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class HUD : MonoBehaviour
{
  /// <summary>
  /// Minimum gap in seconds between recorded ghost samples, so at most about ten samples are stored
  /// per second of driving.
  /// </summary>
  private const float GHOST_DELTA = .1f;
  public GameObject Car;
  public Font font;




  public Texture leftTexture;
  public Texture rightTexture;
  public Texture upTexture;
  public Texture downTexture;

  public GUISkin skin;
  public GUISkin skin_pos_big;
  public GUISkin skin_pos_tiny;
  public GUISkin skin_time;
  public GUISkin skin_cptime;

  public int levelId = 0;
  public Camera MainCamera;

  public Texture soundOff;
  public Texture soundOn;

  public GameObject Ghost;
  /// <summary>
  /// Stored samples replayed on Ghost; ghostTrackId is the index of the next sample not yet passed
  /// and only moves forward.
  /// </summary>
  private List<MeshInfo> ghostTrack = new List<MeshInfo>();
  private int ghostTrackId = 0;
  /// <summary>
  /// Samples of this run; finished saves them as the level's ghost only when the local table places
  /// the run at position 0.
  /// </summary>
  private List<MeshInfo> currentTrack = new List<MeshInfo>();

  private List<PlayerTime> onlineBestPlayersTimes;
  private List<PlayerTime> bestPlayersTimes;
  /// <summary>
  /// Checkpoint times of the first local entry; it stays empty when there is no entry, which makes
  /// every checkpoint delta blank.
  /// </summary>
  private List<float> bestCPTimes = new List<float>();
  /// <summary>
  /// Best local time, or float.MaxValue when there is none, in which case ghost recording runs for
  /// the whole race; in race mode it stays 0, so runningGui records nothing.
  /// </summary>
  private float bestTime;

  /// <summary>
  /// Time.timeSinceLevelLoad at the start press; currentTime is measured from it, so time spent on
  /// the start screen is not counted.
  /// </summary>
  private float time_start;
  private bool loading;
  private float currentTime;
  private float velocity;
  /// <summary>
  /// Never assigned, so it is null; concatenating it with a string yields just that string.
  /// </summary>
  private string nil;
  private int topX;
  private int lapX;
  private int buttonsX;
  private int buttonsWidth;
  private int buttonsY;
  private int buttonsHeight;
  private int speedY;
  private int keysY;
  private float lastTimeScale;
  /// <summary>
  /// Set once drawTop issues the online leaderboard request; drawTop checks it so the request is
  /// not issued again.
  /// </summary>
  private bool loaded;
  private Vector3 lastGhostPosition;

  /// <summary>
  /// Reloads the active scene by name, which starts the level again.
  /// </summary>
  private void ResetLevel()
  { 
    Application.LoadLevel(Application.loadedLevelName);
  }

  /// <summary>
  /// Draws the 64-pixel sound toggle in the bottom-right corner and stores the choice in
  /// Properties.SOUND. Turning sound on unpauses the listener only when the game is not paused, so
  /// a paused game stays silent until it resumes.
  /// </summary>
  private void drawSound()
  {
    GUI.skin = skin;      
    bool b = Properties.SOUND;

    if (GUI.Button(new Rect(Screen.width - 69, Screen.height - 69, 64, 64), b ? soundOn : soundOff))
    {
      b = !b;
      Properties.SOUND = b;
      if (!b)
      {
        AudioListener.pause = true;
      }
      else if (!paused)
      {
        AudioListener.pause = false;
      }
    }
  }

  void Start()
  {

    AudioListener.pause = true;
    // A time scale of 0 freezes physics and time-based movement until started sets it back to 1.
    Time.timeScale = 0;
    gui = beforeStartGui;

    speedY = 20;
    keysY = Screen.height - 200;
    // Layout is fixed from the screen size once; for example, an 800x480 screen gives buttons at x
    // 200, 400 wide, 68 tall, with a vertical step of 68.
    buttonsX = Screen.width / 4;
    buttonsWidth = Screen.width / 2;
    buttonsHeight = Screen.height / 7;
    buttonsY = Screen.height / 7;
    topX = Screen.width - 200;
    lapX = Screen.width - 70;

    try
    {
      // Any failure while colouring the car is ignored, so the HUD still starts.
      Car.renderer.material = Race.COLORS[Race.COLOR_ID];
    } catch ( Exception ) {}
    try
    {
      if (Race.TYPE == Race.TYPE_RACE)
      {
        try
        {
          // The three cpu cars take colours in order, skipping the player's colour: with COLOR_ID
          // 1, cpu0 gets colour 0, cpu1 colour 2 and cpu2 colour 3.
          for (int i = 0, j = 0; i < 3 && j < 4; i++, j++)
          {
            if (j == Race.COLOR_ID)
            {
              j++;
            }
            GameObject.Find("cpu" + i).renderer.material = Race.COLORS[j];
          }
        } catch ( Exception ) {}
        // The TIME object is removed in race mode and the RACE object in time mode.
        GameObject.Destroy(GameObject.Find("TIME"));
        // With Ghost null, runningGui skips ghost replay entirely.
        Ghost = null;
      }
      else
      {
        ghostTrack = GhostsManager.getGhost(levelId);
        bestPlayersTimes = HighScores.getPlayersTimes(levelId);
        try
        {
          // Entry 0 is the fastest, since TopTime keeps its list sorted ascending; an empty list
          // throws here, and the catch sets bestTime to MaxValue.
          bestCPTimes = bestPlayersTimes[0].CPTimes;
          bestTime = bestPlayersTimes[0].BestTime;
        } catch ( Exception ) {
          bestTime = float.MaxValue;
        }
        GameObject.Destroy(GameObject.Find("RACE"));
      }
    }
    catch ( Exception ) { }
    // Every skin is given the same font.
    skin.font = font;
    skin_pos_big.font = font;
    skin_pos_tiny.font = font;
    skin_time.font = font;
    skin_cptime.font = font;
  }

  /// <summary>
  /// Running time text shown in time mode; runningGui refreshes it, and it keeps its last value
  /// once another screen takes over.
  /// </summary>
  private string temps = floatStr(0);
  private string vitesse = String.Empty;
  private string getTime()
  {
    return floatStr(currentTime);
  }

  /// <summary>
  /// Uses the "F" fixed-point format with the current culture's default number of decimals,
  /// typically two, so 12.3456 becomes 12.35.
  /// </summary>
  public static string floatStr(float val)
  {
    return val.ToString("F");
  }

  private delegate void GUIMethod();

  private GUIMethod gui;
  private PlayerPosition finalPosition;


  /// <summary>
  /// The skin is reset before each screen delegate, since the screens change GUI.skin and the
  /// change would otherwise carry over to the next event.
  /// </summary>
  void OnGUI()
  {
    GUI.skin = skin;
    gui();
  }

  /// <summary>
  /// Ads are shown only while racing: started enables them and finished hides them.
  /// </summary>
  private void showAds()
  {
    try
    {
      AdvertisementHandler.EnableAds();
    }
    catch (Exception)
    {
      // ignored
    }
  }

  private void hideAds()
  {
    try
    {
      AdvertisementHandler.HideAds();
    }
    catch(Exception)
    {
      // ignored
    }
  }

  /// <summary>
  /// Restores time flow and records the start time; audio is unpaused only if sound is on.
  /// </summary>
  private void started()
  {
    Screen.showCursor = false;
    Time.timeScale = 1;
    time_start = Time.timeSinceLevelLoad;
    gui = runningGui;
    AudioListener.pause = !Properties.SOUND;
    showAds();
  }

  public void finished()
  {
    hideAds();
    finalPosition = Race.getPosition(0);
    if (Race.TYPE == Race.TYPE_TIME)
    {
      // Local submission returns the table position, or -1 if the time did not enter the table.
      topPos = HighScores.submitTime(levelId, new PlayerTime(Properties.PlayerName, currentTime, CPTime, -1));
      if (topPos == 0)
      {
        GhostsManager.setGhost(levelId, currentTrack);
      }
      Debug.Log("saved !");
      bestPlayersTimes = filterTop(HighScores.getPlayersTimes(levelId), topPos);
      // Finishing within the level's max time unlocks the next level: the stored "lvl" value,
      // which defaults to levelId, is incremented when it is not above levelId. For example, with
      // nothing stored on level 3 it becomes 4.
      if (currentTime <= Race.getLevelMaxTime())
      {
        int idLvl = PlayerPrefs.GetInt("lvl", levelId);
        if (idLvl <= levelId)
        {
          idLvl++;
          PlayerPrefs.SetInt("lvl", idLvl);
          PlayerPrefs.Save();
        }
      }
    }
    Screen.showCursor = true;
    gui = finishedGui;
  }

  /// <summary>
  /// Local table position of this run, or -1; drawTop shows the matching row in green, and
  /// finishedGui treats 0 as a record.
  /// </summary>
  private int topPos = -1;

  /// <summary>
  /// Starting at -1.1 means the first frame always records a sample, since any time of 0 or more is
  /// at least 1.1 later.
  /// </summary>
  private float lastGhost = -1.1f;
  private int cpIdx = 0;

  /// <summary>
  /// Parallel per-checkpoint lists of raw times, their text, the delta against the best run and the
  /// delta's colour; drawCP indexes all four with the same index, so each add must happen in each
  /// of them.
  /// </summary>
  private List<float> CPTime = new List<float>();
  private List<String> sCPTime = new List<String>();
  private List<String> sDeltaTime = new List<String>();
  private List<Color> sDeltaColor = new List<Color>();

  public void CheckPointPassed()
  {
    CPTime.Add(currentTime);
    sCPTime.Add(floatStr(currentTime) + "\"");
    try
    {
      // The delta is this split minus the best run's split at the same index: 31.20 against 30.00
      // gives "+1.20" in red, and 29.50 gives "-0.50" in green.
      float d = currentTime - bestCPTimes[cpIdx];
      String s = String.Empty;
      if (d > 0)
      {
        s = "+";
      }
      sDeltaTime.Add(s + floatStr(d) + "\"");
      if (d <= 0)
      {
        sDeltaColor.Add(Color.green);
      }
      else if (d > 0)
      {
        sDeltaColor.Add(Color.red);
      }
    }
    catch(Exception)
    {
      // When the best run has fewer checkpoints, the indexing throws, and a blank white entry
      // keeps the lists aligned.
      sDeltaTime.Add(String.Empty);
      sDeltaColor.Add(Color.white);
    }
    cpIdx++;
  }
  private bool paused = false;
  private bool escapeDown = false;

  /// <summary>
  /// OnGUI runs several times per frame while GetKeyDown stays true for the whole frame; escapeDown
  /// keeps one press from toggling more than once, and releasing the key clears it.
  /// </summary>
  private void handlePause()
  {
    if (Input.GetKeyDown(KeyCode.Escape) && !escapeDown)
    {
      togglePause();
      escapeDown = true;
    }
    else if (Input.GetKeyUp(KeyCode.Escape))
    {
      escapeDown = false;
    }
  }

  private void drawInformations(PlayerPosition position)
  {
    GUI.skin.label.alignment = TextAnchor.UpperLeft;
    if (Race.TYPE == Race.TYPE_RACE)
    {
      GUI.contentColor = Color.white;
      GUI.skin = skin_pos_big;
      GUI.skin.label.alignment = TextAnchor.UpperLeft;
      GUI.Label(new Rect(20, speedY, 50, 50), String.Empty + position.position);
      GUI.skin = skin_pos_tiny;
      GUI.skin.label.alignment = TextAnchor.UpperLeft;
      // Position 1 gets "st", position 2 gets "nd", and every other position gets "th".
      GUI.Label(new Rect(45, speedY, 100, 50), (position.position == 1 ? "st" : (position.position == 2 ? "nd" : "th")));
    }
    else
    {
      GUI.contentColor = Color.white;
      GUI.skin = skin_pos_big;
      GUI.Label(new Rect(20, 20, 200, 100), temps + "\"");
      drawCP();
    }
  }

  private void drawBackground()
  {
    GUI.Box(new Rect(0, 0, Screen.width, Screen.height), nil);
  }

  /// <summary>
  /// Pause screen drawn over the frozen scene. It keeps Escape working through handlePause and
  /// offers continue, restart and a return to the menu.
  /// </summary>
  private void pauseGui()
  {
    drawBackground();
    drawSound();
    handlePause();
    GUI.contentColor = Color.white;

    PlayerPosition position = Race.getPosition(0);
    drawInformations(position);
    drawTop();
    GUI.contentColor = Color.black;
    GUI.skin = skin;
    if (GUI.Button(new Rect(buttonsX, buttonsY, buttonsWidth, buttonsHeight), "Continue"))
    {
      togglePause();
    }
    if (GUI.Button(new Rect(buttonsX, buttonsY*3, buttonsWidth, buttonsHeight), "Restart"))
    {
      loading = true;
      ResetLevel();
    }
    if (GUI.Button(new Rect(buttonsX, buttonsY*5, buttonsWidth, buttonsHeight), "Back to menu"))
    {
      loading = true;
      Application.LoadLevel(0);
    }
    // The loading overlay is drawn after the buttons in the same call, so it covers them once a
    // load has been chosen.
    if (loading)
    {
      loadingGui();
    }
  }

  /// <summary>
  /// Online board states: NONE shows cached results or a no-score note, REQUESTING polls the
  /// request on each GUI call, and FAILED shows an offline note.
  /// </summary>
  private const int ONLINE_NONE = 0;
  private const int ONLINE_REQUESTING = 1;
  private const int ONLINE_FAILED = 2;
  private int onlineState = ONLINE_NONE;
  /// <summary>
  /// Draws the local or online leaderboard at the top right, in time mode only; the toggle button
  /// flips Properties.ONLINETOP.
  /// </summary>
  private void drawTop()
  {
    if (Race.TYPE == Race.TYPE_RACE)
    {
      return;
    }

    int fontSize;
    if(Properties.ONLINETOP)
    {
      // The fetch is issued only when no submission is in flight or done, because HighScores keeps
      // a single shared request and a new one would replace the submission.
      if (!loaded && submitted == 0 && onlineState == ONLINE_NONE && onlineBestPlayersTimes == null)
      {
        HighScores.requestOnline(levelId);
        onlineState = ONLINE_REQUESTING;
        loaded = true;
      }
      GUI.contentColor = Color.white;
      GUI.skin = skin_pos_tiny;
      GUI.contentColor = Color.black;
      GUI.skin = skin;
      // The button font size is set to 16 only for this button and then restored, since the skin
      // is shared.
      fontSize = GUI.skin.button.fontSize;
      GUI.skin.button.fontSize = 16;
      if (GUI.Button(new Rect(lapX - 30, speedY, 90, 30), "Online TOP"))
      {
        Properties.ONLINETOP = false;
      }
      GUI.skin.button.fontSize = fontSize;
      GUI.skin = skin_cptime;
      var y = speedY + 40;
      GUI.skin.label.alignment = TextAnchor.UpperRight;
      if (onlineState == ONLINE_NONE)
      {
        if (onlineBestPlayersTimes != null && onlineBestPlayersTimes.Count > 0)
        {
          GUI.contentColor = Color.white;
          for (int i = 0; i < onlineBestPlayersTimes.Count; i++)
          {
            PlayerTime pt = onlineBestPlayersTimes[i];

            // Each row shows name, time and the one-based rank taken from the server order.
            GUI.Label(new Rect(lapX - 140, y, 200, 30), pt.PlayerName + "  " + pt.BestTime.ToString("F") + "\" ." + (pt.pos + 1));
            y += 30;
          }
        }
        else
        {
          GUI.contentColor = Color.white;
          GUI.Label(new Rect(lapX-40, y, 100, 30), "No score.");
        }
      }
      else if (onlineState == ONLINE_REQUESTING)
      {
        GUI.contentColor = Color.white;
        GUI.Label(new Rect(lapX - 40, y, 100, 30), "Loading...");
        // The request is polled on each GUI call until it reports an error or completes.
        if (HighScores.requestHasCrashed())
        {
          onlineState = ONLINE_FAILED;
        }
        else if (HighScores.requestIsDone())
        {
          // A position of 0 makes filterTop return the first ten entries.
          onlineBestPlayersTimes = filterTop(HighScores.response(), 0);
          onlineState = ONLINE_NONE;
        }
      }
      else
      {
        GUI.contentColor = Color.white;
        GUI.Label(new Rect(lapX - 40, y, 100, 30), "No internet\nconnection.");
      }
    }
    else
    {
      GUI.contentColor = Color.white;
      GUI.skin = skin_pos_tiny;
      GUI.contentColor = Color.black;
      GUI.skin = skin;
      fontSize = GUI.skin.button.fontSize;
      GUI.skin.button.fontSize = 16;
      if (GUI.Button(new Rect(lapX - 30, speedY, 90, 30), "Local TOP"))
      {
        // Switching to the online board is refused while a submission is in flight.
        if (submitted != 1)
        {
          Properties.ONLINETOP = true;
        }
      }
      GUI.skin.button.fontSize = fontSize;
      GUI.skin = skin_cptime;
      var y = speedY + 40;
      GUI.skin.label.alignment = TextAnchor.UpperRight;
      var i = 0;
      foreach (PlayerTime pt in bestPlayersTimes)
      {
        // The row whose index equals topPos, this run's place, is drawn in green.
        if (i == topPos)
        {
          GUI.contentColor = Color.green;
        }
        else
        {
          GUI.contentColor = Color.white;
        }
        GUI.Label(new Rect(lapX - 150, y, 200, 30), pt.BestTime.ToString("F") + "\" ." + (pt.pos+1));
        y += 30;
        i++;
      }
    }
    GUI.skin.label.alignment = TextAnchor.UpperLeft;
  }

  private GUIMethod lastGui;
  private string name;
  /// <summary>
  /// Online submission state: 0 means none or failed, 1 means in flight and 2 means done.
  /// </summary>
  private int submitted = 0;
  /// <summary>
  /// Name-entry screen shown before an online submission.
  /// </summary>
  private void nameGui()
  {
    drawBackground();
    GUI.contentColor = Color.white;
    GUI.skin = skin_pos_big;
    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
    GUI.Label(new Rect(0, Screen.height/2 - 100, Screen.width, 100), "Enter your name :");
    GUI.skin.label.alignment = TextAnchor.UpperLeft;

    GUI.contentColor = Color.black;
    GUI.skin = skin;
    // The text field caps the name at 5 characters.
    name = GUI.TextField(new Rect(Screen.width/2 - 50, Screen.height/2 - 15, 100, 50), name, 5);
    if (GUI.Button(new Rect(Screen.width/2 + 20, Screen.height/2 + 50, 150, 50), "Submit !"))
    {
      if(submitted != 1)
      {
        gui = finishedGui;
        PlayerPrefs.SetString("name", name);

        HighScores.requestSubmitOnline(levelId, new PlayerTime(name, currentTime, null, -1));
        submitted = 1;
      }
    }
    if (GUI.Button(new Rect(Screen.width / 2 - 170, Screen.height / 2 + 50, 150, 50), "Cancel"))
    {
      if (submitted != 1)
      {
        gui = finishedGui;
      }
    }
  }

  private void beforeStartGui()
  {
    drawBackground();
    handlePause();
    GUI.skin = skin_pos_big;
    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
    GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "Touch\nto\nstart");
    GUI.skin.label.alignment = TextAnchor.UpperLeft;
    // Any key or mouse press other than Escape starts the race; Escape goes through handlePause
    // instead.
    if (Input.anyKeyDown && !Input.GetKeyDown(KeyCode.Escape))
    {
      started();
    }
    drawCommand();
  }

  /// <summary>
  /// Lists recent checkpoint splits below the timer.
  /// </summary>
  private void drawCP()
  {
    GUI.skin = skin_cptime;
    int y = 110;
    GUI.skin.label.alignment = TextAnchor.UpperLeft;
    // Shows at most the last ten checkpoints: after 13 have passed it lists 4 to 13, each row 20
    // pixels lower, starting at y 110.
    for (int i = Mathf.Max(0, cpIdx - 10); i < cpIdx; i++)
    {
      GUI.contentColor = Color.grey;
      GUI.Label(new Rect(20, y, 100, 40), (i+1) + String.Empty);
      GUI.contentColor = Color.white;
      GUI.Label(new Rect(50, y, 100, 40), sCPTime[i]);
      GUI.contentColor = sDeltaColor[i];
      GUI.Label(new Rect(120, y, 100, 40), sDeltaTime[i]);
      y += 20;
    }
  }

  /// <summary>
  /// Results screen: race mode judges by final position and time mode by topPos 0.
  /// </summary>
  private void finishedGui()
  {
    drawBackground();
    drawSound();
    GUI.skin = skin_pos_big;
    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
    if (Race.TYPE == Race.TYPE_RACE)
    {
      if (finalPosition.position <= 1)
      {
        GUI.contentColor = Color.green;
        GUI.Label(new Rect(buttonsX, buttonsY, buttonsWidth, buttonsHeight), "Winner !");
      }
      else
      {
        GUI.contentColor = Color.red;
        GUI.Label(new Rect(buttonsX, buttonsY, buttonsWidth, buttonsHeight), "Loser...");
      }
    }
    else
    {
      if (topPos == 0)
      {
        GUI.contentColor = Color.green;
        GUI.Label(new Rect(buttonsX, buttonsY, buttonsWidth, buttonsHeight), "New record !");
      }
      else
      {
        GUI.contentColor = Color.red;
        GUI.Label(new Rect(buttonsX, buttonsY, buttonsWidth, buttonsHeight), "So bad...");
      }
    }
    GUI.skin.label.alignment = TextAnchor.UpperLeft;
    GUI.contentColor = Color.black;
    GUI.skin = skin;
    if (GUI.Button(new Rect(buttonsX, buttonsY * 3, buttonsWidth, buttonsHeight), "Restart"))
    {
      loading = true;
      ResetLevel();
    }
    GUI.contentColor = Color.black;
    GUI.skin = skin;
    // The submit row reflects submitted; while a submission is in flight it polls the shared
    // request on each call.
    if (submitted == 2)
    {
      if (GUI.Button(new Rect(buttonsX, (float)(buttonsY * 4.5), buttonsWidth, buttonsHeight), "Submitted !"))
      {
        Properties.ONLINETOP = true;
      }
    }
    else if(submitted == 1)
    {
      GUI.Button(new Rect(buttonsX, (float)(buttonsY * 4.5), buttonsWidth, buttonsHeight), "Submitting...");
      if(HighScores.requestHasCrashed())
      {
        // An error resets the state to 0, so the Submit Online button reappears and the player can
        // retry.
        submitted = 0;
      }
      else if (HighScores.requestIsDone())
      {
        submitted = 2;

        // On success the board is centred on the player's own row and switched to online.
        onlineBestPlayersTimes = findAndFilterTop(HighScores.response(), name, currentTime);

        Properties.ONLINETOP = true;
      }
    }
    else if (GUI.Button(new Rect(buttonsX, (float)(buttonsY * 4.5), buttonsWidth, buttonsHeight), "Submit Online"))
    {
      // Entering a name is blocked while a leaderboard fetch is pending, since both use the same
      // request.
      if(onlineState != ONLINE_REQUESTING)
      {
        name = PlayerPrefs.GetString("name", String.Empty);
        gui = nameGui;
      }
    }
    if (GUI.Button(new Rect(buttonsX, buttonsY * 6, buttonsWidth, buttonsHeight), "Back to menu"))
    {
      loading = true;
      Application.LoadLevel(0);
    }
    drawInformations(finalPosition);
    drawTop();
    if (loading)
    {
      loadingGui();
    }
  }

  /// <summary>
  /// Finds the player's row by name and by time compared as floatStr text, so server values that
  /// differ only beyond the shown decimals still match. If no row matches, index -1 yields the top
  /// ten.
  /// </summary>
  private List<PlayerTime> findAndFilterTop(List<PlayerTime> pts, string name, float time)
  {
    var index = -1;


    var best = floatStr(time);
    for(var i=0; i<pts.Count; i++)
    {
      var pt = pts[i];
      if(pt.PlayerName != name)
      {
        continue;
      }
      // Only rows whose name and formatted time both match are accepted.
      if (floatStr(pt.BestTime) != best)
      {
        continue;
      }

      index = i;
      break;
    }

    return filterTop(pts, index);

  }

  /// <summary>
  /// Returns the first entry plus up to nine more.
  /// </summary>
  private List<PlayerTime> filterTop(List<PlayerTime> pts, int pos)
  {
    var l = new List<PlayerTime>();
    if (pts.Count == 0)
    {
      return l;
    }
    l.Add(pts[0]);
    // If pos is under 10, the next nine follow; if pos is among the last ten, the last nine
    // follow; otherwise the window starts four before pos. With 50 entries, pos 20 gives entries 0
    // and 16-24, and pos 45 gives 0 and 41-49.
    if(pos<10)
    {
      l.AddRange(safeGetRange(pts,1,9));
    }
    else if (pos > (pts.Count - 10))
    {
      l.AddRange(safeGetRange(pts, Math.Max(1, pts.Count - 9), 9));
    }
    else
    {
      l.AddRange(safeGetRange(pts, Math.Max(1, pos - 4), 9));
    }

    return l;
  }

  /// <summary>
  /// Clamps count to what remains after idx: 5 entries, starting at index 1 with count 9, yields 4.
  /// </summary>
  private List<PlayerTime> safeGetRange(List<PlayerTime> pts, int idx, int count)
  {
    return pts.GetRange(idx, Mathf.Min(pts.Count - idx, count));
  }

  private void runningGui()
  {
    handlePause();
    GUI.contentColor = Color.white;

    // currentTime is measured from the start press.
    currentTime = Time.timeSinceLevelLoad - time_start;
    temps = nil + getTime();

    velocity = Car.rigidbody.velocity.sqrMagnitude;
    // The speed text is the squared velocity divided by 50 and truncated, so 20 m/s gives 400 / 50
    // = 8.
    vitesse = nil + (int)(velocity/50);
    PlayerPosition position = Race.getPosition(0);
    drawInformations(position);
    // The lap counter appears only in multi-lap races and is hidden once the lap number passes the
    // total.
    if (Race.getLapsNumber() > 1 && position.lap <= Race.getLapsNumber())
    {
      GUI.contentColor = Color.white;
      GUI.skin = skin_pos_big;
      GUI.Label(new Rect(lapX, speedY, 50, 50), String.Empty + position.lap);
      GUI.skin = skin_pos_tiny;
      GUI.Label(new Rect(lapX+20, speedY+15, 50, 50), " /" + Race.getLapsNumber());
    }
    // A sample is recorded while the elapsed time since level load is below bestTime and at least
    // GHOST_DELTA after the previous sample.
    if(Time.timeSinceLevelLoad < bestTime && Time.timeSinceLevelLoad - lastGhost >= GHOST_DELTA )
    {
      currentTrack.Add(new MeshInfo(Time.timeSinceLevelLoad,Car.transform.position,Car.transform.rotation));
      lastGhost = Time.timeSinceLevelLoad;
    }

    if(Ghost != null)
    {
      try
      {
        MeshInfo mi;
        // Skips every sample whose time is already past and shows the first one at or after now;
        // the samples were recorded on the same time-since-level-load clock. Running past the last
        // sample throws, and the catch removes the ghost.
        while ((mi = ghostTrack[ghostTrackId]).TrackTime < Time.timeSinceLevelLoad)
        {
          ghostTrackId++;
        }
        Ghost.transform.position = mi.Position;
        Ghost.transform.rotation = mi.Rotation;
      }
      catch(Exception) // when number of ghost is too high, delete it
      {
        GameObject.Destroy(Ghost);
        Ghost = null;
      }
    }

    drawCommand();
  }

  /// <summary>
  /// Control hints are sized from the screen. On 800x480, left and right are 160-pixel squares at x
  /// 0 and x 160, y 320; down is at (640, 320) and up at (640, 160), also 160 pixels each.
  /// </summary>
  private void drawCommand()
  {
    GUI.DrawTexture(new Rect(0, Screen.height - Screen.width / 5, Screen.width / 5, Screen.width / 5), leftTexture); 
    GUI.DrawTexture(new Rect(Screen.width / 5, Screen.height - Screen.width / 5, Screen.width / 5, Screen.width / 5), rightTexture); 
    GUI.DrawTexture(new Rect(Screen.width - Screen.height / 3, Screen.height - Screen.height / 3, Screen.height / 3, Screen.height / 3), downTexture); 
    GUI.DrawTexture(new Rect(Screen.width - Screen.height / 3, Screen.height - Screen.height / 1.5f, Screen.height / 3, Screen.height / 3), upTexture); 
  }

  /// <summary>
  /// Full-screen "Loading..." overlay drawn over the current screen.
  /// </summary>
  private void loadingGui()
  {
    drawBackground();
    drawBackground();
    GUI.contentColor = Color.white;
    GUI.skin = skin_pos_big;
    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
    GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "Loading...");
  }

}
