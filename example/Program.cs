using System;

/// <summary>
/// The start: builds the scene, shows the first screen, then plays the typed commands, one a line,
/// until quit or the end of the input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Commands commands = new Commands(GameScene.Build());
        Console.WriteLine(commands.Show());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(commands.Run(line));
        }
    }
}
