// Starts the game at its Title scene and carries out the host's commands from a file, or from
// standard input: dotnet run --project example [-- FILE]
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        using (var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
        {
            Host.Start();
            Host.Run(input);
        }
    }
}
