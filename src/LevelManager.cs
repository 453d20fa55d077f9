/*
 * Runs one driving level. Awake spawns the car with its upgrade levels and wires up the camera;
 * Start loads the UI scene and begins recording and ad fetches. Each frame, Update passes the UI's
 * gas and brake input to the car, tracks the farthest distance reached and pushes readings back to
 * the UI. Once the car finishes, the driver is down or the fuel runs out, a three-second countdown
 * leads to GameOver, which freezes time, reports the result and saves the ride. Pause, Resume,
 * Restart and Menu switch time scale, audio and recording together.
 */
using System;
using System.Collections;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
	public const float metersPerUnit = 1.5f;

	public Vector3 startPosition = Vector3.zero;
	public Vector3 testPosition = new Vector3(2, 0);
	[NonSerialized]
	public Vector3 endPosition;
	[NonSerialized]
	public float length;

	public Vector2 gravity = new Vector2(0, -9.81f);
	
	private UIScript ui;

	public GameObject camera;
	private GameObject car;
	private CarScript carScript;
	private Transform playerTransform;

	private bool go;
	private bool stop;

	private bool playing = true;

	private float meters;
	private int coins;

	private bool finished;
	private bool recording;

	public AudioClip coinAudioClip;
	public AudioClip fuelCanAudioClip;
	public AudioClip deadAudioClip;
	public AudioSource sfxAudioSource;
	public AudioSource engineAudioSource;
	private float engineAudioPitch = 1;

	public GameObject testCarPrefab;
	public int[] testUpgradeLevels = new int[]{1,1,1,1};
	private CameraScript cameraScript;

	private float timeout;

	private void Awake()
	{
		// The first child marks the finish line, and length is that point's distance in meters
		// from the startPosition field.
		endPosition = transform.GetChild(0).position;
		length = PositionInMeters(endPosition.x);

		Time.timeScale = 1;
		AudioListener.pause = false;

		GameObject prefab;
		// This local shadows the field, so editor runs spawn the car at testPosition while
		// distance is still measured from the field's startPosition.
		Vector3 startPosition;
		int[] levelIndexes;
		if(GameManager.instance == null)
		{
			// Run the level from the editor
			prefab = testCarPrefab;
			startPosition = testPosition;
			levelIndexes = testUpgradeLevels;
		}
		else
		{
			prefab = GameManager.instance.car;
			startPosition = this.startPosition;
			levelIndexes = GameManager.instance.upgradeLevels;
		}
		car = (GameObject)Instantiate(prefab, startPosition, Quaternion.identity);
		carScript = car.GetComponent<CarScript>();
		// The upgrade array must hold at least four entries.
		carScript.SetUpgradeLevels(
			levelIndexes[0],
			levelIndexes[1],
			levelIndexes[2],
			levelIndexes[3]
		);

		cameraScript = camera.GetComponent<CameraScript>();
		cameraScript.player = carScript.player;
		cameraScript.endPosition = endPosition;

		playerTransform = carScript.player.transform;
	}

	private void Start()
	{
		StartCoroutine(LoadUI());
		Physics2D.gravity = gravity;

		// Recording only runs when the game manager exists, so GameOver can read
		// GameManager.instance when it sets recording metadata.
		recording = (GameManager.instance != null) && GameManager.instance.readyForRecording && GameManager.instance.recordingEnabled;
		if(recording)
		{
			Everyplay.StartRecording();
		}

		AdManager.Fetch("refuel");
		AdManager.Fetch("game-over");

		if(AudioManager.instance != null)
		{
			AudioManager.instance.SetMusicMixerSnapshot(AudioManager.instance.gameplaySnapshot);
		}
	}

	public IEnumerator LoadUI()
	{
		Application.LoadLevelAdditive("GameUI");
		// The additively loaded scene's objects become available only after a frame, so the lookup
		// waits one yield; until then ui stays null and Update skips it.
		yield return null;
		ui = GameObject.FindGameObjectWithTag("EventSystem").GetComponent<UIScript>();
		ui.levelManager = this;
		if(GameManager.instance != null)
		{
			// Progress is a fraction of the track, so best distance is divided by length.
			ui.bestProgress = GameManager.instance.GetBestDistance() / length;
		}
	}

	public void Pause()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.SetMusicMixerSnapshot(AudioManager.instance.pausedSnapshot);
		}
		AudioListener.pause = true;
		Time.timeScale = 0;
		if(recording)
		{
			Everyplay.PauseRecording();
		}
	}

	public void Resume()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.SetMusicMixerSnapshot(AudioManager.instance.gameplaySnapshot);
		}
		AudioListener.pause = false;
		Time.timeScale = 1;
		if(recording)
		{
			Everyplay.ResumeRecording();
		}
	}

	public void Restart()
	{
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
		if(recording)
		{
			Everyplay.StopRecording();
		}
	}

	public void Menu()
	{
		Application.LoadLevel("Main");
		if(recording)
		{
			Everyplay.StopRecording();
		}
	}

	public void OnFuelCanCollected()
	{
		Refuel();
		sfxAudioSource.PlayOneShot(fuelCanAudioClip);
	}

	public void Refuel()
	{
		carScript.Refuel();
	}

	public void OnCoinCollected(int value)
	{
		coins += value;
		sfxAudioSource.PlayOneShot(coinAudioClip);
	}

	public void GameOver()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.SetMusicMixerSnapshot(AudioManager.instance.wastedSnapshot);
		}
		// Freezing time also stops the Update countdown, and playing = false keeps GameOver from
		// running a second time.
		AudioListener.pause = true;
		Time.timeScale = 0;
		playing = false;
		string label;
		string result;
		// The first matching condition wins, so a car that finished is reported as finished even
		// if it also ran out of fuel.
		if(finished)
		{
			label = "FINISHED";
			result = "finish";
		}
		else if(carScript.driverDown)
		{
			label = "WASTED";
			result = "death";
		}
		else if(carScript.outOfFuel)
		{
			label = "OUT OF FUEL";
			result = "fuel";
		}
		else
		{
			label = "YOU GAVE UP";
			result = "gaveup";
		}

		ui.GameDidEnd(label, recording);

		if(coins == 0)
		{
			GameManager.CoolDown();
		}

		if(GameManager.instance != null)
		{
			GameManager.instance.SaveRide(result, (int)meters, coins, (int)Time.timeSinceLevelLoad);
		}
		if(recording)
		{
			Everyplay.StopRecording();
			Everyplay.SetMetadata("world", GameManager.instance.world);
			Everyplay.SetMetadata("vehicle", GameManager.instance.car.name);
			Everyplay.SetMetadata("meters", (int)meters);
			Everyplay.SetMetadata("coins", coins);
		}
	}

	public void Replay()
	{
		Everyplay.PlayLastRecording();
	}

	private void Update()
	{	
		if(ui)
		{
			go = ui.go;
			stop = ui.stop;
		}
		bool gasOrBrake;
		if(finished || carScript.driverDown || carScript.outOfFuel)
		{
			carScript.go = false;
			carScript.stop = false;
			// timeout is reset to 3 every frame while driving, so it counts down three seconds
			// from the moment the ride ended.
			if((timeout -= Time.deltaTime) <= 0 && playing)
			{
				GameOver();
			}
			gasOrBrake = false;
		}
		else
		{
			carScript.go = go;
			carScript.stop = stop;
			timeout = 3;
			gasOrBrake = go || stop;
		}

		if(gasOrBrake)
		{
			// Pitch rises 2 per second while gas or brake is held and falls 1 per second
			// otherwise, clamped to 1..3, so idle to full takes one second and full back to idle
			// takes two.
			engineAudioPitch += Time.deltaTime * 2;
		}
		else
		{
			engineAudioPitch -= Time.deltaTime;
		}
		engineAudioPitch = Mathf.Clamp(engineAudioPitch, 1, 3);
		engineAudioSource.pitch = engineAudioPitch;

		float x = PositionInMeters(playerTransform.position.x);
		// meters only grows and is capped at length, so rolling back never lowers the distance.
		if(x > meters)
		{
			meters = x < length ? x : length;
			// Finishing is only tested when a new farthest point is reached, by comparing raw x
			// against the finish marker.
			if(playerTransform.position.x > endPosition.x)
			{
				finished = true;
				cameraScript.finished = true;
			}
		}

		if(ui)
		{
			ui.meters = (int)meters;
			ui.progress = meters/length;
			ui.coins = coins;
			ui.fuel = carScript.remainingFuel;
			// Fuel counts as low when less than three times the active consumption remains.
			ui.fuelLow = carScript.remainingFuel < (carScript.fuelConsumptionActive * 3);
			ui.speed = carScript.speed;
		}
	}

	public float PositionInMeters(float x)
	{
		// For example, 10 units past the start gives 15 meters; positions behind the start give
		// negative values.
		return (x - startPosition.x) * metersPerUnit;
	}

	private void OnDrawGizmos()
	{
		// Start position
		Gizmos.color = Color.green;
		// Both markers are drawn relative to this object's transform.
		Gizmos.DrawSphere(transform.TransformPoint(startPosition), 0.5f);

		// Test (editor) position
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.TransformPoint(testPosition), 0.5f);
	}
}
