/*
 * Reads the command-line options, starts the game through Runner, then feeds each line of standard
 * input to Runner.Execute and prints any non-empty output. It stops at end of input or once the
 * engine asks to quit. It returns 2 for bad options and 0 otherwise.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

// The start: optional --seed N and --screen WxH, then one typed command a line from standard input.
public static class Program
{
    public static int Main(string[] args)
    {
        int? seed = null;
        int width = Runner.DefaultWidth, height = Runner.DefaultHeight;
        for (int i = 0; i < args.Length; i++)
        {
            // A --seed whose value is missing or not an integer falls through to the usage error.
            if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out var n))
            {
                seed = n;
                // Skips the value just consumed.
                i++;
            }
            else if (args[i] == "--screen" && i + 1 < args.Length
                && Regex.Match(args[i + 1], @"^([1-9]\d{0,4})x([1-9]\d{0,4})$") is var m && m.Success)
            {
                (width, height) = (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
                i++;
            }
            else
            {
                // Any unrecognised or malformed option ends the run before the game starts.
                Console.Error.WriteLine("usage: dotnet run --project example [-- --seed N] [--screen WxH]");
                return 2;
            }
        }
        Console.OutputEncoding = Encoding.UTF8;
        // UTF-8 both ways, so the Cyrillic captions print and typed text reads back intact.
        Console.InputEncoding = Encoding.UTF8;
        Runner.Start(seed, width, height);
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
