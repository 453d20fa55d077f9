using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's game on a fresh engine with an empty save folder.
/// </summary>
public abstract class GameTest : IDisposable {
	protected readonly string save = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	protected string url = "http://127.0.0.1:9/";

	protected GameTest() {
		Directory.CreateDirectory(save);
		AppStore.paid = false;
	}

	public void Dispose() {
		Directory.Delete(save, true);
	}

	// Starts (or restarts) the game and runs it until the menu is up.
	protected void Menu() {
		Example.Setup(save, url);
		Example.Start();
		Run("wait 0.5");
	}

	// From a fresh start: the forest, the vehicle shown, Play.
	protected CarScript Ride() {
		Menu();
		Run("click SelectWorld");
		Run("click SelectVehicle");
		Run("click Play");
		Run("wait 0.5");
		return GameObject.FindGameObjectWithTag("Player").GetComponent<CarScript>();
	}

	protected static string Run(string command) {
		return Example.Run(command);
	}

	protected static GameObject Find(string name) {
		return GameObject.Find(name);
	}

	protected static string Text(string name) {
		return Find(name).GetComponent<Text>().text;
	}

	protected static bool Shown(string name) {
		return Find(name) != null;
	}

	protected static GameManager game {
		get { return GameManager.instance; }
	}
}
