using UnityEngine;
using UnityEngine.SceneManagement;
#if UNITY_ANDROID
using Google.Play.AssetDelivery;
#endif

public class MassPackDownloadObb : MonoBehaviour {
	public string nextSceneName_;

	[Tooltip( "Dla obb dodaj tutaj masspackconfig z Resources aby obb nie splitowało go" )]
	public MassPackConfig massPackConfigInclude;

	// Use this for initialization
	void Start() {
		CheckStartDownload();
	}

	private MassPackConfig massPackConfig_;

	void CheckStartDownload() {
#if UNITY_ANDROID && !UNITY_EDITOR
		massPackConfig_ = Resources.Load( MassPack.CONFIGNAME ) as MassPackConfig;
		if ( massPackConfig_.assetConfig_.Count > 0 ) {
			var assetPackInfoTask = PlayAssetDelivery.RetrieveAssetPackAsync( MassPack.CONFIGNAME );
			assetPackInfoTask.Completed += (task) => {
				if ( !task.IsSuccessful ) {
					Debug.Log( string.Format( "Async call failed with error: {0}",
						task.Error ) );
					StartNextScene();
					return;
				}

				StartNextScene();
			};
		} else {
			StartNextScene();
		}
#else
		StartNextScene();
#endif
	}

	void StartNextScene() {
		SceneManager.LoadScene( nextSceneName_ );
	}

}
