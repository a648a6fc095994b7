// Stand-in for the engine's player: a console program that loads scene 0 on the engine
// stand-in and runs its frames as the typed commands ask, one command a line (see README.md).
// Where the physics engine would report something, a command says it instead.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

static class Program
{
  static int Main(string[] args)
  {
    int data = Array.IndexOf(args, "--data");
    // The real player chooses its data folder itself; here "--data <folder>" lets the host choose
    // the folder that holds the PlayerPrefs file.
    if (data >= 0 && data + 1 < args.Length) Application.persistentDataPath = args[data + 1];
    Scenes.Register();
    Engine.Load(Engine.Scenes[0].Key);
    Step();
    string line;
    while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
    {
      line = line.Trim();
      if (line.Length == 0) continue;
      if (Console.IsInputRedirected) Console.WriteLine("> " + line);
      try
      {
        Run(line);
      }
      catch (Exception e)
      {
        Console.WriteLine("error: " + e.Message);
      }
    }
    // The engine writes PlayerPrefs to disk when the application quits.
    PlayerPrefs.Save();
    return 0;
  }

  /// <summary>One frame, and the first frame of a level that it loaded. Frames take real time while a WWW request runs.</summary>
  static void Step()
  {
    Engine.Frame();
    if (Engine.LevelLoaded) Engine.Frame();
    // Unlike the player, which runs in real time, frames here run back to back. Only while a WWW
    // request is pending does each frame also sleep its FrameTime.
    if (WWW.Pending > 0) Thread.Sleep((int)(Engine.FrameTime * 1000));
  }

  static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
  static IEnumerable<T> All<T>() where T : Component => Engine.Objects.Select(g => g.GetComponent<T>()).Where(c => c != null);
  static T Find<T>() where T : Component => All<T>().FirstOrDefault();

  static void Run(string line)
  {
    int space = line.IndexOf(' ');
    string command = space < 0 ? line : line.Substring(0, space);
    string arg = space < 0 ? "" : line.Substring(space + 1);
    string[] args = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var car = Find<Voiture>();
    switch (command)
    {
      case "click":
        var b = All<button>().FirstOrDefault(c => c.id == arg);
        if (b == null) Console.WriteLine("no 3D button " + arg);
        else b.OnMouseDown();
        Step();
        break;
      case "press":
        GUI.Pressed = arg;
        Step();
        if (GUI.Pressed != null) Console.WriteLine("no button \"" + arg + "\" was drawn");
        else Step();
        GUI.Pressed = null;
        break;
      case "type":
        GUI.Typed = arg;
        Step();
        GUI.Typed = null;
        break;
      case "key":
        var key = Enum.Parse<KeyCode>(arg);
        Input.KeysDown.Add(key);
        Step();
        Input.KeysUp.Add(key);
        Step();
        break;
      case "axis":
        Input.Axes[args[0]] = Number(args[1]);
        Step();
        break;
      case "touch":
        Input.Touches.Clear();
        if (args.Length == 2)
        {
          Input.Touches.Add(new Touch { position = new Vector2(Number(args[0]), Number(args[1])) });
          Input.MousePressed = true;
        }
        Step();
        break;
      case "drag":
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Input.MouseHeld = Input.MousePressed = true;
        Step();
        for (int i = 0; i < 5; i++)
        {
          Input.mousePosition.y += Number(arg) / 5;
          Step();
        }
        Input.MouseHeld = false;
        Step();
        break;
      case "wait":
        // The player's clock would run on by itself; here "wait n" runs n / FrameTime frames,
        // rounded, so "wait 1" gives 50 frames at 0.02 s. It stops early once the game asks to
        // quit.
        for (int i = (int)Math.Round(Number(arg) / Engine.FrameTime); i > 0 && !Engine.QuitRequested; i--) Step();
        break;
      case "load":
        if (int.TryParse(arg, out int index)) Application.LoadLevel(index);
        else Application.LoadLevel(arg);
        Step();
        break;
      case "show":
        Show(car);
        break;
      case "quit":
        Application.Quit();
        break;
      case "enter":
        var trigger = GameObject.Find(arg);
        if (trigger == null)
        {
          Console.WriteLine("no object " + arg);
          break;
        }
        car.transform.position = trigger.transform.position;
        car.OnTriggerEnter(trigger.collider);
        Step();
        break;
      case "hit":
        car.OnCollisionEnter(new Collision { rigidbody = new Rigidbody(), relativeVelocity = new Vector3(0, 0, Number(arg)) });
        Step();
        break;
      case "physics":
        foreach (var w in All<WheelCollider>())
        {
          w.rpm = Number(args[0]);
          w.GroundHit.sidewaysSlip = Number(args[1]);
        }
        car.rigidbody.velocity = new Vector3(0, 0, Number(args[2]));
        Step();
        break;
      default:
        Console.WriteLine("unknown command " + command);
        break;
    }
  }

  static string Escaped(string s) => (s ?? "").Replace("\n", "\\n");
  static string F(float f) => (f + 0f).ToString("0.##", CultureInfo.InvariantCulture);

  static void Show(Voiture car)
  {
    Console.WriteLine("level: " + Application.loadedLevelName);
    foreach (var c in GUI.Calls)
      Console.WriteLine(c.kind + " \"" + Escaped(c.text) + "\"" + (c.color.Equals(Color.white) ? "" : " " + c.color));
    foreach (var t in All<TextMesh>())
      Console.WriteLine(t.name + ": " + Escaped(t.text));
    var menu = Find<MainMenu>();
    if (menu != null)
    {
      Console.WriteLine("camera target: " + menu.cameraTarget.transform.position);
      Console.WriteLine("car colour: " + menu.colorCar.renderer.material?.name);
    }
    if (car == null) return;
    Console.WriteLine("car: motorTorque " + F(car.FrontLeftWheel.motorTorque) + " steerAngle " + F(car.FrontLeftWheel.steerAngle)
      + " brakeTorque " + F(car.BackLeftWheel.brakeTorque));
    Console.WriteLine("lights: stop " + F(car.stop_1.intensity) + " " + F(car.stop_2.intensity) + " arriere " + F(car.arriere.intensity));
    Console.WriteLine("engine pitch " + F(car.audio.pitch) + ", fieldOfView " + F(car.currentCamera.fieldOfView));
    var playing = All<ParticleSystem>().Where(p => p.isPlaying)
      .Select(p => (p.transform.parent == null ? "" : p.transform.parent.name + "/") + p.name);
    Console.WriteLine("playing: " + string.Join(", ", playing));
    Console.WriteLine("car sounds: " + string.Join(", ", car.audio.OneShots.Select(s => s?.name)) + "; explosions " + car.rigidbody.Explosions.Count);
    var colours = new[] { "car", "cpu0", "cpu1", "cpu2" }.Select(GameObject.Find).Where(g => g != null)
      .Select(g => g.name + " " + g.renderer.material?.name);
    Console.WriteLine("colours: " + string.Join(", ", colours));
    var ghost = GameObject.Find("ghost");
    Console.WriteLine("ghost: " + (ghost == null ? "none" : ghost.transform.position.ToString()));
    Console.WriteLine("ads: " + (AdvertisementHandler.Shown ? "shown" : "hidden"));
  }
}
