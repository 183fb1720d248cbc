using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the host's scenes, as typed commands do. Each test starts as a new
/// process would, with cleared preferences; it fails on any exception the game throws.</summary>
public abstract class Playing : IDisposable
{
	protected static Board board { get { return Board.instance; } }

	protected Playing()
	{
		Engine.Reset();
		foreach (Type t in typeof(Board).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
		{
			foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer == null) continue;
			var init = new DynamicMethod("init", null, Type.EmptyTypes, t.Module, true);
			var il = init.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			init.Invoke(null, null);
		}
		Engine.Reset();
	}

	public void Dispose() { Assert.Equal(0, Engine.errors); }

	protected static void Start(string scene) { Host.Start(scene, false); }
	protected static void Wait(float seconds) { Host.Wait(seconds); }
	protected static void Tap(string name) { Assert.Equal("", Host.Tap(name)); }
	protected static void Drag(string name, string target) { Assert.Equal("", Host.Drag(name, target)); }
	protected static void Key(string key) { Assert.Equal("", Host.Key(key)); }
	protected static string Look() { return Host.Look(); }
	protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	protected static string Text(string name) { return Find<TextMesh>(name).text; }
	protected static bool Shown(string name) { return GameObject.Find(name) != null; }

	/// <summary>Starts a game scene and deals, then waits until the cards are in play.</summary>
	protected static void Deal(string scene = "game_screen_forest")
	{
		Start(scene);
		Tap("stack_deck");
		Wait(5);
		Assert.Equal(Board.GS_GAME, board.state);
	}

	protected static string Pile(string name) { return Host.Pile(Find<Stack>(name)); }

	/// <summary>Lays out a position with the game's own Undo: one string a pile, in the board's order
	/// (deck, waste, tableau 1-7, foundations 1-4); # marks a face-down card. Cards left out are taken off the table.</summary>
	protected static void Position(params string[] piles)
	{
		var u = new Undo();
		for (int s = 0; s < piles.Length; s++)
			foreach (string c in piles[s].Split(' ', StringSplitOptions.RemoveEmptyEntries))
			{
				Card card = board.cardlist.First(k => k.name == c.TrimStart('#'));
				u.cards.Add(new Undo.UndoCard { val = card.val, color = card.color, flip = c[0] == '#', stackid = s });
			}
		u.Restore(board);
		foreach (Card card in board.cardlist) card.gameObject.SetActive(board.allstacks.Contains(card.stack) && card.stack.cardlist.Contains(card));
		Wait(1);
	}

	/// <summary>What the game printed while doing something.</summary>
	protected static string Printed(Action action)
	{
		var was = Console.Out;
		var sw = new StringWriter();
		Console.SetOut(sw);
		try { action(); } finally { Console.SetOut(was); }
		return sw.ToString();
	}
}
