/*
 * On start, immediately loads the scene at build index 0.
 */
using UnityEngine;

public class FastSceneReload : MonoBehaviour
{
	private void Start()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(0);
	}
}
