// The start: the host's part (Host.cs) loads the plug-in and plays the game's side. Each line of
// standard input is typed into the ship's terminal and what the terminal shows is printed;
// "key NAME" presses that key for one frame, "click" the left mouse button, "look N" tilts the view N
// degrees down, "frames N" runs N frames, "lever" pulls the ship's lever, "door" goes through the main
// entrance; after each of these, what the screen shows that changed is printed. End of input quits.
//   dotnet run --project example [folder] [mode]   (folder: settings and saves, default ./run;
//                                                   mode: the host panel's game mode, e.g. hardcore)
using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;

// With the self-test on, the game is left to it: it hosts, plays and quits by itself.
bool selfTest = Environment.GetEnvironmentVariable("CHROMECOMPANY_AUTOTEST") == "1";
Host.Start(Path.GetFullPath(args.Length > 0 ? args[0] : "run"), !selfTest, args.Length > 1 ? args[1] : null);
if (selfTest) Host.Frames(int.MaxValue);
else Host.Screen();
string line;
while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 2 && words[0] == "key" && Enum.TryParse(words[1], true, out Key key))
    {
        Host.Press(key);
        Console.WriteLine("health " + Host.Player.health);
    }
    else if (words.Length == 1 && words[0] == "click") Host.Click();
    else if (words.Length == 2 && words[0] == "look" && float.TryParse(words[1], out float degrees)) Host.Look(degrees);
    else if (words.Length == 2 && words[0] == "frames" && int.TryParse(words[1], out int n)) Host.Frames(n);
    else if (words.Length == 1 && words[0] == "lever")
    {
        Host.Pull();
        var round = StartOfRound.Instance;
        Console.WriteLine(round.shipHasLanded ? "ship: landed on " + round.currentLevel.PlanetName : "ship: in orbit");
    }
    else if (words.Length == 1 && words[0] == "door")
    {
        Host.Door();
        Console.WriteLine(Host.Player.isInsideFactory ? "inside the facility" : "outside");
    }
    else if (words.Length > 0)
    {
        Console.WriteLine(Host.Type(line.Trim()));
        Host.Terminal.screenText.text = "";
        Host.Screen();
        continue;
    }
    else continue;
    foreach (string shown in Host.Screen()) Console.WriteLine(shown);
}
