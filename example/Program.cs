// The host's part: what the mod loader and the game do around the plug-in (README.md, "Start").
System.Console.WriteLine("The host's part is not written yet: the plug-in's Plugin class is not in the build.");
