/*
 * Keeps its object alive across scene loads and lets other code destroy it through a static
 * reference.
 */
using UnityEngine;
public class InitBackgroundCamera : MonoBehaviour
{
	void		Awake()
		{
		instance = this;
		DontDestroyOnLoad(this.gameObject);
		}

	static InitBackgroundCamera instance;
	public static void	DestroyInstance()
		{
		//----------if exists destroy it
		if (instance != null)
			Destroy(instance.gameObject);
		}
}
