using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds the main menu object, runs frames at 30 per second and reads commands, one a line:
/// click X Y, hold X Y SECONDS, drag X1 Y1 X2 Y2 (GUI coordinates, from the top left), key NAME, wait SECONDS, quit.
/// After each it prints the controls drawn on the last frame and any level loaded.
/// </summary>
public static class Program
{
	public static void Main()
	{
		MenuScene.Build();
		Engine.Step();
		int levelsShown = 0;
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
			switch (w[0])
			{
				case "click": Press(F(1), F(2)); Release(); break;
				case "hold": Press(F(1), F(2)); Engine.Run(F(3)); Release(); break;
				case "drag":
					Press(F(1), F(2));
					for (int i = 1; i <= 10; i++) { MoveTo(F(1) + (F(3) - F(1)) * i / 10f, F(2) + (F(4) - F(2)) * i / 10f); Engine.Step(); }
					Release();
					break;
				case "key": Input.SetKey(w[1], true); Engine.Step(); Input.SetKey(w[1], false); Engine.Step(); break;
				case "wait": Engine.Run(F(1)); break;
				case "quit": return;
				default: Console.WriteLine("unknown command: " + line); continue;
			}
			Console.WriteLine("> " + line);
			Console.WriteLine(GUI.DescribeLastFrame());
			for (; levelsShown < Engine.LevelsLoaded.Count; levelsShown++) Console.WriteLine("level loaded: " + Engine.LevelsLoaded[levelsShown]);
		}
	}

	static void MoveTo(float x, float y) { Input.SetMousePosition(new Vector3(x, Screen.height - y, 0f)); }
	static void Press(float x, float y) { MoveTo(x, y); Input.SetMouseButton(0, true); Engine.Step(); }
	static void Release() { Input.SetMouseButton(0, false); Engine.Step(); }
}
