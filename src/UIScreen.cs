/*
 * Base screen class whose StMan returns the serialized transition manager, or finds one in the
 * scene and caches it.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour
{
	[SerializeField] protected UIScreenTransitionManager stMan;

	protected UIScreenTransitionManager StMan
	{
		get
		{
			if (stMan == null)
			{
				stMan = (UIScreenTransitionManager)FindObjectOfType(typeof(UIScreenTransitionManager));
			}

			return stMan;
		}
	}

	void Start()
	{

	}
	
	void Update()
	{
	
	}
}
