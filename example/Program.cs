using System;
using System.Text;
using UnityEngine;

// The start: optional --seed N, then one typed command a line from standard input.
public static class Program
{
    public static int Main(string[] args)
    {
        int? seed = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out var n))
            {
                seed = n;
                i++;
            }
            else
            {
                Console.Error.WriteLine("usage: dotnet run --project example [-- --seed N]");
                return 2;
            }
        }
        Console.OutputEncoding = Encoding.UTF8;
        Console.InputEncoding = Encoding.UTF8;
        Runner.Start(seed);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var output = Runner.Execute(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
        }
        return 0;
    }
}
