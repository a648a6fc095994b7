// Plain stand-in for the ad plug-in: it fetches and shows no ad; it logs each call and keeps
// whether ads would be shown.
using UnityEngine;

public class AdvertisementHandler
{
  public static bool Shown;

  public static void EnableAds()
  {
    Shown = true;
    Debug.Log("ads: shown");
  }

  public static void HideAds()
  {
    Shown = false;
    Debug.Log("ads: hidden");
  }
}
