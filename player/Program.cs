using System;

/// <summary>The start: `dotnet run --project player -- [--data DIR]`, then one command a line on standard input.</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = "data";
        for (int i = 0; i < args.Length - 1; i++) if (args[i] == "--data") data = args[i + 1];
        GamePlayer player = new GamePlayer(data, Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!player.Exec(line)) break;
        }
        return 0;
    }
}
