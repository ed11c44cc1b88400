using System;
using UnityEngine;

/// <summary>The start: plays the game headless, reading the host's commands from standard input.</summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadScene("LoadingScreen");
        string line;
        while ((line = Console.ReadLine()) != null && Shell.Execute(line))
        {
        }
    }
}
