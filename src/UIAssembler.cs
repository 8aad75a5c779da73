/*
 * Loads the "in-game" scene additively on Awake, so the objects already loaded stay in place.
 */
using UnityEngine;

public class UIAssembler : MonoBehaviour
{
	public static string SCENE_IN_GAME = "in-game";


	private void Awake()
	{
		Application.LoadLevelAdditive(SCENE_IN_GAME);
	}

	private void Start()
	{
		
	}

	private void Update()
	{
		
	}
}
