/*
 * Starts loading the "Main" scene asynchronously and animates a "Loading" label in the meantime.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScript : MonoBehaviour {
    public Text text;

    AsyncOperation async;

    IEnumerator Start () {
        async = Application.LoadLevelAsync("Main");
        yield return async;
    }

    void Update ()
    {
        // The label gains one dot every half second, from 0 to 3: at 1.7 s count is 3, and at 2.1
        // s it is back to 0.
        int count = (int)(Time.time / 0.5f) % 4;
        string s = "Loading";
        for (int i = 0; i< count; i++)
        {
            s += ".";
        }
        text.text = s;
    }
}
