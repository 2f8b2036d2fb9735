/*
 * On start, additively loads a fixed area scene and its gameplay scene alongside the scenes
 * already open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScenesAdditive : MonoBehaviour {

	// Use this for initialization
	void Start () {
		SceneManager.LoadScene("Scenes/Main/Level_Example/Level_01B/Example_level_01_Area03", LoadSceneMode.Additive);
		SceneManager.LoadScene("Scenes/Main/Level_Example/Level_01B/Example_level_01_Gameplay03", LoadSceneMode.Additive);
	}
}
