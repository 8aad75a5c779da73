/*
 * Survives scene loads and adds each frame's time to the session total.
 */
using UnityEngine;

using PluginObject;
using PluginObject.FacebookHelper;

public class PluginStarter : MonoBehaviour {


	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	void Update () {
		GameData.Instance.SessionTime += Time.deltaTime;
	}
}
