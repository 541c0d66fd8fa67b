/*
 * Reloads the currently active scene by name when Reload is called, which resets its state.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

[AddComponentMenu("2D Toolkit/Demo/tk2dDemoReloadController")]
public class tk2dDemoReloadController : MonoBehaviour {

	void Reload () {
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
}
