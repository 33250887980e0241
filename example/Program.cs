// The start: builds the scene, then runs the player loop on typed commands, one a line, until
// the game quits or the input ends. See README.md for the commands.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		GameScene.Build();
		Player.Frame();
		string line;
		while (!Player.quit && (line = Console.ReadLine()) != null)
		{
			try
			{
				string output = Host.Run(line);
				if (output != null) Console.WriteLine(output);
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("? " + e.Message);
			}
		}
		return 0;
	}
}
