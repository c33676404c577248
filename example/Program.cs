using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's host part: starts the menu and runs the stand-in's frames, reading commands, one a
/// line, from standard input until input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.Start("Menu");
        string line;
        while(!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
    }

    static float Number(string _word)
    {
        return float.Parse(_word, CultureInfo.InvariantCulture);
    }

    static void Run(string[] _words)
    {
        switch(_words.Length == 0 ? "" : _words[0])
        {
            case "":
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(_words[1], true));
                break;
            case "axis":
                Input.Horizontal = Number(_words[1]);
                Input.Vertical = Number(_words[2]);
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(_words[1]), Number(_words[2]));
                break;
            case "button":
                Input.MouseButton = _words[1] == "1";
                break;
            case "step":
                for(int i = 0; i < int.Parse(_words[1]) && !Engine.HasQuit; ++i)
                {
                    Engine.RunFrame();
                }
                break;
            case "show":
                foreach(var transform in UnityEngine.Object.FindObjectsOfType<Transform>())
                {
                    Console.WriteLine(transform.name + " " + transform.position);
                }
                foreach(var text in UnityEngine.Object.FindObjectsOfType<Text>())
                {
                    Console.WriteLine(text.name + (text.enabled ? " shows: " : " hidden: ") + text.text);
                }
                break;
            default:
                Console.WriteLine("commands: key NAME, axis H V, mouse X Y, button 1|0, step N, show");
                break;
        }
    }
}
