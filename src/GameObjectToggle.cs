/*
 * Flips the active state of the object it sits on.
 */
using UnityEngine;

public class GameObjectToggle : MonoBehaviour
{
	public void Toggle()
	{
		gameObject.SetActive(!gameObject.activeSelf);
	}

}
