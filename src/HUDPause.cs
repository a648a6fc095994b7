using UnityEngine;

public partial class HUD
{
  /// <summary>
  /// Pausing keeps the time scale and the current gui, stops time and shows the pause menu;
  /// toggling again restores them.
  /// </summary>
  private void togglePause()
  {
    paused = !paused;
    if (paused)
    {
      lastTimeScale = Time.timeScale;
      lastGui = gui;
      Time.timeScale = 0;
      AudioListener.pause = true;
      Screen.showCursor = true;
      gui = pauseGui;
    }
    else
    {
      Time.timeScale = lastTimeScale;
      gui = lastGui;
      AudioListener.pause = !Properties.SOUND;
      Screen.showCursor = false;
    }
  }
}
