// The start: the host's part only. It registers the scenes, loads the first one (the splash scene)
// and hands the console to the engine stand-in's player loop.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Application.LoadLevel(0);
		Player.Run(Console.In, Console.Out);
	}
}
