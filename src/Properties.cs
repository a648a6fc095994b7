/*
 * Holds static settings that read PlayerPrefs once, with -1 meaning not yet read. Each default is
 * stored as a missing key: sound is on unless "sound" is 0, and the online top is off unless "top"
 * is 1. Every setter saves at once.
 */
using UnityEngine;

public class Properties
{
	public static int _SOUND = -1;
	public static int _ONLINETOP = -1;
	public static int NB_LEVEL = 5;
	
	public static string PlayerName = "uknwn";
	
	public static bool SOUND {
		get {
			if(_SOUND == -1) {
				_SOUND = PlayerPrefs.GetInt("sound", 1);
			}
			return _SOUND == 1;
		}
		set {
			if(value) {
				PlayerPrefs.DeleteKey("sound");
				_SOUND = 1;
			} else {
				PlayerPrefs.SetInt("sound", 0);
				_SOUND = 0;
			}
			PlayerPrefs.Save();
		}
	}

	public static bool ONLINETOP {
		get {
			if(_ONLINETOP == -1) {
				_ONLINETOP = PlayerPrefs.GetInt("top", 0);
			}
			return _ONLINETOP == 1;
		}
		set {
			if(value) {
				PlayerPrefs.SetInt("top", 1);
				_ONLINETOP = 1;
			} else {
				PlayerPrefs.DeleteKey("top");
				_ONLINETOP = 0;
			}
			PlayerPrefs.Save();
		}
	}
}
