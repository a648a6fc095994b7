// Stand-in for the engine's scene files: the player builds each scene in code, with only the
// objects, names, links and positions that the scripts look up. Art is a blank placeholder named
// after its field.
using System.Collections.Generic;
using UnityEngine;

static class Scenes
{
  public static void Register()
  {
    Engine.Scenes.Add(new KeyValuePair<string, System.Action>("menu", Menu));
    for (int i = 0; i < Properties.NB_LEVEL; i++)
    {
      int level = i;
      Engine.Scenes.Add(new KeyValuePair<string, System.Action>("lvl_" + i, () => Level(level)));
    }
    Engine.Scenes.Add(new KeyValuePair<string, System.Action>("welcome", Welcome));
  }

  static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null)
  {
    var g = new GameObject(name);
    g.transform.position = new Vector3(x, y, z);
    if (parent != null) g.transform.parent = parent.transform;
    return g;
  }

  static T Add<T>(string name, GameObject parent = null) where T : Component => Obj(name, parent: parent).AddComponent<T>();
  static T Art<T>(string name) where T : Object, new() => new T { name = name };

  static void Menu()
  {
    var menu = Obj("menu");
    var m = menu.AddComponent<MainMenu>();
    m.cameraTarget = Obj("cameraTarget", 0, 300, -100);
    m.menuCamera = Add<Camera>("menuCamera", m.cameraTarget);
    m.colorCar = Add<Renderer>("colorCar").gameObject;
    m.levelNameGameObject = Add<TextMesh>("levelName").gameObject;
    m.scoreGameObject = Add<TextMesh>("score").gameObject;
    m.playButton = Obj("play");
    Obj("levels", 0, 0, 200);
    Obj("color", 0, 0, 600);
    m.gameType = Obj("type", 0, 0, 400);
    m.topMore = Obj("top_more", 200, 0, 1000);
    m.topMoreSwitch = Add<TextMesh>("topMoreSwitch", m.topMore);
    m.topSwitch = Add<TextMesh>("topSwitch");
    m.soundIcon = Add<Renderer>("soundIcon");
    m.soundLabel = Add<TextMesh>("soundLabel");
    m.soundOn = Art<Material>("soundOn");
    m.soundOff = Art<Material>("soundOff");
    m.skin_loading = Art<GUISkin>("skin_loading");
    m.scoreMore_pos = Add<TextMesh>("scoreMore_pos", m.topMore);
    m.scoreMore_time = Add<TextMesh>("scoreMore_time", m.topMore);
    m.scoreMore_name = Add<TextMesh>("scoreMore_name", m.topMore);
    m.scoreMore_info = Add<TextMesh>("scoreMore_info", m.topMore);
    m.colors = new List<Material>();
    for (int i = 0; i < 4; i++) m.colors.Add(Art<Material>("colors_" + i));
    var ids = new List<string> { "go_levels", "mute_unmute", "quit", "lvl_race", "lvl_time", "go_color", "go_top_more",
      "top_switch", "go_back_lvl", "go_back_type", "go_main" };
    for (int i = 0; i < Properties.NB_LEVEL; i++)
    {
      Obj("lvl_" + i, 100 * i - 200, 0, 300);
      Add<TextMesh>("lvl_" + i + "_record");
      Add<TextMesh>("lvl_" + i + "_lock_text", Obj("lvl_" + i + "_lock"));
      ids.Add("lvl_" + i);
    }
    for (int i = 0; i < 4; i++) ids.Add("color_" + i);
    foreach (var id in ids)
    {
      var b = Add<button>("button_" + id);
      b.handler = menu;
      b.id = id;
      b.audioSource = b.gameObject.AddComponent<AudioSource>();
      b.clickSound = Art<AudioClip>("clickSound");
    }
  }

  static void Welcome()
  {
    var m = Obj("welcome").AddComponent<Menu>();
    m.skin = Art<GUISkin>("skin");
    m.welcome_skin = Art<GUISkin>("welcome_skin");
  }

  static void Level(int levelId)
  {
    var terrain = Obj("terrain");
    var hud = terrain.AddComponent<HUD>();
    hud.levelId = levelId;
    hud.font = Art<Font>("font");
    hud.leftTexture = Art<Texture>("leftTexture");
    hud.rightTexture = Art<Texture>("rightTexture");
    hud.upTexture = Art<Texture>("upTexture");
    hud.downTexture = Art<Texture>("downTexture");
    hud.skin = Art<GUISkin>("skin");
    hud.skin_pos_big = Art<GUISkin>("skin_pos_big");
    hud.skin_pos_tiny = Art<GUISkin>("skin_pos_tiny");
    hud.skin_time = Art<GUISkin>("skin_time");
    hud.skin_cptime = Art<GUISkin>("skin_cptime");
    hud.MainCamera = Add<Camera>("MainCamera");
    hud.soundOn = Art<Texture>("soundOn");
    hud.soundOff = Art<Texture>("soundOff");
    hud.Ghost = Obj("ghost");

    var car = Obj("car");
    hud.Car = car;
    car.AddComponent<Renderer>();
    car.AddComponent<Rigidbody>();
    car.AddComponent<AudioSource>();
    car.AddComponent<Collider>();
    var v = car.AddComponent<Voiture>();
    v.Torque = 300;
    v.Steer = 20;
    v.BrakeTorque = 500;
    v.stop_1 = Add<Light>("stop_1", car);
    v.stop_2 = Add<Light>("stop_2", car);
    v.arriere = Add<Light>("arriere", car);
    WheelCollider Wheel(string name)
    {
      var w = Add<WheelCollider>(name, car);
      w.gameObject.AddComponent<Roues>().CorrespondingCollider = w;
      w.gameObject.AddComponent<ParticleSystem>();
      w.gameObject.AddComponent<AudioSource>();
      return w;
    }
    v.FrontLeftWheel = Wheel("FrontLeftWheel");
    v.FrontRightWheel = Wheel("FrontRightWheel");
    v.BackLeftWheel = Wheel("BackLeftWheel");
    v.BackRightWheel = Wheel("BackRightWheel");
    v.currentCamera = hud.MainCamera;
    v.terrain = terrain;
    v.Arrow = Obj("Arrow", parent: car);
    v.boumAudioClip = Art<AudioClip>("boumAudioClip");

    var checkpoints = new[] { new Vector3(100, 0, 0), new Vector3(100, 0, 100), new Vector3(0, 0, 100) };
    for (int i = 0; i < checkpoints.Length; i++)
    {
      var cp = Obj("cp_" + (i + 1), checkpoints[i].x, 0, checkpoints[i].z);
      cp.AddComponent<Collider>();
      Add<ParticleSystem>("ps1", cp);
      Add<Light>("pl1", cp).enabled = false;
    }
    Obj("TIME");
    var race = Obj("RACE");
    for (int i = 0; i < 3; i++)
    {
      var cpu = Obj("cpu" + i, parent: race);
      cpu.AddComponent<Renderer>();
      var driver = cpu.AddComponent<VoitureCPU>();
      driver.id = i + 1;
      driver.speed = 20 + 5 * i;
    }
    Obj("t_prtcl_1", 50).AddComponent<Collider>();
    var effect = Obj("prtcl_1", 50);
    effect.AddComponent<ParticleSystem>();
    effect.AddComponent<AudioSource>();
    var mine = Obj("mine_1", 100, 0, 50);
    mine.AddComponent<Collider>();
    mine.AddComponent<ParticleSystem>();
    mine.AddComponent<AudioSource>().clip = Art<AudioClip>("mineClip");
  }
}
