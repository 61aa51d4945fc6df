using System;
using System.Linq;

/// <summary>
/// Starts the game headless: builds the scene, then reads the host's commands from standard input.
/// Usage: dotnet run --project example [-- --snow]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        ExampleScene.Build(args.Contains("--snow"));
        var commands = new Commands(Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null && commands.Execute(line))
        {
        }
    }
}
