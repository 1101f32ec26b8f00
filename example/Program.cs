// The start: the host's part (Host.cs) loads the plug-in and plays the game's side. Each line of
// standard input is typed into the ship's terminal and what the terminal shows is printed;
// "key NAME" presses that key for one frame, "frames N" runs N frames. End of input quits.
//   dotnet run --project example [folder]      (folder: settings and saves; default ./run)
using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;

// With the self-test on, the game is left to it: it hosts, plays and quits by itself.
bool selfTest = Environment.GetEnvironmentVariable("CHROMECOMPANY_AUTOTEST") == "1";
Host.Start(Path.GetFullPath(args.Length > 0 ? args[0] : "run"), !selfTest);
if (selfTest) Host.Frames(int.MaxValue);
string line;
while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 2 && words[0] == "key" && Enum.TryParse(words[1], true, out Key key))
    {
        Host.Press(key);
        Console.WriteLine("health " + Host.Player.health);
    }
    else if (words.Length == 2 && words[0] == "frames" && int.TryParse(words[1], out int n)) Host.Frames(n);
    else if (words.Length > 0)
    {
        Console.WriteLine(Host.Type(line.Trim()));
        Host.Terminal.screenText.text = "";
    }
}
