/*
 * Drives the game from console lines, printing each reply; "quit" still reaches the game before
 * the loop stops, and so does the line after which QuitCalled is found set.
 */
using System;

static class Program
{
	static void Main(string[] args)
	{
		Game game = Game.Start(args);
		Console.Write(game.StartOutput);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.Write(game.Do(line));
			if (line.Trim() == "quit" || UnityEngine.Application.QuitCalled) break;
		}
	}
}
