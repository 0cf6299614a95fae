// The start: does the engine's part for the GamePlay scene and no more. It stores its key=value
// arguments in PlayerPrefs, as the main menu (not part of this code) would, and loads GamePlay, built
// as plain named objects. Then it reads lines from standard input: `wait N` runs N seconds of frames,
// any other line is a button press, that method sent to the TruckGamePlay object.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static TruckGamePlay GamePlay;

    public static bool Ended;

    static Program()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "GamePlay")
                BuildGamePlay();
            else
            {
                Console.WriteLine("scene " + scene.name + " is outside this code: the run ends");
                Ended = true;
            }
        };
    }

    public static void Main(string[] args)
    {
        Start(args);
        string line;
        while (!Ended && (line = Console.ReadLine()) != null)
            Press(line.Trim());
    }

    public static void Start(params string[] args)
    {
        PlayerPrefs.DeleteAll();
        Ended = false;
        foreach (string arg in args)
        {
            string[] pair = arg.Split('=');
            PlayerPrefs.SetInt(pair[0], int.Parse(pair[1]));
        }
        Time.timeScale = 1;
        SceneManager.LoadScene("GamePlay");
    }

    public static void Press(string line)
    {
        if (line.StartsWith("wait "))
            Engine.Run(float.Parse(line.Substring(5), CultureInfo.InvariantCulture));
        else if (line != "")
            GamePlay.gameObject.SendMessage(line);
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent?.transform;
        return obj;
    }

    static void BuildGamePlay()
    {
        GamePlay = Make("GamePlay").AddComponent<TruckGamePlay>();
        // Each object and Text that the scene sets on TruckGamePlay is a plain object named after its field.
        foreach (FieldInfo field in typeof(TruckGamePlay).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (field.FieldType == typeof(GameObject) && field.Name != "SelectedRickShaw")
                field.SetValue(GamePlay, Make(field.Name));
            else if (field.FieldType == typeof(Text))
                field.SetValue(GamePlay, Make(field.Name).AddComponent<Text>());
        }
        GamePlay.aListener = GamePlay.cameraSelection.AddComponent<AudioListener>();
        GamePlay.cameraSelection.AddComponent<CameraSelection>().offset = new Vector3(0, 3, -6);
        GamePlay.GameSounds = Make("GameSounds").AddComponent<SoundController>();
        GamePlay.GameSounds.ButtonAudioClip = new AudioClip { name = "ButtonClick" };
        GamePlay.GameSounds.photoAudioClip = new AudioClip { name = "PhotoClick" };
        for (int i = 0; i < 3; i++)
            Make("Star" + i, GamePlay.gameCompleteStars);
        Make("ObjectTimer", GamePlay.ObjectTarget).AddComponent<TargetTimer>().GamePlay = GamePlay;
        Make("CheckPointTimer", GamePlay.CheckPointTarget).AddComponent<TargetTimer>().GamePlay = GamePlay;
        GamePlay.assetsIcon = new[] { Make("AssetsIcon0"), Make("AssetsIcon1") };

        GamePlay.FreePositions = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GamePlay.FreePositions[i] = Make("FreePosition" + i);
            GamePlay.FreePositions[i].transform.position = new Vector3(100 * i, 0, 50);
        }

        GamePlay.TLevels = new GameObject[20];
        GamePlay.Levels = new LevelInfoRickShaw[20];
        for (int i = 0; i < 20; i++)
        {
            GamePlay.TLevels[i] = Make("Level" + i);
            GameObject spawn = Make("Spawn" + i, GamePlay.TLevels[i]);
            spawn.transform.position = new Vector3(10 * i, 0, 0);
            GamePlay.Levels[i] = new LevelInfoRickShaw
            {
                RickShawPosition = spawn,
                LevelHelpText = "Help for level " + i,
                ObjectiveText = "Objective of level " + i,
                isObjectCollection = i % 3 == 0,
                isPhotoCaptured = i % 3 == 1,
                isCheckpoint = i % 3 == 2,
                LTime = 30 + 5 * i,
                selectedAssetsIndex = i % 2,
                IsOffroadTrack = i % 4 < 2,
            };
        }

        // Two vehicles; each has its cargo sets (3 and 4 pieces) under its first child, and a driven wheel.
        GamePlay.RickShaws = new GameObject[2];
        for (int v = 0; v < 2; v++)
        {
            GameObject vehicle = GamePlay.RickShaws[v] = Make("RickShaw" + v);
            GameObject cargo = Make("Cargo", vehicle);
            for (int set = 0; set < 2; set++)
            {
                GameObject assets = Make("CargoSet" + set, cargo);
                for (int piece = 0; piece < 3 + set; piece++)
                    Make("CargoPiece" + piece, assets);
            }
            WheelCollider wheelCollider = Make("WheelCollider", vehicle).AddComponent<WheelCollider>();
            Make("Wheel", vehicle).AddComponent<WheelColliderSync>().TyreWheelColliderGameObject = wheelCollider.gameObject;
            RickShawController drive = vehicle.AddComponent<RickShawController>();
            drive.DriveWheels = new[] { wheelCollider };
            drive.MotorTorque = 400;
        }
    }
}
