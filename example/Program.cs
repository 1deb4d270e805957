using System;
using UnityEngine;

public static class Program
{
	/// <summary>Starts the first scene, or the scene named on the command line, then reads commands.</summary>
	public static void Main(string[] args)
	{
		Host.Setup();
		Engine.LoadScene(args.Length > 0 ? args[0] : Host.firstScene);
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			Commands.Run(line);
	}
}
