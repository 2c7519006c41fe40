using System;

/// <summary>The start: loads the main menu, then plays the commands read from standard input.</summary>
public static class Program
{
    public static void Main()
    {
        Commands.Start();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            var result = Commands.Run(line);
            if (result != "") Console.WriteLine("> " + line.Trim() + ": " + result);
        }
    }
}
