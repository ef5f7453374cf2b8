// The start of the program: plays the Unity player's part. It boots the engine stand-in, loads scene
// Start with the project's start object in it, runs the frames, and hands each typed line to the
// stand-in console (show, click PATH, enter PATH, exit PATH, set PATH VALUE, key NAME, look PITCH YAW,
// gaze PATH X Y, drag DX DY, pinch D, wait SECONDS, quit).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Boot()
    {
        SceneManager.LoadScene("Start");
        EngineLoop.Frame();
        new GameObject("AppStart").AddComponent<AppStart>();
        EngineLoop.RunSeconds(1f);
    }

    public static void Main(string[] args)
    {
        Boot();
        StandInConsole.Run(Console.In, Console.Out);
    }
}
