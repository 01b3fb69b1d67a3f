/*
 * Quits the running application when Quit is called.
 */
using UnityEngine;

public class QuitApplication : MonoBehaviour {

	public void Quit()
	{
		Application.Quit();
	}

}
