using System;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: builds the scene with PlayerPrefs kept in PlayerPrefs.txt, runs a few frames, then
/// runs one typed command a line from standard input until quit, end of input or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Host.Output = Console.WriteLine;
        Scene.Build("PlayerPrefs.txt");
        Host.Run(0.1f);
        Console.WriteLine(Commands.Help);
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            if (Commands.Run(line) == null) break;
        }
        if (Host.Quit) Console.WriteLine("(the game has quit)");
    }
}
