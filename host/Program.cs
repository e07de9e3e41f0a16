// The start: plays Unity's part for the game's scripts. Boots the first scene ("Island"), then reads
// typed commands from standard input, one a line (see README.md).
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		var host = new GameHost(Console.Out);
		host.Boot();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!host.Execute(line)) break;
		}
		return 0;
	}
}
