// The program's start: loads Home, then reads one command a line from standard input.
using System;

public static class Program
{
    public static void Main()
    {
        var host = new GameHost("prefs.txt", Console.Out);
        Console.Write(GameHost.Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            Console.Write(host.Command(line));
        }
    }
}
