// Starts the host: dotnet run --project example -- [scene] [--data FOLDER] [--study-url URL]
// then reads one input event per line from standard input (see Host.Run) and prints the screen on "show".
using System;

string scene = "titleScreen", data = null, studyUrl = null;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--data") data = args[++i];
    else if (args[i] == "--study-url") studyUrl = args[++i];
    else scene = args[i];
}
var host = new Host(data, studyUrl);
host.Start(scene);
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    try { Console.Write(host.Run(line)); }
    catch (Exception e) { Console.WriteLine("! " + e.Message); }
}
