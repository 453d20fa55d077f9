// Stand-in for the Everyplay SDK (recording of play): keeps the recording's state and writes each call on the console.
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay {
	public delegate void ReadyForRecordingDelegate(bool enabled);

#pragma warning disable 67
	/// <summary>
	/// Never raised in this stub.
	/// </summary>
	public static event ReadyForRecordingDelegate ReadyForRecording;
#pragma warning restore 67

	public static bool recording;
	public static bool paused;
	public static Dictionary<string, object> metadata = new Dictionary<string, object>();
	// What PlayLastRecording last played: the recording's metadata.
	public static string played;

	/// <summary>
	/// Always true in this stub, whatever the device.
	/// </summary>
	public static bool IsRecordingSupported() {
		return true;
	}

	public static void StartRecording() {
		recording = true;
		paused = false;
		metadata.Clear();
		Debug.Log("Everyplay: recording");
	}

	public static void PauseRecording() {
		paused = true;
		Debug.Log("Everyplay: paused");
	}

	public static void ResumeRecording() {
		paused = false;
		Debug.Log("Everyplay: resumed");
	}

	public static void StopRecording() {
		recording = false;
		Debug.Log("Everyplay: stopped");
	}

	public static void SetMetadata(string key, object value) {
		metadata[key] = value;
		Debug.Log("Everyplay: " + key + " = " + value);
	}

	/// <summary>
	/// Only logs the metadata here; no video is played.
	/// </summary>
	public static void PlayLastRecording() {
		played = "";
		foreach (KeyValuePair<string, object> entry in metadata) {
			played += entry.Key + "=" + entry.Value + " ";
		}
		Debug.Log("Everyplay: playing the last recording: " + played);
	}
}
