/*
 * Creates each global manager from its prefab unless an instance already exists, so any scene with
 * a Loader can start the game and reuse managers already loaded.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
	public GameObject gameManager;
	public GameObject serverManager;
	public GameObject audioManager;
	public GameObject storeManager;
	public GameObject adManager;

	private void Awake()
	{
		if(GameManager.instance == null)
			Instantiate(gameManager);
		if(ServerManager.instance == null)
		{
			Instantiate(serverManager);
			// Init reads GameManager.instance, so the game manager must be created before this
			// line.
			ServerManager.Init(GameManager.instance.playerData.guid.ToString());
		}
		if(AudioManager.instance == null)
			Instantiate(audioManager);
		if(StoreManager.instance == null)
			Instantiate(storeManager);
		if(AdManager.instance == null)
			Instantiate(adManager);
	}
}
