/*
 * Plays a queue of intro movies, waits for the asset manager to initialize, then loads the next
 * scene and destroys itself. Awake fills the queue, keeps the object across loads and starts the
 * Loading coroutine; OnDestroy stops it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitPreload : MonoBehaviour
{
	[Tooltip("nazwa sceny do wczytania")]
	public string nextSceneName;
	Scene	CurrentScene;
	Coroutine Cor;

	Queue<IntroMovieConfig>	introMovieQueue = new Queue<IntroMovieConfig>();

	public class IntroMovieConfig
		{
		public string	name;
		public bool		skippable;
		}

	void		Awake()
	{		
	// Movies play in the order they are queued.
	introMovieQueue.Enqueue(new IntroMovieConfig
		{
		name = "SolvaVoLogo.webm",
		skippable = true
		});

	introMovieQueue.Enqueue(new IntroMovieConfig
		{
		name = "MadeWithUnityLogo.webm",
		skippable = true
		});

	CurrentScene = gameObject.scene; // otrzymanie Instancji Sceny w kturej jest TEN skrypt
	DontDestroyOnLoad(this.gameObject);
	Cor = StartCoroutine(Loading());
	}
	void OnDestroy()
	{
	if (Cor != null)
	{
		StopCoroutine(Cor);
	}
	}

	IEnumerator	Loading()
	{	
	yield return new WaitForEndOfFrame();

	// Each movie waits one frame and then starts. It is polled every frame until it fails to start
	// or stops playing; a skippable one is stopped on any key press.
	while (introMovieQueue.Count > 0)
	{
		yield return null;
		IntroMovieConfig introMovie = introMovieQueue.Dequeue();

		if (introMovie != null)
		{
		ElroTro.StartMovie(	introMovie.name, ElroTro.VideoAspectRadio.FitInside, false, SolvaVo.FreeBlades.MainMenuCanvas.MOVIE_VOLUME);

		while (true)
			{
			//------------if error or finished break loop
			ElroTro.MovieState	movieState = ElroTro.GetMovieState();
			if (movieState == ElroTro.MovieState.INITIALIZATION_FAILED || movieState == ElroTro.MovieState.NOT_PLAYING)
				{
				break;
				}
			//----------skipping
			if (introMovie.skippable && Input.anyKeyDown)
				{
				ElroTro.StopMovie();
				}
			yield return null;
			}
		}
	}

	bool	isInitialized = false;
	// Initialize reports completion through OnInitialized, which sets the captured flag polled
	// below.
	SolvaVo.AssetsManager.AssetManager.Initialize(OnInitialized);
	void	OnInitialized()
		{
		isInitialized = true;
		}

	while (!isInitialized)
		{
		yield return null;
		}

	AsyncOperation LoadOperation = SolvaVo.AssetsManager.AssetManager.LoadSceneAsync(
		nextSceneName,
		LoadSceneMode.Single);
	
	yield return null;
	while (!SolvaVo.AssetsManager.AssetManager.IsLoadSceneDone(LoadOperation))
		{
		yield return null;
		}

	yield return null;

	// Destroying the object also runs OnDestroy, which stops this coroutine.
	Destroy(this.gameObject);
	}
}
