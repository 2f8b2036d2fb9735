/*
 * Scrolls six independent layers of repeating tiles toward the skybox camera to form an endless
 * strip. Each TileLayer moves its Offset transform back along z at Speed. When Offset comes within
 * SpawnOffset of the camera's z, the oldest active tile is dropped and a new one is placed at
 * Offset's origin. Offset then jumps forward by that tile's Width while the other tiles shift back
 * by the same amount. Tiles come in fixed order, from a queue of forced keys, or at random from a
 * pool of hidden tiles whose keys are in Config. A static instance lets other code change keys,
 * queue tiles and read pivots.
 */
using System.Collections.Generic;
using UnityEngine;

public class TilledRiver : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake; the static methods do nothing, or return null, while it is
    /// unset.
    /// </summary>
    private static TilledRiver Instance = null;

    [System.Serializable]
    public class TileLayer
    {
        /// <summary>
        /// Layers start disabled. Init also forces Disable on when Tiles is empty, and a disabled
        /// layer never moves.
        /// </summary>
        public bool Disable = true;

        public Transform Offset;
        public TilledRiverPiece[] Tiles;
        /// <summary>
        /// Tiles on screen, oldest in slot 0 and newest in the last slot; the array length sets how
        /// many are kept at once.
        /// </summary>
        public TilledRiverPiece[] ActiveTilles = new TilledRiverPiece[3];

        /// <summary>
        /// Pool of hidden tiles eligible for random picks, filled by SetKeys and refilled by
        /// ClearFirst.
        /// </summary>
        private List<TilledRiverPiece> InactiveTilles = new List<TilledRiverPiece>(64);
        /// <summary>
        /// Tiles to spawn next, in order; the first entry is consumed only when a hidden tile with
        /// its key exists.
        /// </summary>
        private List<TilledRiverPiece> ForcedTilles = new List<TilledRiverPiece>(8);

        /// <summary>
        /// Init puts Offset at camera z minus BeginOffset. A tile spawns once Offset reaches camera
        /// z plus SpawnOffset. Speed is in units per second.
        /// </summary>
        public float BeginOffset;
        public float SpawnOffset;
        public float Speed;
        /// <summary>
        /// When set, the layer cycles through Tiles by index and ignores Config, the pool and the
        /// forced queue.
        /// </summary>
        public bool UseOrder;
        private int ConfigCount;
        public string[] Config;

        private float LastWidth = 0;
        private int OrderId = 0;

        /// <summary>
        /// Returns null when nothing can spawn. In random mode an empty pool blocks even forced
        /// tiles, and a forced key with no hidden tile stays queued and yields null. A forced tile
        /// is removed from the pool if present; its key need not be in Config.
        /// </summary>
        private TilledRiverPiece GetNextTille()
        {
            TilledRiverPiece Tille = null;
            if (UseOrder)
            {
                // OrderId wraps to 0 after the last tile; with three tiles the order is 0, 1, 2,
                // 0.
                Tille = Tiles[OrderId];
                OrderId++;
                if (OrderId >= Tiles.Length)
                {
                    OrderId = 0;
                }
            }
            else
            {
                if (InactiveTilles.Count <= 0)
                {
                    return null;
                }

                if (ForcedTilles.Count > 0)
                {
                    for (int i = 0; i < Tiles.Length; i++)
                    {
                        if (Tiles[i].Key == ForcedTilles[0].Key && Tiles[i].gameObject.activeSelf == false)
                        {
                            ForcedTilles.RemoveAt(0);
                            Tille = Tiles[i];
                            break;
                        }
                    }

                    if (Tille != null && InactiveTilles.Contains(Tille))
                    {
                        InactiveTilles.Remove(Tille);
                    }
                }
                else
                {
                    // The integer form of Random.Range excludes the upper bound, so every pooled
                    // tile is equally likely.
                    int id = Random.Range(0, InactiveTilles.Count);
                    Tille = InactiveTilles[id];
                    InactiveTilles.RemoveAt(id);
                }
            }
            return Tille;
        }

        /// <summary>
        /// Drops the oldest slot and shifts the rest down, leaving the last slot empty for the new
        /// tile. In random mode a dropped tile rejoins the pool only if its key is still in Config,
        /// so tiles whose keys SetKeys removed leave the rotation as they scroll off.
        /// </summary>
        private void ClearFirst()
        {
            if (UseOrder)
            {
                if (ActiveTilles[0] != null)
                {
                    ActiveTilles[0].gameObject.SetActive(false);
                }
            }
            else
            {
                if (ActiveTilles[0] != null)
                {
                    ActiveTilles[0].gameObject.SetActive(false);
                    for (int i = 0; i < ConfigCount; i++)
                    {
                        if (Config[i] == ActiveTilles[0].Key)
                        {
                            InactiveTilles.Add(ActiveTilles[0]);
                            break;
                        }
                    }
                }
            }
            for (int i = 0; i < ActiveTilles.Length - 1; i++)
            {
                ActiveTilles[i] = ActiveTilles[i + 1];
            }
            ActiveTilles[ActiveTilles.Length - 1] = null;
        }

        /// <summary>
        /// Hides every tile even for a disabled layer, then clears the slots and the forced queue,
        /// rebuilds the pool from Config and places Offset. Config must be set before Init.
        /// </summary>
        public void Init()
        {
            if (Tiles == null || Tiles.Length == 0)
            {
                Disable = true;
                return;
            }

            for (int i = 0; i < Tiles.Length; i++)
            {
                if (Tiles[i].gameObject)
                {
                    Tiles[i].gameObject.SetActive(false);
                }
            }

            if (Disable == true)
            {
                return;
            }

            LastWidth = 0;
            OrderId = 0;
            ForcedTilles.Clear();
            for (int i = 0; i < ActiveTilles.Length; i++)
            {
                if (ActiveTilles[i] != null)
                {
                    ActiveTilles[i].gameObject.SetActive(false);
                }
                ActiveTilles[i] = null;
            }

            SetKeys(Config, true);
            Vector3 Locpos = Vector3.forward * (Skybox.UiSkyboxCamera.position.z - BeginOffset);
            Offset.localPosition = Locpos;
        }

        /// <summary>
        /// For example, Speed 2 and DeltaTime 0.5 move Offset 1 unit back. With the camera at z 0
        /// and SpawnOffset 10, a tile spawns once Offset z is 10 or less, say 9.8, and a tile of
        /// Width 30 then sends Offset to 39.8.
        /// </summary>
        public void Evaluate(float DeltaTime)
        {
            if (Disable == true)
            {
                return;
            }

            Vector3 Locpos = Offset.localPosition + Vector3.back * (DeltaTime * Speed);
            float CamPos = Skybox.UiSkyboxCamera.position.z;

            if (Locpos.z <= CamPos + SpawnOffset)
            {
                // The oldest slot is cleared before a replacement is known. If none comes, Offset
                // moves on without the width added, so the condition holds again next frame and
                // another slot empties each frame until a tile is found.
                ClearFirst();

                TilledRiverPiece Tille = GetNextTille();
                if (Tille == null)
                {
                    Offset.localPosition = Locpos;
                    return;
                }
                Tille.gameObject.SetActive(true);
                // The new tile sits at Offset's origin. Adding Width to Offset while subtracting
                // it from each slot's local z leaves the tiles already showing in place when
                // Offset is unscaled and unrotated, so the new tile lands Width beyond the
                // previous newest.
                Tille.transform.localPosition = Vector3.zero;
                LastWidth = Tille.Width;
                ActiveTilles[ActiveTilles.Length - 1] = Tille;

                Locpos.z += LastWidth;

                for (int i = 0; i < ActiveTilles.Length; i++)
                {
                    if (ActiveTilles[i])
                    {
                        ActiveTilles[i].transform.localPosition -= Vector3.forward * LastWidth;
                    }
                }
            }

            Offset.localPosition = Locpos;
        }

        /// <summary>
        /// Stores the keys and, in random mode, rebuilds the pool from tiles hidden now. For each
        /// key in order, the first hidden tile with that key not yet taken is added, so repeated
        /// keys take distinct tiles; keys {A, A, B} with three hidden A tiles pool two A and one B.
        /// Tiles showing now are not pooled; they join later through ClearFirst.
        /// </summary>
        public void SetKeys(string[] keys, bool instant = false)
        {
            Config = keys;
            ConfigCount = Config.Length;

            if (!UseOrder)
            {
                if (instant)
                {
                    InactiveTilles.Clear();
                    List<TilledRiverPiece> Temp = new List<TilledRiverPiece>(Tiles);
                    for (int i = 0; i < ConfigCount; i++)
                    {
                        for (int j = 0; j < Temp.Count; j++)
                        {
                            if (Temp[j].gameObject.activeSelf == false && Temp[j].Key == Config[i])
                            {
                                if (InactiveTilles.Contains(Temp[j]))
                                {
                                    break;
                                }
                                InactiveTilles.Add(Temp[j]);
                                Temp.RemoveAt(j);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    InactiveTilles.Clear();
                    List<TilledRiverPiece> Temp = new List<TilledRiverPiece>(Tiles);
                    for (int i = 0; i < ConfigCount; i++)
                    {
                        for (int j = 0; j < Temp.Count; j++)
                        {
                            if (Temp[j].gameObject.activeSelf == false && Temp[j].Key == Config[i])
                            {
                                if (InactiveTilles.Contains(Temp[j]))
                                {
                                    break;
                                }
                                InactiveTilles.Add(Temp[j]);
                                Temp.RemoveAt(j);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues, for each key, the first tile in Tiles with that key. Unknown keys are skipped,
        /// and repeated keys queue the same tile again.
        /// </summary>
        public void AddForcedTilles(string[] keys)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                for (int j = 0; j < Tiles.Length; j++)
                {
                    if (Tiles[j].Key == keys[i])
                    {
                        ForcedTilles.Add(Tiles[j]);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Selects which layer field SetConfigs and ForceNextTille act on.
    /// </summary>
    public enum TilleLayers
    {
        Front,
        Coast,
        Near,
        Mid,
        Far,
        Background
    }

    public TileLayer Front;
    public TileLayer Coast;
    public TileLayer Near;
    public TileLayer Mid;
    public TileLayer Far;
    public TileLayer Background;

    public Transform[] Pivots;

    /// <summary>
    /// Reset also calls this, which reinitialises every layer and reclaims the static instance.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        Front.Init();
        Coast.Init();
        Near.Init();
        Mid.Init();
        Far.Init();
        Background.Init();
    }

    /// <summary>
    /// Every layer advances by the same frame delta; disabled ones return at once.
    /// </summary>
    private void Update()
    {
        Front.Evaluate(Time.deltaTime);
        Coast.Evaluate(Time.deltaTime);
        Near.Evaluate(Time.deltaTime);
        Mid.Evaluate(Time.deltaTime);
        Far.Evaluate(Time.deltaTime);
        Background.Evaluate(Time.deltaTime);
    }

    /// <summary>
    /// Restarts all layers of the current instance; does nothing without one.
    /// </summary>
    public static void Reset()
    {
        if (Instance)
        {
            Instance.Awake();
        }
    }

    public static void SetConfigs(TilleLayers layer, string[] configs, bool instant)
    {
        if (Instance == null)
        {
            return;
        }
        switch(layer)
        {
            case TilleLayers.Front:
                {
                    Instance.Front.SetKeys(configs, instant);
                }
                break;
            case TilleLayers.Coast:
                {
                    Instance.Coast.SetKeys(configs, instant);
                }
                break;
            case TilleLayers.Near:
                {
                    Instance.Near.SetKeys(configs, instant);
                }
                break;
            case TilleLayers.Mid:
                {
                    Instance.Mid.SetKeys(configs, instant);
                }
                break;
            case TilleLayers.Far:
                {
                    Instance.Far.SetKeys(configs, instant);
                }
                break;
            case TilleLayers.Background:
                {
                    Instance.Background.SetKeys(configs, instant);
                }
                break;
        }
    }

    /// <summary>
    /// Queued tiles appear as that layer next spawns, one per spawn.
    /// </summary>
    public static void ForceNextTille(TilleLayers layer, string[] configs)
    {
        if (Instance == null)
        {
            return;
        }

        switch (layer)
        {
            case TilleLayers.Front:
                {
                    Instance.Front.AddForcedTilles(configs);
                }
                break;
            case TilleLayers.Coast:
                {
                    Instance.Coast.AddForcedTilles(configs);
                }
                break;
            case TilleLayers.Near:
                {
                    Instance.Near.AddForcedTilles(configs);
                }
                break;
            case TilleLayers.Mid:
                {
                    Instance.Mid.AddForcedTilles(configs);
                }
                break;
            case TilleLayers.Far:
                {
                    Instance.Far.AddForcedTilles(configs);
                }
                break;
            case TilleLayers.Background:
                {
                    Instance.Background.AddForcedTilles(configs);
                }
                break;
        }
    }

    public static Transform GetPivot(int id)
    {
        if (Instance == null)
        {
            return null;
        }

        return Instance.Pivots[id];
    }
}
