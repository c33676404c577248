using System;
using System.IO;
using System.Linq;
using UnityEngine;

// The engine stand-in is one static world, so the tests take turns.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the example joins it, and reads back what it printed.
/// </summary>
static class Play
{
    static StringWriter s_output;

    public static void Start(string _scene)
    {
        Scenes.Register();
        UnityEngine.Random.InitState(1);
        s_output = new StringWriter();
        Console.SetOut(s_output);
        Engine.Start(_scene);
    }

    /// <summary>
    /// The game scene at the given level, once its in transition has ended.
    /// </summary>
    public static void Level(int _index)
    {
        Start("Level1");
        Find<GameLogic>().CurrentLevel = _index;
        Steps(32);
    }

    public static void Steps(int _frames)
    {
        for(int i = 0; i < _frames; ++i)
        {
            Engine.RunFrame();
        }
    }

    public static bool StepUntil(Func<bool> _done, int _frames)
    {
        for(int i = 0; i < _frames && !_done(); ++i)
        {
            Engine.RunFrame();
        }
        return _done();
    }

    static string[] Lines()
    {
        return s_output.ToString().Split(Environment.NewLine);
    }

    public static int Count(string _line)
    {
        return Lines().Count(_l => _l == _line);
    }

    public static string[] Sounds()
    {
        return Lines().Where(_l => _l.Contains(" plays ")).ToArray();
    }

    public static T Find<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public static T[] FindAll<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>();
    }

    public static Transform Player()
    {
        return Find<PlayerMovement>().transform;
    }

    /// <summary>
    /// Puts the pointer on a point of the level, seen through the main camera: 32 pixels a unit
    /// from the middle of the screen.
    /// </summary>
    public static void Aim(Vector3 _point)
    {
        Vector3 camera = Camera.main.transform.position;
        Input.mousePosition = new Vector3((_point.x - camera.x) * 32 + Screen.width / 2, (_point.y - camera.y) * 32 + Screen.height / 2);
    }
}
