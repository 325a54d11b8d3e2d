using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The engine host's part: builds "Menu", runs frames paced in real time and, between frames,
/// carries out one typed command from standard input.
/// </summary>
public static class Program
{
	const string Usage = "commands: click NAME | drag NAME DX DY | gui LABEL | wait SECONDS | show [NAME] | quit";

	// The first scene is "Menu", or the one named on the command line (Menu1, which no script loads).
	public static void Main(string[] args)
	{
		Scenes.RegisterAll();
		EngineHost.Paced = true;
		EngineHost.LoadScene(args.Length > 0 ? args[0] : "Menu");

		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while((line = Console.ReadLine()) != null)
				commands.Add(line);
			commands.Add("quit");
		});
		reader.IsBackground = true;
		reader.Start();

		while(true)
		{
			EngineHost.Run(1f/30);
			string line;
			if(commands.TryTake(out line) && !Execute(line.Trim()))
				break;
		}
		PlayerPrefs.Save();
		Environment.Exit(0);
	}

	// Runs one command; false on quit.
	static bool Execute(string line)
	{
		int sp = line.IndexOf(' ');
		string cmd = sp < 0 ? line : line.Substring(0, sp);
		string arg = sp < 0 ? string.Empty : line.Substring(sp + 1).Trim();
		string[] args = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float dx, dy, seconds;
		try
		{
			if(cmd == "quit")
				return false;
			else if(cmd == "click" && arg != string.Empty)
			{
				if(!EngineHost.Click(arg))
					Console.WriteLine("no such clickable object: "+arg);
			}
			else if(cmd == "drag" && args.Length == 3 && Num(args[1], out dx) && Num(args[2], out dy))
			{
				if(!EngineHost.Drag(args[0], dx, dy))
					Console.WriteLine("no such clickable object: "+args[0]);
			}
			else if(cmd == "gui" && arg != string.Empty)
				EngineHost.PressGui(arg);
			else if(cmd == "wait" && args.Length == 1 && Num(args[0], out seconds))
				EngineHost.Run(seconds);
			else if(cmd == "show")
				Show(arg);
			else if(cmd != string.Empty)
				Console.WriteLine(Usage);
		}
		catch(Exception e)
		{
			Console.WriteLine(e);
		}
		return true;
	}

	static bool Num(string s, out float f)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
	}

	// Active objects (roots, each followed by its children, indented); with a name, that object only.
	static void Show(string name)
	{
		if(name != string.Empty)
		{
			GameObject go = GameObject.Find(name);
			if(go == null)
				Console.WriteLine("no such object: "+name);
			else
				Print(go.transform, 0);
			return;
		}
		foreach(GameObject go in EngineHost.ActiveObjects())
			if(go.transform.parent == null)
				Print(go.transform, 0);
	}

	static void Print(Transform t, int depth)
	{
		if(!t.gameObject.activeInHierarchy)
			return;
		TextMesh text = t.GetComponent<TextMesh>();
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}{1} {2:0.00} {3:0.00}{4}", new string(' ', 2*depth), t.name,
			t.position.x, t.position.y, text != null ? " \""+(text.text ?? "").Replace("\n", "\\n")+"\"" : string.Empty));
		for(int i = 0; i < t.childCount; i++)
			Print(t.GetChild(i), depth + 1);
	}
}
