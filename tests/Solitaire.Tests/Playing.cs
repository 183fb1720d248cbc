using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the host's scenes, as typed commands do; a test fails on any exception the game throws.</summary>
public abstract class Playing : IDisposable
{
	protected static Board board { get { return Board.instance; } }

	protected static void Start(string scene) { Host.Start(scene); }
	protected static void Wait(float seconds) { Host.Wait(seconds); }
	protected static void Tap(string name) { Assert.Equal("", Host.Tap(name)); }
	protected static void Drag(string name, string target) { Assert.Equal("", Host.Drag(name, target)); }
	protected static void Key(string key) { Assert.Equal("", Host.Key(key)); }
	protected static string Look() { return Host.Look(); }

	/// <summary>Starts a game scene and deals, then waits until the cards are in play.</summary>
	protected static void Deal(string scene = "game_screen_forest")
	{
		Start(scene);
		Tap("stack_deck");
		Wait(5);
		Assert.Equal(Board.GS_GAME, board.state);
	}

	public void Dispose() { Assert.Equal(0, Engine.errors); }
}
