using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh player: the example's scene with PlayerPrefs in memory, driven by the
/// typed commands of the start.
/// </summary>
public abstract class Play
{
    protected readonly StringBuilder log = new StringBuilder();
    protected readonly Scene s;

    protected Play()
    {
        Store.Paid = false;
        Host.Output = line => log.AppendLine(line);
        Random.InitState(7);
        s = Scene.Build();
        Host.Run(0.1f);
    }

    /// <summary>Runs the commands and returns everything printed meanwhile.</summary>
    protected string Do(params string[] lines)
    {
        int start = log.Length;
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
        return log.ToString(start, log.Length - start);
    }
}
