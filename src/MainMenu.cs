/*
 * Drives the scene-based main menu: clickable buttons call handle with a string id, which sets
 * menuStep and a target position that LateUpdate eases cameraTarget toward each frame. Choosing a
 * level fills in its name and a local or online leaderboard, and Update polls HighScores for
 * online results until they arrive or fail. Starting a race swaps the OnGUI delegate to a loading
 * screen and loads the level scene. Sound, leaderboard mode and car color persist through
 * Properties and PlayerPrefs, and the static lastReachableMenuAtStartup lets a reloaded menu
 * reopen the last screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour, ButtonHandler {
	#region GUI methods
	/// <summary>
	/// OnGUI calls whichever method gui holds, so setLoading can switch the drawn overlay without
	/// extra flags.
	/// </summary>
	delegate void GUIMethod();
	public Camera menuCamera;
	public Material soundOn;
	public Material soundOff;
	public Renderer soundIcon;
	public TextMesh soundLabel;
	public GUISkin skin_loading;

	public TextMesh scoreMore_pos;
	public TextMesh scoreMore_time;
	public TextMesh scoreMore_name;
	public TextMesh scoreMore_info;

	public void Awake() {//RefreshSound
		refreshSound(false);
	}

	/// <summary>
	/// With inverse false it only applies the stored setting to the listener, icon and label; with
	/// true it flips the setting and persists it first. AudioListener.pause silences all game audio
	/// while sound is off.
	/// </summary>
	void refreshSound(bool inverse) {
		bool soundOn = Properties.SOUND;
		if(inverse) {
			soundOn = !soundOn;
			Properties.SOUND = soundOn;
		}
		AudioListener.pause = !soundOn;
		if(soundOn) {
			soundIcon.material = this.soundOn;
			soundLabel.text = "Sound : on";
		} else {
			soundIcon.material = soundOff;
			soundLabel.text = "Sound : off";
		}
	}

	private GUIMethod gui;
	private string nil;

	public void Start() {
		// Captured before any drag moves topMore, since it is both the upper clamp and the reset
		// point for the scrolling list.
		initTopMoreZ = topMore.transform.position.z;
		gui = emptyGui;
		resetPosition();
		Time.timeScale = 1.0f;

		// For each level, fills in its record label and either removes its lock object or writes
		// the unlock condition; each lookup is wrapped so that a missing object only skips that
		// step.
		for(int i=0; i<Properties.NB_LEVEL; i++) {
			try{
				TextMesh t = (TextMesh)GameObject.Find("lvl_" + i + "_record").GetComponent(typeof(TextMesh));//level names
				t.text = getLevelName(i);
			}catch{}
			
			
			if(isLevelUnlocked(i)) {
				try{
					Destroy(GameObject.Find("lvl_" + i + "_lock"));
				}catch{}
				
			} else {
				try{
					TextMesh t = (TextMesh)GameObject.Find("lvl_" + i + "_lock").GetComponentInChildren(typeof(TextMesh));
					// A locked level shows the previous level's max time, e.g. level 2 shows
					// getLevelMaxTime(1), which is 81.
					t.text = "Beat " + HUD.floatStr(Race.getLevelMaxTime(i-1)) + "\"\nat previous level !";
				}catch{}
				
			}
		}

		// These must be resolved before the stored button id is replayed, because the lvl_ path
		// writes to levelName and score.
		levelName = (TextMesh)levelNameGameObject.GetComponent(typeof(TextMesh));
		score = (TextMesh)scoreGameObject.GetComponent(typeof(TextMesh));
		// Being static, the id survives the scene reload after a race, so the menu reopens where
		// the player left; e.g. "lvl_2" reopens the game-type screen for level 2.
		if(lastReachableMenuAtStartup != null) {
			handle(lastReachableMenuAtStartup);
		}

		Race.COLOR_ID = PlayerPrefs.GetInt("color", 3);
		colorCar.renderer.material = colors[Race.COLOR_ID];
		Race.COLORS = colors;
	}

	static string lastReachableMenuAtStartup;
	int lastUnlockedLevel = -1;
	bool isLevelUnlocked(int levelId) {
		// -1 marks the cache as unread; the stored value is the highest unlocked level id, so
		// "lvl" = 2 unlocks levels 0, 1 and 2.
		if(lastUnlockedLevel == -1) {
			lastUnlockedLevel = PlayerPrefs.GetInt("lvl", 0);
		}
		return levelId <= lastUnlockedLevel;
	}

	public GameObject cameraTarget;
	public GameObject colorCar;
	public GameObject levelNameGameObject;
	public GameObject scoreGameObject;
	public GameObject gameType;
	public GameObject playButton;
	public List<Material> colors;

	#region --- top more ---
	public GameObject topMore;
	public TextMesh topMoreSwitch;
	#endregion

	Vector3 targetPosition;

	TextMesh levelName;
	TextMesh score;
	public TextMesh topSwitch;
	int menuStep;// -1:black screen - 0:start - 1:levels - 2:game mode - 3:color - 4:top more
	int currentLevelId;

	int onlineState = 0;//0:offline mode - 1:online mode loading

	void resetPosition() {
		// The starting view sits 300 units above the play button and 100 units in front of it.
		targetPosition = new Vector3(playButton.transform.position.x, playButton.transform.position.y+300, playButton.transform.position.z-100);
	}

	float initTopMoreZ;
	float oldMouseY;
	public void handle(string buttonId) {
	    // The order of tests matters: go_back_lvl, go_back_type, go_color and go_top_more must
	    // match before the generic go_ prefix, and lvl_race and lvl_time before the lvl_ prefix,
	    // which would otherwise try to parse "race" as a number.
	    if(buttonId.StartsWith ("go_main")) {
			menuStep = 0;
			resetPosition();
			lastReachableMenuAtStartup = null;
		} else if(buttonId.StartsWith("top_switch")) {
			Properties.ONLINETOP = !Properties.ONLINETOP;
			refreshTop();
		} else if(buttonId.StartsWith("go_back_lvl")) {
			menuStep = 1;
			moveTo(GameObject.Find("lvl_" + Race.RACE_ID));
			lastReachableMenuAtStartup = buttonId;
		} else if(buttonId == "mute_unmute") {
			refreshSound(true);
		} else if(buttonId.StartsWith("go_back_type")) {
			menuStep = 2;
			moveTo(gameType);
		} else if(buttonId == "go_color") {
			menuStep = 3;
			// Substring(3) turns "go_color" into "color", the name of the target object.
			moveTo(GameObject.Find(buttonId.Substring(3)));
		} else if(buttonId == "go_top_more") {
			menuStep = 4;
			resetTopMorePosition();
			moveTo(topMore);
		} else if(buttonId.StartsWith ("go_")) {
			menuStep = 1;
			moveTo(GameObject.Find(buttonId.Substring(3)));
			lastReachableMenuAtStartup = buttonId;
		} else if(buttonId == "lvl_race") {
			setLoading(true);
			Race.TYPE = Race.TYPE_RACE;
			tryLoadLevel(Race.RACE_ID);
		} else if(buttonId == "lvl_time") {
			setLoading(true);
			Race.TYPE = Race.TYPE_TIME;
			tryLoadLevel(Race.RACE_ID);
		} else if(buttonId.StartsWith("lvl_")) {
			menuStep = 2;
			moveTo(gameType);
			// "lvl_3" yields level 3, which is stored in Race.RACE_ID so the race and time buttons
			// know which scene to load.
			int levelId = int.Parse(buttonId.Substring(4));
			updateLevelInformations(levelId);
			Race.RACE_ID = levelId;
			lastReachableMenuAtStartup = buttonId;
		} else if(buttonId.StartsWith("color_")) {
			Race.COLOR_ID = int.Parse(buttonId.Substring(6));
			PlayerPrefs.SetInt("color", Race.COLOR_ID);
			PlayerPrefs.Save();
			colorCar.renderer.material = colors[Race.COLOR_ID];
			// After the color change, the menu returns to the game-type screen.
			handle("go_back_type");
		} else if(buttonId == "quit") {
			Application.Quit();
		}
	}
	
	void resetTopMorePosition() {
		topMore.transform.position = new Vector3(topMore.transform.position.x, topMore.transform.position.y, initTopMoreZ);
	}

	void tryLoadLevel(int levelId) {
		if(isLevelUnlocked(levelId)) {
			// Scenes are named lvl_ plus the level id; a locked id loads nothing.
			Application.LoadLevel("lvl_" + levelId);
		}
	}

	void updateLevelInformations(int levelId) {
		currentLevelId = levelId;
		levelName.text = getLevelName(levelId);
		displayScore(levelId, Properties.ONLINETOP);
	}

	void refreshTop() {
		displayScore(currentLevelId, Properties.ONLINETOP);
	}

	string getLevelName(int levelId) {
		if(levelId == 0) {
			return "Pool"; //"Pool"
		} else if(levelId == 1) {
			return "Beach"; //"Beach"
		} else if(levelId == 2) {
			return "Apart."; //"Apartment"
		} else if(levelId == 3) {
			return "Sitting r."; //"Sitting room"
		} else if(levelId == 4) {
			return "Kitchen"; //"Kitchen
		}
		return "n/a";
	}

	void displayScore(int levelId, bool online) {
		// Resetting here stops Update from polling a pending online request once the view switches
		// to local.
		onlineState = 0;

		if(!online) {
		    topSwitch.text = topMoreSwitch.text = "Show\nOnline TOP";
			List<PlayerTime> list = HighScores.getPlayersTimes(levelId);
			if(list == null || list.Count == 0) {
				scoreMore_pos.text = scoreMore_time.text = scoreMore_name.text = "";
				score.text = scoreMore_info.text = "No score...";
				return;
			}
			String content = "";
			// In local view the short score label takes the first five times, and the scrolling
			// list takes up to 100 rows with positions but no names.
			for(int i=0; i<5 && i<list.Count; i++) {
				PlayerTime currPlayer = list[i];
				content += HUD.floatStr(currPlayer.BestTime) + "\"\n";
			}
			score.text = content;



			String contentPos = "", contentTime = "";
			for(int i=0; i<100 && i<list.Count; i++) {
				PlayerTime currPlayer = list[i];
				contentPos += (i+1) + "\n";
				contentTime += HUD.floatStr(currPlayer.BestTime) + "\"\n";
			}
			scoreMore_info.text = "";
			scoreMore_pos.text = contentPos;
			scoreMore_time.text = contentTime;
			scoreMore_name.text = "";
		} else {
		    topSwitch.text = topMoreSwitch.text = "Show\nLocal TOP";
			scoreMore_pos.text = scoreMore_time.text = scoreMore_name.text = "";
			score.text = scoreMore_info.text = "Loading...";
			// The result is picked up later in Update while onlineState is 1.
			HighScores.requestOnline(levelId);
			onlineState = 1;
		}
	}

	void moveTo(GameObject target) {
		targetPosition = target.transform.position;
	}
	
	public void Update() {
		if(onlineState == 1) { // loading...
			// A failed request ends polling and shows a connection error.
			if(HighScores.requestHasCrashed()) {
				onlineState = 0;
				scoreMore_pos.text = scoreMore_time.text = scoreMore_name.text = "";
				score.text = scoreMore_info.text = "An error occured.\nPlease check your connection.";
			} else if(HighScores.requestIsDone()) {

				List<PlayerTime> list= HighScores.response();
				if(list == null || list.Count == 0) {
					score.text = scoreMore_info.text = "No score...";
				} else {
					onlineState = 0;
					String content = "";
					// Online rows include player names: five in the short label and up to 100 in
					// the list.
					for(int i=0; i<5 && i<list.Count; i++) {
						PlayerTime currPlayer = list[i];
						content += currPlayer.PlayerName + "  " + HUD.floatStr(currPlayer.BestTime) + "\"\n";
					}
					score.text = content;



					// MORE INFO !
					String contentPos = "", contentTime = "", contentName = "";
					for(int i=0; i<100 && i<list.Count; i++) {
						PlayerTime currPlayer = list[i];
						contentPos += (i+1) + "\n";
						contentTime += HUD.floatStr(currPlayer.BestTime) + "\"\n";
						contentName += currPlayer.PlayerName + "\n";
					}
					scoreMore_info.text = "";
					scoreMore_pos.text = contentPos;
					scoreMore_time.text = contentTime;
					scoreMore_name.text = contentName;
				}
			}
		}

		//	--- top more ---
		if(menuStep == 4) {
			// Dragging scrolls the top list: a press records the pointer height, and each held
			// frame moves topMore by a fifth of the vertical pointer movement.
			if(Input.GetMouseButtonDown(0)) {
				oldMouseY = Input.mousePosition.y;
			} else if(Input.GetMouseButton(0)) {
				float delta = (oldMouseY - Input.mousePosition.y) * 0.2f;
				// Moves of one pixel or less give a delta of at most 0.2 and are ignored;
				// oldMouseY is still updated, so small moves do not add up.
				if(Math.Abs(delta) > 0.2f) {
					float newZ = topMore.transform.position.z + delta;
					// Z stays between 880 and its starting value; e.g. dragging down 10 pixels
					// from the start gives delta +2, which Min cuts back to initTopMoreZ.
					newZ = Math.Min(initTopMoreZ, newZ);
					newZ = Math.Max(880f, newZ);
					topMore.transform.position = new Vector3(topMore.transform.position.x, topMore.transform.position.y, newZ);
					// Keeps the camera target on the moved list.
					moveTo(topMore);
				}
				oldMouseY = Input.mousePosition.y;
			}
		}
	}

// move to new place
	public void LateUpdate() {
		// Eases toward the target by a share of the remaining distance each frame; at 60 frames
		// per second the factor is about 0.05, so 5% of the gap closes per frame.
		cameraTarget.transform.position = Vector3.Lerp(
			cameraTarget.transform.position,
			targetPosition,
			Time.deltaTime * 3
		);
	}

	void setLoading(bool loading) {
		if(loading) {
			gui = loadingGui;
		} else {
			gui = emptyGui;
		}
	}

	void emptyGui() {

	}

	bool backPressed = false;
	void OnGUI() {
		// OnGUI runs several times per frame and GetKeyDown stays true for that whole frame, so
		// backPressed keeps one press from stepping back twice, e.g. from the type screen straight
		// to the start screen.
		if(!backPressed && Input.GetKeyDown(KeyCode.Escape)) {
			if(menuStep == 1) {
				handle("go_main");
			} else if(menuStep == 2) {
				handle("go_back_lvl");
			} else if(menuStep == 3 || menuStep == 4) {
				handle("go_back_type");
			} else if(menuStep == 0) {
			}
			backPressed = true;
		} else if(Input.GetKeyUp(KeyCode.Escape)) {
			backPressed = false;
		}
		gui();
	}

	#region drawings
	/// <summary>
	/// Draws a full-screen box with a centered label while the race scene loads.
	/// </summary>
	void loadingGui() {
		drawBackground();
		GUI.skin = skin_loading;
		
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "Loading...");
	}
	
	void drawBackground() {
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), nil);
	}
	#endregion
	#endregion
}
