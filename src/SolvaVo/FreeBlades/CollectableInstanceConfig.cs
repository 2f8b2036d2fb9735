/*
 * An asset describing one collectable type: the prefab to load and pool, the Mirror spawn handler
 * for clients, and tuning values. The tuning values decide how many collectables to spawn, their
 * size, random launch speed and direction, and lifetime. Generate loads the prefab asynchronously
 * and tops up the pool to a fixed count, while NetworkGenerate registers client spawning under the
 * asset id. The remaining methods are calculations, and GetDirection lazily caches two sine values
 * on first use.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;


using UnityEngine.UI;
using SolvaVo.AssetsManager;
using SolvaVo.Collections;
using Mirror;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Klasa zawiera konfigurację instancji collectable
    /// </summary>
    [CreateAssetMenu(menuName = "Gameplay/Collectable/Collectable Instance")]
    [PreferBinarySerialization]
    public class CollectableInstanceConfig : ScriptableObject
    {
        //Collectable prefab do loadu - deklaracji nazwy powinno leżeć w manifeście, ale najprościej jakby było to widoczne w inspektorze obiektu, z którym powinno być skojarzone
        public NetworkGameObjectAssetReference asset;

        [Tooltip("Ilość duplikatów w buforze. Im więcej, tym więcej ramu. Mniejsza ilośc może prowadzić do braku dostępnych collectable. (Min 1)")]
        public int GenerateCount = 1;

        //pod spodem jest mechanizm z faktoryzacją ilości collecatble na minimum - maximum amount
        //dzięki temu outliery (maximumAmount jako duże, pojedyncze słońce) nie mają znaczenia

        const int CollectablePreloadCount = 8;

        //Managed by collectableFactory
        public void Generate()
        {
            // The callback runs once the prefab has loaded. It spawns only the shortfall against
            // the fixed count of 8: with 3 already spawned it adds 5, and with 8 or more it adds
            // none.
            asset.LoadAsync((GameObject _prefab) =>
              {
                  int preload = CollectablePreloadCount; //to samo co na 1 broń gracz wprowadziłem,             
                  int spawned = PoolManager.GetSpawnObjectsCount(_prefab);
                  int preloadLeft = preload - spawned;

                  if (preloadLeft > 0)
                  {
                      List<GameObject> spawnedItems = PoolManager.SpawnObjectsAdditive(preloadLeft, _prefab);
                      //wypuszczam zaraz wszystkie z loadu o zdefiniowanej w kodzie ilości
                      for (int i = spawnedItems.Count - 1; i >= 0; i--)
                      {
                          // Each new instance is preloaded, released back to the pool, and then
                          // kept across scene loads if it still exists after the release.
                          InitializerUtils.Preload(spawnedItems[i]);
                          PoolManager.ReleaseObject(spawnedItems[i]);

                          if (spawnedItems[i] != null)
                          {
                              DontDestroyOnLoad(spawnedItems[i]);
                          }
                      }
                  }

                  //(some) preloads are done now
              });
        }

        /// <summary>
        /// tutaj należy spawnować dla "nas"
        /// </summary>
        public void NetworkGenerate()
        {
            // Registered only when an asset id is present; the id is parsed as a Guid, and the
            // Guid constructor throws on a string that is not a valid Guid.
            if (string.IsNullOrEmpty(asset.assetId) == false)
            {
                ClientScene.RegisterSpawnHandler(new System.Guid(asset.assetId), SpawnObject, UnSpawnObject);
            }
        }

        GameObject SpawnObject(SpawnMessage msg)
        {
            // Ignores the message contents and takes an instance from the preload manager.
            return PreloadManager.Spawn(asset.GameObject());
        }

        void UnSpawnObject(GameObject spawned)
        {

        }

        #region Collectable Config
        /// <summary>
        /// Sines of the maximum angles, cached by Initialize and used by GetDirection to bound the
        /// sideways offset.
        /// </summary>
        float horizontalElipsis;
        float verticalElipsis;

        /// <summary>
        /// Not serialized, so it starts false whenever the asset is loaded and the sines are
        /// recomputed.
        /// </summary>
        [System.NonSerialized]
        bool initialized;

        [Header("Collectable amount and size")]
        [Tooltip("minimalna ilość w kulce")]
        public int minimumAmount = 1;
        [Tooltip("rozmiar dla kulki z minimalną ilością")]
        public float minimumSize = 0.1f;
        [Tooltip("maksymalna ilość w kulce")]
        public int maximumAmount = 4;
        [Tooltip("rozmiar dla kulki z maksymalną ilością")]
        public float maximumSize = 0.2f;

        [Header("Collectable start speed")]
        [Tooltip("minimalna losowa prędkość startowa")]
        public float minimumStartSpeed = 4.0f;
        [Tooltip("maksymalna losowa prędkość startowa")]
        public float maximumStartSpeed = 5.0f;
        [Tooltip("maksymalny kąt horyzontalny w stopniach")]
        public float horizontalAngleMax = 30.0f;
        [Tooltip("maksymalny kąt wertykalny w stopniach")]
        public float verticalAngleMax = 30.0f;

        [Header("Collectable data")]
        [Tooltip("Startowy czas - brak kolizji")]
        public float startTime = 0.5f;
        [Tooltip("Czas działania - po nim się kasuje")]
        public float runningTime = 5.0f;
        #endregion //Collectable Config


        #region Collectable 

        public void SetSpawnUse(out int useNumber, out int collectableNumber, int useNumberMax)
        {
            // For 10 uses with amounts from 1 to 4, the minimum is ceil(2.5) = 3 and the maximum
            // is floor(10) = 10, so each of 3 collectables gets floor(10 / 3) = 3 uses, 9 in all.
            int collectableMin = Mathf.CeilToInt((float)useNumberMax / (float)maximumAmount);
            // The result can be negative only when useNumberMax is negative, and then nothing is
            // spawned.
            if (collectableMin < 0)
            {
                useNumber = 0;
                collectableNumber = 0;
                return;
            }
            int collectableMax = Mathf.FloorToInt((float)useNumberMax / (float)minimumAmount);

            //max < min - max i min używalne na raz to za mało
            if (collectableMin > collectableMax)
            {
                // For example, 2 uses with a minimum amount of 3 gives a minimum of 1 and a
                // maximum of 0, so a single collectable carries all 2 uses.
                useNumber = useNumberMax;
                collectableNumber = 1;
                return;
            }

            //jest okej useNumber w każdym spawn pointcie
            useNumber = Mathf.FloorToInt((float)useNumberMax / (float)collectableMin);
            collectableNumber = collectableMin;
        }

        public float GetSize(int useNumberMax)
        {
            // Zero or negative counts get the largest size.
            if (useNumberMax <= 0)
            {
                return maximumSize;
            }
            // InverseLerp clamps, so counts outside the amount range get the end sizes; 3 uses
            // with amounts 1 to 4 and sizes 0.1 to 0.2 gives 0.1 + (2/3) × 0.1 ≈ 0.167.
            return Mathf.Lerp(minimumSize, maximumSize, Mathf.InverseLerp(minimumAmount, maximumAmount, useNumberMax));
        }

        public float GetSpeed()
        {
            // Unity's float Random.Range can return either bound.
            return Random.Range(minimumStartSpeed, maximumStartSpeed);
        }

        void Initialize()
        {
            if (initialized == false)
            {
                initialized = true;
                horizontalElipsis = Mathf.Sin(horizontalAngleMax * Mathf.Deg2Rad);
                verticalElipsis = Mathf.Sin(verticalAngleMax * Mathf.Deg2Rad);
            }
        }

        /// <summary>
        /// przeliczmy na kierunek startowy
        /// </summary>
        public Vector3 GetDirection()
        {
            // Starts from straight up and adds a random point in the unit circle scaled per axis
            // by the cached sines; with 30° on both axes the offset is at most 0.5, a tilt of
            // about 26.6° before normalizing.
            Initialize();

            Vector3 direction = Vector3.up;
            Vector2 reverseDirection = Random.insideUnitCircle;
            reverseDirection.x *= horizontalElipsis;
            reverseDirection.y *= verticalElipsis;
            // The circle's x goes to z and its y goes to x, so the horizontal angle bounds z and
            // the vertical angle bounds x.
            direction.z = reverseDirection.x;
            direction.x = reverseDirection.y;
            return direction.normalized;
        }
        #endregion //Collectable

        [Header("Kill type multipliers")]
        [Tooltip("mnożnik ilości użyć jak zabicie standardowym atakiem")]
        public float standardAttackAmountMultiplier = 1.0f;
        [Tooltip("mnożnik ilości użyć jak zabicie heavy atakiem")]
        public float heavyAttackAmountMultiplier = 1.0f;
        [Tooltip("mnożnik ilości użyć jak zabicie finisherem atakiem")]
        public float finisherAttackAmountMultiplier = 1.0f;
        [Tooltip("mnożnik ilości użyć jak zabicie pociskiem")]
        public float projectileAttackAmountMultiplier = 1.0f;
        [Tooltip("mnożnik ilości użyć jak zabicie przez atak DoT")]
        public float dotDamageAmountMultiplier = 1.0f;
        [Tooltip("mnożnik ilości użyć jak zabicie sprowokowanego przeciwnika: mnoży się razem z mnożnikiem ataku")]
        public float provokedMultiplier = 1.0f;

        public int GetUseNumberMax(int useNumber, bool standardAttack, bool heavyAttack, bool finisherAttack, bool projectileAttack, bool dotDamage, bool provoked)
        {
            // Only the first true flag counts, checked in the order standard, heavy, finisher,
            // projectile, DoT, and no true flag gives 0. Provoked multiplies on top, and the
            // result is truncated. For example, 5 uses with heavy 1.5 gives 7.5, truncated to 7,
            // or 15 when also provoked with 2.
            float multiplier = useNumber;

            if (standardAttack)
            {
                multiplier *= standardAttackAmountMultiplier;
            }
            else if (heavyAttack)
            {
                multiplier *= heavyAttackAmountMultiplier;
            }
            else if (finisherAttack)
            {
                multiplier *= finisherAttackAmountMultiplier;
            }
            else if (projectileAttack)
            {
                multiplier *= projectileAttackAmountMultiplier;
            }
            else if (dotDamage)
            {
                multiplier *= dotDamageAmountMultiplier;
            }
            else//inne nie wpływają
            {
                multiplier = 0;
            }

            if (provoked)
            {
                multiplier *= provokedMultiplier;
            }
            return (int)multiplier;
        }
    }
}
