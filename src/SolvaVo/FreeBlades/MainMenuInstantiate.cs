/*
 * On Start, asynchronously loads the main menu prefab and instantiates it, but only when no
 * MainMenuCamera instance exists and the asset reference is valid.
 */
using UnityEngine;
using SolvaVo.AssetsManager;

namespace SolvaVo.FreeBlades{
	public class MainMenuInstantiate : MonoBehaviour{
		
		[SerializeField]
		AssetsManager.GameObjectAssetReference MainMenuAsset;
		
		void Start(){
			if(MainMenuCamera.instance == null && MainMenuAsset.IsValid()){
				MainMenuAsset.LoadAsync(_gameObject=>{
					CreatePrefab(_gameObject);
				});
			}
		}
		
		void CreatePrefab(GameObject prefab){
			Instantiate(prefab);
		}
	}
}
