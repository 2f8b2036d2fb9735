/*
 * Splits the meshes of a queued object along a plane into a Stay part, on the plane's positive
 * side, and a Cutoff part, caps each opening with a fan of triangles, and turns both parts into
 * Unity meshes. Requests wait in Buffor and only the head entry is processed. BeginNextBuffor
 * starts the GenerateCuttedMeshesh coroutine, which reads source meshes into MeshDatas on the main
 * thread and then runs ThreadWork on a background thread (LoadMeshData, PreProcessor, triangle
 * splitting, cap building, PostProcessor). Back on the main thread, AssingModelData uploads the
 * results, and FinishBuffored hands them to the SkinCut object, destroys meshes it did not take
 * and starts the next entry. The state in use, CurrentSkin, ModelPeaces, MeshDatas, the connection
 * arrays and many scratch fields, is static and shared by the coroutine and the worker thread; the
 * coroutine handle check stops a second run from starting while one is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Creates cutted mesh.
/// </summary>
public class SkinCut_Mesh : MonoBehaviour
{
    /// <summary>
    /// Component used to start and stop coroutines from the static methods. It is set in Awake, so
    /// Awake must have run before AddToBuffor is first called.
    /// </summary>
    private static SkinCut_Mesh Instance;
    /// <summary>
    /// True from BeginNextBuffor until the queue runs empty in FinishBuffored. ForceCleanBuffor
    /// reads it to decide whether the head entry is in progress and must be kept.
    /// </summary>
    static bool Working = false;
    /// <summary>
    /// Set by ThreadWork only when at least 20 triangles were split. It decides whether mesh
    /// building runs and whether the object gets CreateObjects or CreateObjectNoCut.
    /// </summary>
    static bool AnythingCutted = false;
    /// <summary>
    /// Queue of pending cuts. Index 0 is the entry being processed and is removed only by
    /// FinishBuffored; later entries wait their turn in order.
    /// </summary>
    public static List<BufforContent> Buffor = new List<BufforContent>();
    /// <summary>
    /// Pairs an object to cut with the plane to cut it by.
    /// </summary>
    public class BufforContent
    {
        public SkinCut skin;
        public Plane CutPlane;
        public BufforContent(SkinCut skin, Plane CutPlane)
        {
            this.skin = skin;
            this.CutPlane = CutPlane;
        }

        public SkinCut_Info SkinCutInfo { get => skin.SkinCutInfo; }
    }
    /// <summary>
    /// Head entry of the current run. The worker thread and the ModelData constructor read it, so
    /// it must stay set until FinishBuffored clears it.
    /// </summary>
    static BufforContent CurrentSkin = null;
    /// <summary>
    /// One piece per source mesh slot. Awake creates six, and LoadMeshData resizes the array when
    /// the object's mesh count differs.
    /// </summary>
    public static ModelPeace[] ModelPeaces;
    /// <summary>
    /// Rebuilt as empty lists by each LoadMeshData and filled by PostProcessor, which groups the
    /// piece indices of each side.
    /// </summary>
    public static List<PostProcessorData> Stay_PostProcessedData;
    public static List<PostProcessorData> Cutoff_PostProcessedData;
    /// <summary>
    /// Initial capacity of every MeshData attribute list, so reading a mesh up to this size does
    /// not have to grow them.
    /// </summary>
    const int MAXIMUM_VERTEX_COUNT = 32768;
    const int MAXIMUM_INDICES_COUNT = 32768;
    /// <summary>
    /// MeshData allocates this many index lists, which bounds the submesh count a source mesh can
    /// be read with.
    /// </summary>
    const int MAXIMUM_SUBMESH_COUNT = 3;
    /// <summary>
    /// Non-null while a run is active. BeginNextBuffor returns early when it is set, and it is
    /// cleared before FinishBuffored so the next entry can start.
    /// </summary>
    static Coroutine GenerateCuttedMesheshCoroutine;
    /// <summary>
    /// Last worker thread started. DestroyedBuffor joins it before finishing the entry so the
    /// thread no longer touches the shared state.
    /// </summary>
    static Thread WorkerThread;
    /// <summary>
    /// Triangles split by GenerateCutedTriangle in this run, summed over all pieces; ThreadWork
    /// treats fewer than 20 as no cut.
    /// </summary>
    static int SplitTriangles = 0;
    /// <summary>
    /// Connection vertex indices for the piece being processed, chosen from the first-cut data or
    /// from the object's stored connections.
    /// </summary>
    static int[] NewConnectionVerts;
    /// <summary>
    /// Per piece, the Stay-side indices of copied vertices that were connection vertices in the
    /// source; Cutoff has its own array below.
    /// </summary>
    public static Connection[] NewConnections_Stay;
    public static Connection[] NewConnections_Cutoff;
    /// <summary>
    /// Source mesh attributes per slot, filled on the main thread before the worker starts. Pieces
    /// keep references to these lists, so they must not be refilled while ThreadWork runs.
    /// </summary>
    static MeshData[] MeshDatas;
    /// <summary>
    /// Name given to every mesh AssingModelData creates.
    /// </summary>
    public const string NewMeshName = "SkinCutGeneratedMesh";

    /// <summary>
    /// Sets the instance and pre-creates six MeshData and six pieces so the first run finds every
    /// slot allocated.
    /// </summary>
    void Awake()
    {
        Instance = this;
        MeshDatas = new MeshData[6];
        for (int i = 0; i < MeshDatas.Length; i++)
            MeshDatas[i] = new MeshData();
        ModelPeaces = new ModelPeace[6];
        for (int i = 0; i < ModelPeaces.Length; i++)
            ModelPeaces[i] = new ModelPeace();
    }
    /// <summary>
    /// Starts processing only when the new entry is the only one in the queue. Otherwise it waits,
    /// and FinishBuffored picks it up after the entries ahead of it.
    /// </summary>
    public static void AddToBuffor(SkinCut skin, Plane cutPlane)
    {
        Buffor.Add(new BufforContent(skin, cutPlane));
        if (Buffor.Count == 1)
            BeginNextBuffor();
    }
    /// <summary>
    /// Completes the head entry and moves on. When CurrentSkin is null, the head is not removed
    /// here; the method only starts the next run or clears Working.
    /// </summary>
    static void FinishBuffored()
    {
        if (Buffor.Count > 0)
            if (CurrentSkin != null)
            {
                // The head entry is dropped without building objects when it is null, or when the
                // object's dissolve no longer runs and it isn't marked to stay.
                if (Buffor[0] == null) { ClearUnussedMeshes(); Buffor.RemoveAt(0); }
                else if (!DissolveManager.HasDissolveWithId(Buffor[0].skin.DissolveInstanceId) && !Buffor[0].skin.AssignStayHere) { ClearUnussedMeshes(); Buffor.RemoveAt(0); }
                else
                {
                    // The flag is cleared before the objects are made, so the object no longer
                    // counts as waiting in the queue while it builds.
                    Buffor[0].skin.SkinCutBuffored = false;
                    // With a real cut the object builds from the new meshes; with too few split
                    // triangles it takes the no-cut path.
                    if (AnythingCutted)
                        Buffor[0].skin.CreateObjects();
                    else Buffor[0].skin.CreateObjectNoCut();
                    // Runs after object creation, so a mesh the object took and flagged as used
                    // survives and the rest are destroyed.
                    ClearUnussedMeshes();
                    Buffor.RemoveAt(0);
                }
                // Cleared so that a later run, or DestroyedBuffor, does not treat the finished
                // entry as current.
                CurrentSkin = null;
            }
        // Chains the runs: each finished entry starts the next one until the queue is empty, then
        // Working drops to false.
        if (Buffor.Count > 0)
            BeginNextBuffor();
        else Working = false;
    }
    /// <summary>
    /// Destroys every Stay or Cutoff mesh whose used flag is false, then resets all references and
    /// flags. AssingModelData expects null mesh slots at the start of a run, and this reset gives
    /// it that.
    /// </summary>
    static void ClearUnussedMeshes()
    {
        for (int n = 0; n < ModelPeaces.Length; n++)
        {
            // The second argument allows destroying asset objects, which a runtime-created mesh
            // may be treated as.
            if (!ModelPeaces[n].MeshStayUsed) DestroyImmediate(ModelPeaces[n].MeshStay, true);
            if (!ModelPeaces[n].MeshCutoffUsed) DestroyImmediate(ModelPeaces[n].MeshCutoff, true);
            ModelPeaces[n].MeshStay = null;
            ModelPeaces[n].MeshCutoff = null;
            ModelPeaces[n].MeshStayUsed = false;
            ModelPeaces[n].MeshCutoffUsed = false;
        }
    }
    /// <summary>
    /// Resets the per-run cut state and starts the coroutine for the head entry. A null head is
    /// finished at once without any mesh work.
    /// </summary>
    static void BeginNextBuffor()
    {
        Working = true;
        AnythingCutted = false;
        SplitTriangles = 0;
        if (Buffor[0] == null)
        {
            FinishBuffored();
            return;
        }
        // A run is already active, so the head entry will be taken up when that run calls
        // FinishBuffored.
        if (GenerateCuttedMesheshCoroutine != null) return;
        CurrentSkin = Buffor[0];
        // Coroutines need a MonoBehaviour, so the static method uses the instance set in Awake.
        GenerateCuttedMesheshCoroutine = Instance.StartCoroutine(Instance.GenerateCuttedMeshesh());
    }
    /// <summary>
    /// While a run is active, keeps index 0, the entry being processed, and drops the rest. When
    /// idle it clears the queue and the current entry.
    /// </summary>
    public static void ForceCleanBuffor()
    {
        if (Working)
            Buffor.RemoveRange(1, Buffor.Count - 1);
        else
        {
            CurrentSkin = null;
            Buffor.Clear();
        }
    }
    /// <summary>
    /// Handles an object destroyed while queued. Only the head entry gets special handling: its
    /// coroutine is stopped, the worker is waited on and the entry is finished. Other entries of
    /// the same object stay queued.
    /// </summary>
    public static void DestroyedBuffor(SkinCut skin)
    {
        if (skin == null) return;
        if (Buffor.Count > 0)
            if (Buffor[0] == null || Buffor[0].skin == skin)
            {
                if (GenerateCuttedMesheshCoroutine != null)
                {
                    Instance.StopCoroutine(GenerateCuttedMesheshCoroutine);
                    GenerateCuttedMesheshCoroutine = null;
                    // Join blocks until the worker ends, so FinishBuffored and the next run do not
                    // change static state that ThreadWork is still reading.
                    if (WorkerThread != null && WorkerThread.IsAlive) WorkerThread.Join();
                }
                FinishBuffored();
            }
    }
    /// <summary>
    /// Main-thread driver for one cut: it sizes the object's per-slot arrays, copies source meshes
    /// into MeshDatas, runs ThreadWork on a background thread while yielding frames, then builds
    /// meshes and calls FinishBuffored.
    /// </summary>
    public IEnumerator GenerateCuttedMeshesh()
    {

        // The work starts on the frame after BeginNextBuffor.
        yield return null;
        //setup params
        int SubmeshCount = CurrentSkin.SkinCutInfo.Data.Mesh.Length;

        // The per-slot arrays are reallocated only when the mesh count changed. The loop below
        // resets every slot either way.
        if (CurrentSkin.skin.ActiveGameobject.Length != SubmeshCount)
        {
            CurrentSkin.skin.ActiveGameobject = new bool[SubmeshCount];
            CurrentSkin.skin.VertexCount = new int[SubmeshCount];
            CurrentSkin.skin.SharedMaterials = new SkinCut.MaterialArray[SubmeshCount];
        }
        for (int n = 0; n < SubmeshCount; n++)
        {
            CurrentSkin.skin.ActiveGameobject[n] = false;
            CurrentSkin.skin.VertexCount[n] = 0;
            // Gives each slot at least an empty material list, so the Shared field can be assigned
            // below without a null check.
            if (CurrentSkin.skin.SharedMaterials[n] == null) CurrentSkin.skin.SharedMaterials[n] = new SkinCut.MaterialArray(new UnityEngine.Material[0]);
        }
        // A grown array starts with null entries; the loops below create a MeshData wherever one
        // is null before filling it.
        if (MeshDatas.Length < SubmeshCount)
            MeshDatas = new MeshData[SubmeshCount];
        // Animated objects read from their skinned renderers. A slot is active only if its
        // renderer exists and, for an object that is itself a cut piece, its GameObject is active.
        if (CurrentSkin.skin.Animated)
        {
            for (i = 0; i < SubmeshCount; i++)
            {
                if (CurrentSkin.skin.Skins[i])
                {
                    if (CurrentSkin.skin.IsCutPart) CurrentSkin.skin.ActiveGameobject[i] = CurrentSkin.skin.Skins[i].gameObject.activeSelf;
                    else CurrentSkin.skin.ActiveGameobject[i] = true;
                    // The renderer's current mesh decides the vertex count. LoadMeshData later
                    // uses this count to decide whether the piece is empty.
                    CurrentSkin.skin.VertexCount[i] = CurrentSkin.skin.Skins[i].sharedMesh.vertexCount;
                    // Every slot takes the combined mesh's full material list.
                    CurrentSkin.skin.SharedMaterials[i].Shared = CurrentSkin.SkinCutInfo.CombinedMesh.Materials;
                    // A slot whose renderer mesh has no vertices is not read, and LoadMeshData
                    // then leaves its piece empty.
                    if (CurrentSkin.skin.VertexCount[i] > 0)
                    {
                        if (MeshDatas[i] == null) MeshDatas[i] = new MeshData();
                        MeshDatas[i].FillData(CurrentSkin.skin.NewMeshArray[i]);
                    }
                }
                else
                {
                    // A missing renderer empties the slot. FillData(null) sets the MeshData vertex
                    // count to zero, and the null material list marks the slot unused.
                    CurrentSkin.skin.ActiveGameobject[i] = false;
                    CurrentSkin.skin.VertexCount[i] = 0;
                    CurrentSkin.skin.SharedMaterials[i] = null;
                    if (MeshDatas[i] == null) MeshDatas[i] = new MeshData();
                    MeshDatas[i].FillData(null);
                }
            }
        }
        else
        {
            // Static objects read NewMeshArray directly. A missing entry clears that slot's
            // MeshData.
            int StaticMeshCount = 0;
            for (i = 0; i < SubmeshCount; i++)
            {
                if (CurrentSkin.skin.NewMeshArray[i])
                {
                    if (MeshDatas[i] == null) MeshDatas[i] = new MeshData();
                    MeshDatas[i].FillData(CurrentSkin.skin.NewMeshArray[i]);
                    StaticMeshCount++;
                }
                else
                {
                    if (MeshDatas[i] == null) MeshDatas[i] = new MeshData();
                    MeshDatas[i].FillData(null);
                }
            }
        }
        // Yields once more so that reading the meshes and starting the worker fall on different
        // frames.
        yield return null;
        AnythingCutted = false;
        // Cleared here because the wait loop below stops early when it is set.
        threadException = null;
        {
            // GlobalHandler wraps ThreadWork, so an exception inside it ends the thread instead of
            // escaping. As a background thread it does not keep the process alive at exit.
            Thread _threadWork = WorkerThread = new Thread(new ParameterizedThreadStart((o) => GlobalHandler(ThreadWork)));
            _threadWork.Priority = System.Threading.ThreadPriority.BelowNormal;
            _threadWork.IsBackground = true;
            _threadWork.Start();
            while (_threadWork != null && _threadWork.ThreadState == ThreadState.Unstarted) yield return null;
            while (_threadWork != null && _threadWork.IsAlive) { if (threadException != null) break; yield return null; }
            // Waits up to 16 ms for the thread to finish. If it is still running, the coroutine
            // yields one frame and then goes on to build meshes anyway.
            if (_threadWork != null && !_threadWork.Join(16)) { yield return null; }
        }
        // Meshes are built only when ThreadWork judged the cut large enough. Unity Mesh objects
        // must be created on the main thread, so this step is not part of the worker.
        if (AnythingCutted)
        {
            // For each non-empty piece, the Stay mesh and then the Cutoff mesh are created into
            // that piece's MeshStay and MeshCutoff slots.
            for (int n = 0; n < ModelPeaces.Length; n++)
            {
                if (ModelPeaces[n] != null && !ModelPeaces[n].Empty)
                {
                    AssingModelData(ModelPeaces[n].Stay, n);
                    AssingModelData(ModelPeaces[n].Cutoff, n);
                }
            }
        }
        // Cleared before FinishBuffored; otherwise the guard in BeginNextBuffor would block the
        // next entry.
        GenerateCuttedMesheshCoroutine = null;
        FinishBuffored();
    }

    /// <summary>
    /// Runs on the worker thread. Each piece points at its slot's MeshData and gets fresh Stay and
    /// Cutoff ModelData. The static loop counter i holds the slot index during each FillData call,
    /// and FillData reads it to match cloth skins.
    /// </summary>
    static void LoadMeshData()
    {
        // A resized array starts with null entries; the loops below create each piece before
        // filling it.
        if (ModelPeaces.Length != CurrentSkin.SkinCutInfo.Data.Mesh.Length)
            ModelPeaces = new ModelPeace[CurrentSkin.SkinCutInfo.Data.Mesh.Length];
        if (CurrentSkin.skin.Animated)
        {
            for (i = 0; i < ModelPeaces.Length; i++)
            {
                if (ModelPeaces[i] == null) ModelPeaces[i] = new ModelPeace();
                // Only active slots with a renderer are filled. The vertex count taken from the
                // renderer becomes the capacity, and a count of zero marks the piece empty.
                if (CurrentSkin.skin.Skins[i] && CurrentSkin.skin.ActiveGameobject[i])
                    ModelPeaces[i].FillData(
                        MeshDatas[i],
                        null,
                        null,
                        CurrentSkin.skin.SharedMaterials[i].Shared.Length,
                        CurrentSkin.skin.VertexCount[i]);
            }
        }
        else
        {
            for (i = 0; i < ModelPeaces.Length; i++)
            {
                if (ModelPeaces[i] == null) ModelPeaces[i] = new ModelPeace();
                // Static pieces are filled only when their MeshData has a source mesh. Their
                // vertex count comes from that mesh.
                if (MeshDatas[i].Source != null)
                    ModelPeaces[i].FillData(
                        MeshDatas[i],
                        null,
                        null,
                        true,
                        MeshDatas[i].VertexCount);
            }
        }
        // New lists each run, so PostProcessor's grouping never mixes in results from an earlier
        // cut.
        Stay_PostProcessedData = new List<PostProcessorData>();
        Cutoff_PostProcessedData = new List<PostProcessorData>();
    }
    /// <summary>
    /// Runs the thread's work and swallows any exception. A failure therefore only ends the thread,
    /// and the coroutine sees it as no longer alive and carries on.
    /// </summary>
    public static void GlobalHandler(ThreadStart threadStartTarget)
    {
        try
        {
            threadStartTarget();
        }
        catch (Exception ex)
        {
            //Put a breakpoint below to catch Exception.
        }
        finally
        {
        }
    }
    /// <summary>
    /// Polled by the coroutine's wait loop and set by AssingModelData when a piece's mesh slot is
    /// already taken.
    /// </summary>
    static Exception threadException = null;
    /// <summary>
    /// Worker-thread pass over all pieces. Each triangle is either copied whole to the side it lies
    /// on or split across the plane. Each side's opening is then capped, every vertex is shifted by
    /// its side's offset, and bone and index arrays are built. When at least 20 triangles were
    /// split, PostProcessor groups the pieces.
    /// </summary>
    static void ThreadWork()
    {        
        // LoadMeshData must run first: PreProcessor resets TestVertex and sizes the connection
        // flags from the vertex lists that FillData sets up.
        LoadMeshData();
        PreProcessor();
        

        // New connection collectors are made each run, one slot per source mesh; only non-empty
        // pieces get an entry below.
        NewConnections_Stay = new Connection[CurrentSkin.SkinCutInfo.Data.Mesh.Length];
        NewConnections_Cutoff = new Connection[CurrentSkin.SkinCutInfo.Data.Mesh.Length];
        int submeshCount = 0;
        ModelPeace currentModelPeace = null;
        ModelData currentSide;

        // The plane's normal and distance are cached, so the side test below is a plain dot
        // product.
        Plane CutPlane = CurrentSkin.CutPlane;
        Vector3 CutPlaneNormal = CutPlane.normal;
        float CutPlaneDistance = CutPlane.distance;
        int Vert1;
        Vector3 Vert1Pos;
        int Vert2;
        Vector3 Vert2Pos;
        int Vert3;
        Vector3 Vert3Pos;
        int NewVert1, NewVert2, NewVert3;
        bool SharedVert1 = false, SharedVert2 = false, SharedVert3 = false;
        for (int p = 0; p < ModelPeaces.Length; p++)
        {
            currentModelPeace = ModelPeaces[p];
            if (!currentModelPeace.Empty)
            {
                // Picks the connection vertices the same way PreProcessor does: from the first-cut
                // data when the object has not been cut before, otherwise from its stored per-slot
                // connections.
                if (CurrentSkin.skin.Animated)
                {
                    if (CurrentSkin.skin.CutCount == 0)
                        NewConnectionVerts = CurrentSkin.SkinCutInfo.Data.ConnectionVertexes[p].Vertexes;
                    else if (CurrentSkin.skin.Connections[p] == null) NewConnectionVerts = new int[0];
                    else NewConnectionVerts = CurrentSkin.skin.Connections[p].ConnectionVertexes;
                }
                NewConnections_Stay[p] = new Connection();
                NewConnections_Cutoff[p] = new Connection();
                // Indices come in groups of three per triangle, so i steps by 3 through each
                // submesh's index list.
                for (int s = 0; s < currentModelPeace.IndicesCount; s++)
                {
                    submeshCount = currentModelPeace.Indices[s].Count;
                    if (submeshCount > 0)
                    {
                        for (i = 0; i < submeshCount; i += 3)
                        {
                            Vert1 = currentModelPeace.Indices[s][i];
                            Vert1Pos = currentModelPeace.Verts[Vert1];
                            // Side test: dot(normal, vertex) + distance >= 0, so a vertex lying
                            // exactly on the plane counts as Stay.
                            SideA = CutPlaneNormal.x * Vert1Pos.x + CutPlaneNormal.y * Vert1Pos.y + CutPlaneNormal.z * Vert1Pos.z + CutPlaneDistance >= 0;
                            Vert2 = currentModelPeace.Indices[s][i + 1];
                            Vert2Pos = currentModelPeace.Verts[Vert2];
                            SideB = CutPlaneNormal.x * Vert2Pos.x + CutPlaneNormal.y * Vert2Pos.y + CutPlaneNormal.z * Vert2Pos.z + CutPlaneDistance >= 0;
                            Vert3 = currentModelPeace.Indices[s][i + 2];
                            Vert3Pos = currentModelPeace.Verts[Vert3];
                            SideC = CutPlaneNormal.x * Vert3Pos.x + CutPlaneNormal.y * Vert3Pos.y + CutPlaneNormal.z * Vert3Pos.z + CutPlaneDistance >= 0;
                            // All three vertices on one side: the triangle is copied unchanged
                            // into that side, keeping its submesh and winding.
                            if (SideA == SideB && SideB == SideC)
                            {
                                int currentSubmesh = s;
                                int NativeVert1 = Vert1, NativeVert2 = Vert2, NativeVert3 = Vert3;
                                if (SideA)
                                {
                                    currentSide = currentModelPeace.Stay;
                                    currentModelPeace.StayTrianglesCount++;
                                    // A side is marked connected once any triangle on it uses a
                                    // connection vertex. The check stops after the first hit
                                    // because the flag is tested first.
                                    if (CurrentSkin.skin.Animated && !currentModelPeace.Stay_Connected)
                                        currentModelPeace.Stay_Connected = ConnectionIndice(currentModelPeace, Vert1, Vert2, Vert3);
                                    currentModelPeace.HasSideUp = true;
                                }
                                else
                                {
                                    currentSide = currentModelPeace.Cutoff;
                                    currentModelPeace.CutoffTrianglesCount++;
                                    if (CurrentSkin.skin.Animated && !currentModelPeace.Cutoff_Connected)
                                        currentModelPeace.Cutoff_Connected = ConnectionIndice(currentModelPeace, Vert1, Vert2, Vert3);
                                    currentModelPeace.HasSideDown = true;
                                }
                                // TestVertex maps a source vertex to its index in the side that
                                // copied it, with -1 meaning not copied yet. PreProcessor resets
                                // the map each run.
                                NewVert1 = currentModelPeace.TestVertex[NativeVert1];
                                NewVert2 = currentModelPeace.TestVertex[NativeVert2];
                                NewVert3 = currentModelPeace.TestVertex[NativeVert3];
                                SharedVert1 = false;
                                SharedVert2 = false;
                                SharedVert3 = false;
                                // First use of the vertex: it is appended to the side and its new
                                // index is stored. For example, with 10 vertices already in Stay,
                                // source vertex 42 gets index 10, TestVertex[42] becomes 10, and
                                // the next triangle that uses 42 reuses index 10.
                                if (NewVert1 < 0)
                                {
                                    SharedVert1 = true;
                                    NewVert1 = currentSide.Verts.Count;
                                    currentModelPeace.TestVertex[NativeVert1] = NewVert1;
                                    currentSide.Verts.Add(currentModelPeace.Verts[NativeVert1]);
                                    currentSide.NewUvs.Add(currentModelPeace.Uvs[NativeVert1]);
                                    currentSide.NewNormals.Add(currentModelPeace.Normals[NativeVert1]);
                                    currentSide.NewTangents.Add(currentModelPeace.Tangents[NativeVert1]);
                                    currentSide.NewColors.Add(currentModelPeace.Colors[NativeVert1]);
                                    // Weights are copied only for skinned sides, which keeps
                                    // NewWeights parallel to Verts whenever the side is not
                                    // Static.
                                    if (!currentSide.Static)
                                    {
                                        currentSide.NewWeights.Add(currentModelPeace.Weights[NativeVert1]);
                                        // The bounds check is needed because ConnectionVert is
                                        // empty for non-animated pieces while their sides can
                                        // still be skinned.
                                        if (NativeVert1 < currentModelPeace.ConnectionVert.Length && currentModelPeace.ConnectionVert[NativeVert1])
                                        {
                                            // ThisMesh 0 is the Stay side and 1 is Cutoff, as set
                                            // in FillData.
                                            if (currentSide.ThisMesh == 0)
                                                NewConnections_Stay[p].NewConnectionVerts.Add(NewVert1);
                                            else NewConnections_Cutoff[p].NewConnectionVerts.Add(NewVert1);
                                        }
                                    }
                                }
                                // Same first-use copy for the second vertex.
                                if (NewVert2 < 0)
                                {
                                    SharedVert2 = true;
                                    NewVert2 = currentSide.Verts.Count;
                                    currentModelPeace.TestVertex[NativeVert2] = NewVert2;
                                    currentSide.Verts.Add(currentModelPeace.Verts[NativeVert2]);
                                    currentSide.NewUvs.Add(currentModelPeace.Uvs[NativeVert2]);
                                    currentSide.NewNormals.Add(currentModelPeace.Normals[NativeVert2]);
                                    currentSide.NewTangents.Add(currentModelPeace.Tangents[NativeVert2]);
                                    currentSide.NewColors.Add(currentModelPeace.Colors[NativeVert2]);
                                    if (!currentSide.Static)
                                    {
                                        currentSide.NewWeights.Add(currentModelPeace.Weights[NativeVert2]);
                                        if (NativeVert2 < currentModelPeace.ConnectionVert.Length && currentModelPeace.ConnectionVert[NativeVert2])
                                        {
                                            if (currentSide.ThisMesh == 0)
                                                NewConnections_Stay[p].NewConnectionVerts.Add(NewVert2);
                                            else NewConnections_Cutoff[p].NewConnectionVerts.Add(NewVert2);
                                        }
                                    }
                                }
                                // Same first-use copy for the third vertex.
                                if (NewVert3 < 0)
                                {
                                    SharedVert3 = true;
                                    NewVert3 = currentSide.Verts.Count;
                                    currentModelPeace.TestVertex[NativeVert3] = NewVert3;
                                    currentSide.Verts.Add(currentModelPeace.Verts[NativeVert3]);
                                    currentSide.NewUvs.Add(currentModelPeace.Uvs[NativeVert3]);
                                    currentSide.NewNormals.Add(currentModelPeace.Normals[NativeVert3]);
                                    currentSide.NewTangents.Add(currentModelPeace.Tangents[NativeVert3]);
                                    currentSide.NewColors.Add(currentModelPeace.Colors[NativeVert3]);
                                    if (!currentSide.Static)
                                    {
                                        currentSide.NewWeights.Add(currentModelPeace.Weights[NativeVert3]);
                                        if (NativeVert3 < currentModelPeace.ConnectionVert.Length && currentModelPeace.ConnectionVert[NativeVert3])
                                        {
                                            if (currentSide.ThisMesh == 0)
                                                NewConnections_Stay[p].NewConnectionVerts.Add(NewVert3);
                                            else NewConnections_Cutoff[p].NewConnectionVerts.Add(NewVert3);
                                        }
                                    }
                                }

                                //fix cloth parms
                                if (currentModelPeace.HasCloth && (SharedVert1 || SharedVert2 || SharedVert3))
                                {
                                    // A cloth attached to this piece and not yet placed goes to
                                    // the side that first copies a vertex whose UV matches the
                                    // cloth's hold UV. Connected stores ThisMesh + 1, so 0 means
                                    // unplaced, 1 Stay and 2 Cutoff.
                                    int clothCo = currentModelPeace.Cloths.Count;
                                    ClothObject currentCloth;
                                    for (int cl = 0; cl < clothCo; cl++)
                                    {
                                        currentCloth = currentModelPeace.Cloths[cl];
                                        if (currentCloth.Connected == 0)
                                        {
                                            if (SharedVert1 && SkinCut_Combine.FastCompareVector2(currentModelPeace.Uvs[NativeVert1], currentCloth.UV))
                                                currentCloth.Connected = currentSide.ThisMesh + 1;
                                            else
                                            if (SharedVert2 && SkinCut_Combine.FastCompareVector2(currentModelPeace.Uvs[NativeVert2], currentCloth.UV))
                                                currentCloth.Connected = currentSide.ThisMesh + 1;
                                            else
                                            if (SharedVert3 && SkinCut_Combine.FastCompareVector2(currentModelPeace.Uvs[NativeVert3], currentCloth.UV))
                                                currentCloth.Connected = currentSide.ThisMesh + 1;
                                        }
                                    }
                                }

                                int submesh = currentSubmesh;
                                int indiceCount = currentSide.Submesh.Count;

                                // The copied triangle keeps its source submesh index and vertex
                                // order on the new side.
                                currentSide.Submesh[currentSubmesh].Add(NewVert1);
                                currentSide.Submesh[currentSubmesh].Add(NewVert2);
                                currentSide.Submesh[currentSubmesh].Add(NewVert3);
                            }
                            else
                            {
                                // A mixed triangle is split into one triangle on one side and two
                                // on the other, so it counts toward both sides and marks the piece
                                // as cut.
                                GenerateCutedTriangle(currentModelPeace, Vert1, Vert2, Vert3, s);
                                currentModelPeace.StayTrianglesCount++;
                                currentModelPeace.CutoffTrianglesCount++;
                                currentModelPeace.HasBeenCutted = true;
                            }
                        }
                    }
                }

                // Caps are built only after every triangle of the piece has been handled, since
                // they need all of the cut vertices and edges.
                GenerateTrinangles(currentModelPeace.Stay);
                GenerateTrinangles(currentModelPeace.Cutoff);

                // Each side is moved by its VertOffset: 0.002 along the plane normal for Stay and
                // against it for Cutoff, which separates the two surfaces. AssingModelData adds
                // VertOffset once more before upload.
                Vector3 offset = currentModelPeace.Stay.VertOffset;
                Vector3 _vtemp;
                for (int p2 = 0, sp2 = currentModelPeace.Stay.Verts.Count; p2 < sp2; p2++)
                {
                    _vtemp = currentModelPeace.Stay.Verts[p2];
                    _vtemp.x += offset.x;
                    _vtemp.y += offset.y;
                    _vtemp.z += offset.z;
                    currentModelPeace.Stay.Verts[p2] = _vtemp;
                }
                offset = currentModelPeace.Cutoff.VertOffset;
                for (int p2 = 0, sp2 = currentModelPeace.Cutoff.Verts.Count; p2 < sp2; p2++)
                {
                    _vtemp = currentModelPeace.Cutoff.Verts[p2];
                    _vtemp.x += offset.x;
                    _vtemp.y += offset.y;
                    _vtemp.z += offset.z;
                    currentModelPeace.Cutoff.Verts[p2] = _vtemp;
                }
            }
        }
        // Bone and index arrays are built after all pieces are done, turning the growing lists
        // into the arrays used for upload.
        for (int n = 0; n < ModelPeaces.Length; n++)
        {
            currentModelPeace = ModelPeaces[n];
            if (!currentModelPeace.Empty)
            {
                currentModelPeace.Stay.SetBoneArray();
                currentModelPeace.Cutoff.SetBoneArray();
            }
        }
        currentModelPeace = null;
        // Fewer than 20 split triangles across all pieces counts as no cut. For example, a plane
        // grazing 5 triangles leaves AnythingCutted false, PostProcessor is skipped, and the
        // object takes the no-cut path.
        if (SplitTriangles < 20)
        {
            AnythingCutted = false;
            currentModelPeace = null;
            return;
        }
        AnythingCutted = true;
        PostProcessor();
    }

    /// <summary>
    /// Prepares each piece's lookup tables before triangles are sorted. Empty pieces get
    /// zero-length arrays. Non-empty ones get TestVertex reset to -1, and animated ones get flags
    /// marking which source vertices are connection vertices.
    /// </summary>
    static void PreProcessor()
    {
        ModelPeace MP = null;
        for (int p = 0; p < ModelPeaces.Length; p++)
        {
            MP = ModelPeaces[p];
            if (MP.Empty)
            {
                MP.TestVertex = new int[0];
                MP.ConnectionVert = new bool[0];
                MP.ConnectionVertId = new int[0];
            }
            else
            {
                // Every entry must be -1 before ThreadWork runs, because that value is what tells
                // it a vertex has not been copied yet.
                int l = MP.TestVertex.Length;
                if (l > 0)
                    for (i = 0; i < l; i++)
                    {
                        MP.TestVertex[i] = -1;
                    }
                if (CurrentSkin.skin.Animated) // if Animated
                {
                    // The flags are sized to the piece's vertex list, so ThreadWork and
                    // ConnectionIndice can index them by source vertex.
                    MP.ConnectionVert = new bool[MP.Verts.Count];
                    MP.ConnectionVertId = new int[MP.Verts.Count];
                    if (CurrentSkin.skin.CutCount == 0)
                        NewConnectionVerts = CurrentSkin.skin.SkinCutInfo.Data.ConnectionVertexes[p].Vertexes;
                    else if (CurrentSkin.skin.Connections[p] == null)
                        NewConnectionVerts = new int[0];
                    else
                        NewConnectionVerts = CurrentSkin.skin.Connections[p].ConnectionVertexes;
                    // i is the static counter left by the reset loop; when TestVertex is non-empty
                    // it equals that length here.
                    if (i > 0)
                    {
                        if (NewConnectionVerts == null) l = 0;
                        else l = NewConnectionVerts.Length;
                        if (l > 0)
                        {
                            for (i = 0; i < l; i++)
                            {
                                // Connection indices past the piece's vertex count are skipped
                                // rather than indexed.
                                if (NewConnectionVerts[i] < MP.ConnectionVert.Length)
                                {
                                    MP.ConnectionVert[NewConnectionVerts[i]] = true;
                                    // Records the vertex's position in the connection list next to
                                    // its flag.
                                    MP.ConnectionVertId[NewConnectionVerts[i]] = i;
                                }
                            }
                        }
                    }
                }
                else
                {
                    MP.ConnectionVert = new bool[0];
                    MP.ConnectionVertId = new int[0];
                }
            }
        }
        MP = null;
    }

    /// <summary>
    /// Groups the pieces of each side for object creation. Piece 0 gets its own entry when not
    /// empty. Later pieces either join entry 0 of their side or get an entry of their own. On the
    /// first cut, the LegsCut, HeadCut and HalfCut flags are also set from vertex counts. Finally
    /// HasAnimatic on each side's entry 0 is settled.
    /// </summary>
    static void PostProcessor()
    {
        CurrentSkin.skin.NewBindposeArray = CurrentSkin.skin.NewBindpose.ToArray();
        ModelPeace MP = ModelPeaces[0];
        if (!MP.Empty)
        {
            // A side with 3 or fewer vertices, at most one triangle, counts as empty and gets no
            // entry.
            MP.StayEmpty = MP.Stay.Verts.Count <= 3;
            MP.CutoffEmpty = MP.Cutoff.Verts.Count <= 3;
            if (!MP.StayEmpty)
                Stay_PostProcessedData.Add(new PostProcessorData(0));

            if (!MP.CutoffEmpty)
                Cutoff_PostProcessedData.Add(new PostProcessorData(0));
        }

        for (int i = 1; i < ModelPeaces.Length; i++)
        {
            MP = ModelPeaces[i];
            if (MP.Empty)
            {
                MP.StayEmpty = true;
                MP.CutoffEmpty = true;
            }
            else
            {
                MP.StayEmpty = MP.Stay.Verts.Count <= 3;
                MP.CutoffEmpty = MP.Cutoff.Verts.Count <= 3;
                if (!MP.StayEmpty)
                {
                    // A Stay piece joins entry 0 only when it touched a connection vertex and has
                    // at least the slot's minimum vertex count. If no entry exists yet, it creates
                    // entry 0 itself.
                    if (MP.Stay_Connected && MP.Stay.Verts.Count >= CurrentSkin.SkinCutInfo.Data.MinimumVertsForConnection[i])
                    {
                        if (Stay_PostProcessedData.Count == 0)
                            Stay_PostProcessedData.Add(new PostProcessorData(i));
                        else Stay_PostProcessedData[0].m_id.Add(i);
                        // Because the join test already required the minimum count, HasAnimatic
                        // becomes true on the first join unless ForceBake is set.
                        if (!CurrentSkin.skin.ForceBake && !Stay_PostProcessedData[0].HasAnimatic)
                            Stay_PostProcessedData[0].HasAnimatic = MP.Stay.Verts.Count >= CurrentSkin.SkinCutInfo.Data.MinimumVertsForConnection[i];
                    }
                    else Stay_PostProcessedData.Add(new PostProcessorData(i));
                }

                if (!MP.CutoffEmpty)
                {
                    // A Cutoff piece joins entry 0 on its connection flag alone. The minimum
                    // vertex count only affects HasAnimatic.
                    if (MP.Cutoff_Connected)
                    {
                        if (Cutoff_PostProcessedData.Count == 0)
                            Cutoff_PostProcessedData.Add(new PostProcessorData(i));
                        else Cutoff_PostProcessedData[0].m_id.Add(i);
                        if (!CurrentSkin.skin.ForceBake && !Cutoff_PostProcessedData[0].HasAnimatic)
                            Cutoff_PostProcessedData[0].HasAnimatic = MP.Cutoff.Verts.Count >= CurrentSkin.SkinCutInfo.Data.MinimumVertsForConnection[i];
                    }
                    else Cutoff_PostProcessedData.Add(new PostProcessorData(i));
                }
            }
        }
        // These flags are only evaluated when the object has not been cut before.
        if (CurrentSkin.skin.CutCount == 0)
        {
            // LegsCut is set when slots 4 and 5 were both split and each Cutoff has more than 50
            // vertices. It is also set when slot 0's Cutoff has under 100 vertices and slots 4 and
            // 5 each sent more than half of their source vertices to Cutoff; for a 2000-vertex
            // slot that means over 1000.
            if (!CurrentSkin.skin.LegsCut && CurrentSkin.skin.AllowLegsCutoff)
            {
                if (ModelPeaces[4].HasBeenCutted && ModelPeaces[5].HasBeenCutted
                    && (ModelPeaces[4].Cutoff.Verts.Count > 50 && ModelPeaces[5].Cutoff.Verts.Count > 50))
                    CurrentSkin.skin.LegsCut = true;
                else
                if (ModelPeaces[0].Cutoff.Verts.Count < 100 && ModelPeaces[4].Cutoff.Verts.Count > ModelPeaces[4].Verts.Count * 0.5f && ModelPeaces[5].Cutoff.Verts.Count > ModelPeaces[5].Verts.Count * 0.5f)
                    CurrentSkin.skin.LegsCut = true;
            }
            // Since && binds tighter than ||, HeadCut is set when slot 3 was split. It is also set
            // when slot 0 alone among slots 0, 1, 2, 4 and 5 was split, slots 1 and 2 each have
            // under 20 Cutoff vertices, and slot 3 sent over half its vertices to Cutoff.
            if (!CurrentSkin.skin.HeadCut && (ModelPeaces[3].HasBeenCutted || (ModelPeaces[0].HasBeenCutted && !ModelPeaces[1].HasBeenCutted && !ModelPeaces[2].HasBeenCutted && !ModelPeaces[4].HasBeenCutted && !ModelPeaces[5].HasBeenCutted)
                && ModelPeaces[1].Cutoff.Verts.Count < 20 && ModelPeaces[2].Cutoff.Verts.Count < 20 && ModelPeaces[3].Cutoff.Verts.Count > ModelPeaces[3].Verts.Count * 0.5f))
                CurrentSkin.skin.HeadCut = true;
            if (!CurrentSkin.skin.HalfCut && CurrentSkin.skin.AllowHalfCut)
            {
                // The angle between the plane normal and world up, in degrees, must fall strictly
                // between the object's minimum and maximum for HalfCut.
                float CutAngle = Vector3.Angle(CurrentSkin.CutPlane.normal, Vector3.up);
                float testAngle = 0.5f;
                // testAngle is used here as a fraction of the source vertex count. A side counts
                // when its Stay keeps more than half of slot 4 or slot 5's vertices. Both flags
                // are written whenever this block runs, even if HalfCut stays false.
                CurrentSkin.skin.IsLeftCut = ModelPeaces[4].Stay.Verts.Count > ModelPeaces[4].Verts.Count * testAngle;
                CurrentSkin.skin.IsRightCut = ModelPeaces[5].Stay.Verts.Count > ModelPeaces[5].Verts.Count * testAngle;
                if (ModelPeaces[0].HasBeenCutted && (CutAngle > CurrentSkin.skin.CutHalfAngleMin && CutAngle < CurrentSkin.skin.CutHalfAngleMax))
                {
                    if (CurrentSkin.skin.IsLeftCut || CurrentSkin.skin.IsRightCut)
                        CurrentSkin.skin.HalfCut = true;
                }
            }
        }

        // With ForceBake, neither side's entry 0 keeps HasAnimatic. Otherwise entry 0 keeps it
        // only if it contains piece 0 and piece 0's side reaches slot 0's minimum vertex count.
        if (CurrentSkin.skin.ForceBake)
        {
            if (Stay_PostProcessedData.Count > 0)
                Stay_PostProcessedData[0].HasAnimatic = false;
            if (Cutoff_PostProcessedData.Count > 0)
                Cutoff_PostProcessedData[0].HasAnimatic = false;
        }
        else
        {
            if (Stay_PostProcessedData.Count > 0)
            {
                if (!Stay_PostProcessedData[0].m_id.Contains(0))//TORSSO
                    Stay_PostProcessedData[0].HasAnimatic = false;
                else
                {
                    if (ModelPeaces[0].Stay.Verts.Count < CurrentSkin.SkinCutInfo.Data.MinimumVertsForConnection[0])//TORSSO
                        Stay_PostProcessedData[0].HasAnimatic = false;
                }
            }
            if (Cutoff_PostProcessedData.Count > 0)
            {
                if (!Cutoff_PostProcessedData[0].m_id.Contains(0))//TORSSO
                    Cutoff_PostProcessedData[0].HasAnimatic = false;
                else
                {
                    if (ModelPeaces[0].Cutoff.Verts.Count < CurrentSkin.SkinCutInfo.Data.MinimumVertsForConnection[0])//TORSSO
                        Cutoff_PostProcessedData[0].HasAnimatic = false;
                }
            }
        }
        MP = null;
    }

    /// <summary>
    /// Creates a Unity mesh for one side of piece n on the main thread. It adds VertOffset to every
    /// vertex again, uploads all vertex attributes, adds weights for skinned sides, and sets one
    /// triangle list per submesh.
    /// </summary>
    static void AssingModelData(ModelData Model, int n = 0)
    {
        ModelPeace MP = ModelPeaces[n];
        Vector3 _vtemp;
        float vertOffX = Model.VertOffset.x;
        float vertOffY = Model.VertOffset.y;
        float vertOffZ = Model.VertOffset.z;
        // ThisMesh 0 writes into the piece's Stay slot; any other value writes into the Cutoff
        // slot.
        if (Model.ThisMesh == 0)
        {
            int length = Model.Verts.Count;
            // If the slot already holds a mesh, that mesh is reused and overwritten, and
            // threadException records it.
            if (MP.MeshStay == null) MP.MeshStay = new Mesh() { name = NewMeshName };
            else threadException = new ArgumentException("Mesh Stay is assigned!");
            for (int i = 0; i < length; i++)
            {
                _vtemp = Model.Verts[i];
                _vtemp.x += vertOffX;
                _vtemp.y += vertOffY;
                _vtemp.z += vertOffZ;
                Model.Verts[i] = _vtemp;
            }
            // The attribute lists must all have Verts.Count entries, which the copy and cut code
            // keeps by appending to every list together.
            MP.MeshStay.SetVertices(Model.Verts);            
            MP.MeshStay.SetUVs(0, Model.NewUvs);
            MP.MeshStay.SetNormals(Model.NewNormals);
            MP.MeshStay.SetTangents(Model.NewTangents);
            MP.MeshStay.SetColors(Model.NewColors);
            // Bone weights are set only on skinned sides; SetBoneArray has already sized the array
            // to the vertex count.
            if (!Model.Static)
                MP.MeshStay.boneWeights = Model.NewWeightsArray;

            MP.MeshStay.subMeshCount = Model.Submesh.Count;
            for (int i = 0; i < MP.MeshStay.subMeshCount; i++)
            {
                // If SetTriangles throws, the fallback keeps only triangles whose three indices
                // are below the vertex count. For example, with 100 vertices, a triangle using
                // index 100 is dropped and the rest of that submesh is kept.
                try
                {
                    MP.MeshStay.SetTriangles(Model.Submesh[i], i);
                }
                catch (Exception e)
                {
                    List<int> temp = new List<int>();
                    int max = MP.MeshStay.vertexCount;
                    int maxc = Model.Submesh[i].Count;
                    for (int x = 0; x < Model.Submesh[i].Count; x += 3)
                    {
                        if (Model.Submesh[i][x] < max && Model.Submesh[i][x + 1] < max && Model.Submesh[i][x + 2] < max)
                        {
                            temp.Add(Model.Submesh[i][x]);
                            temp.Add(Model.Submesh[i][x + 1]);
                            temp.Add(Model.Submesh[i][x + 2]);
                        }
                    }
                    MP.MeshStay.SetTriangles(temp, i);
                    Debug.DebugBreak();
                }
            }
            // Bounds are recomputed from the final offset positions.
            MP.MeshStay.RecalculateBounds();
            // Passing false keeps the mesh readable after upload, so its data can still be read
            // from script.
            MP.MeshStay.UploadMeshData(false);
        }
        else
        {
            // Same steps as above for the Cutoff slot.
            int length = Model.Verts.Count;
            if (MP.MeshCutoff == null) MP.MeshCutoff = new Mesh() { name = NewMeshName };
            else threadException = new ArgumentException("Mesh Cutoff is assigned!");
            for (int i = 0; i < length; i++)
            {
                _vtemp = Model.Verts[i];
                _vtemp.x += vertOffX;
                _vtemp.y += vertOffY;
                _vtemp.z += vertOffZ;
                Model.Verts[i] = _vtemp;
            }
            MP.MeshCutoff.SetVertices(Model.Verts);
            MP.MeshCutoff.SetUVs(0, Model.NewUvs);
            MP.MeshCutoff.SetNormals(Model.NewNormals);
            MP.MeshCutoff.SetTangents(Model.NewTangents);
            MP.MeshCutoff.SetColors(Model.NewColors);
            if (!Model.Static)
                MP.MeshCutoff.boneWeights = Model.NewWeightsArray;

            MP.MeshCutoff.subMeshCount = Model.Submesh.Count;
            for (int i = 0; i < MP.MeshCutoff.subMeshCount; i++)
            {
                try
                {
                    MP.MeshCutoff.SetTriangles(Model.Submesh[i], i);
                }
                catch (Exception e)
                {
                    List<int> temp = new List<int>();
                    int max = MP.MeshCutoff.vertexCount;
                    for (int x = 0; x < Model.Submesh[i].Count; x += 3)
                    {
                        if (Model.Submesh[i][x] < max && Model.Submesh[i][x + 1] < max && Model.Submesh[i][x + 2] < max)
                        {
                            temp.Add(Model.Submesh[i][x]);
                            temp.Add(Model.Submesh[i][x + 1]);
                            temp.Add(Model.Submesh[i][x + 2]);
                        }
                    }
                    MP.MeshCutoff.SetTriangles(temp, i);
                    Debug.DebugBreak();
                }
            }
            MP.MeshCutoff.RecalculateBounds();
            MP.MeshCutoff.UploadMeshData(false);
        }

        MP = null;
    }

    /// <summary>
    /// Copies a triangle into the given side, appending each source vertex on first use through
    /// TestVertex. Like the inline code in ThreadWork, it records connection vertices into the
    /// per-piece collectors and places cloths by UV, then adds the triangle to the given submesh.
    /// </summary>
    static void AddIndices(ModelPeace currentModelPeace, int m, ModelData Model, int submesh, int Vert1, int Vert2, int Vert3)
    {
        int NewVert1 = currentModelPeace.TestVertex[Vert1];
        int NewVert2 = currentModelPeace.TestVertex[Vert2];
        int NewVert3 = currentModelPeace.TestVertex[Vert3];
        bool Vert1NotOk = false, Vert2NotOk = false, Vert3NotOk = false;
        if (NewVert1 < 0)
        {
            Vert1NotOk = true;
            NewVert1 = Model.Verts.Count;
            currentModelPeace.TestVertex[Vert1] = NewVert1;
            Model.Verts.Add(currentModelPeace.Verts[Vert1]);
            Model.NewUvs.Add(currentModelPeace.Uvs[Vert1]);
            Model.NewNormals.Add(currentModelPeace.Normals[Vert1]);
            Model.NewTangents.Add(currentModelPeace.Tangents[Vert1]);
            Model.NewColors.Add(currentModelPeace.Colors[Vert1]);
            if (!Model.Static)
            {
                Model.NewWeights.Add(currentModelPeace.Weights[Vert1]);
                // This index has no bounds check, so ConnectionVert must cover every vertex index
                // whenever the side is not Static.
                if (currentModelPeace.ConnectionVert[Vert1])
                {
                    if (Model.ThisMesh == 0)
                        NewConnections_Stay[m].NewConnectionVerts.Add(NewVert1);
                    else NewConnections_Cutoff[m].NewConnectionVerts.Add(NewVert1);
                }
            }
        }
        if (NewVert2 < 0)
        {
            Vert2NotOk = true;
            NewVert2 = Model.Verts.Count;
            currentModelPeace.TestVertex[Vert2] = NewVert2;
            Model.Verts.Add(currentModelPeace.Verts[Vert2]);
            Model.NewUvs.Add(currentModelPeace.Uvs[Vert2]);
            Model.NewNormals.Add(currentModelPeace.Normals[Vert2]);
            Model.NewTangents.Add(currentModelPeace.Tangents[Vert2]);
            Model.NewColors.Add(currentModelPeace.Colors[Vert2]);
            if (!Model.Static)
            {
                Model.NewWeights.Add(currentModelPeace.Weights[Vert2]);
                if (currentModelPeace.ConnectionVert[Vert2])
                {
                    if (Model.ThisMesh == 0)
                        NewConnections_Stay[m].NewConnectionVerts.Add(NewVert2);
                    else NewConnections_Cutoff[m].NewConnectionVerts.Add(NewVert2);
                }
            }
        }
        if (NewVert3 < 0)
        {
            Vert3NotOk = true;
            NewVert3 = Model.Verts.Count;
            currentModelPeace.TestVertex[Vert3] = NewVert3;
            Model.Verts.Add(currentModelPeace.Verts[Vert3]);
            Model.NewUvs.Add(currentModelPeace.Uvs[Vert3]);
            Model.NewNormals.Add(currentModelPeace.Normals[Vert3]);
            Model.NewTangents.Add(currentModelPeace.Tangents[Vert3]);
            Model.NewColors.Add(currentModelPeace.Colors[Vert3]);
            if (!Model.Static)
            {
                Model.NewWeights.Add(currentModelPeace.Weights[Vert3]);
                if (currentModelPeace.ConnectionVert[Vert3])
                {
                    if (Model.ThisMesh == 0)
                        NewConnections_Stay[m].NewConnectionVerts.Add(NewVert3);
                    else NewConnections_Cutoff[m].NewConnectionVerts.Add(NewVert3);
                }
            }
        }
        if (currentModelPeace.HasCloth && (Vert1NotOk || Vert2NotOk || Vert3NotOk))
        {
            int clothCo = currentModelPeace.Cloths.Count;
            ClothObject currentCloth;
            for (int c = 0; c < clothCo; c++)
            {
                currentCloth = currentModelPeace.Cloths[c];
                if (currentCloth.Connected == 0)
                {
                    if (Vert1NotOk && SkinCut_Combine.FastCompareVector2(currentModelPeace.Uvs[Vert1], currentCloth.UV))
                        currentCloth.Connected = Model.ThisMesh + 1;
                    else
                if (Vert2NotOk && SkinCut_Combine.FastCompareVector2(currentModelPeace.Uvs[Vert2], currentCloth.UV))
                        currentCloth.Connected = Model.ThisMesh + 1;
                    else
                if (Vert3NotOk && SkinCut_Combine.FastCompareVector2(currentModelPeace.Uvs[Vert3], currentCloth.UV))
                        currentCloth.Connected = Model.ThisMesh + 1;
                }
            }
        }
        int upperSubmesh = submesh;
        int indiceCount = Model.Submesh.Count;

        // The triangle keeps its vertex order, so the winding is the same as in the source.
        Model.Submesh[submesh].Add(NewVert1);
        Model.Submesh[submesh].Add(NewVert2);
        Model.Submesh[submesh].Add(NewVert3);
    }

    /// <summary>
    /// Returns the side's index for a source vertex, copying the vertex with its attributes on
    /// first use. For example, if TestVertex[7] is -1 and Cutoff holds 30 vertices, it returns 30
    /// and stores 30. It records no connection vertices and places no cloths.
    /// </summary>
    static int AddVertexToModel(ModelPeace currentModelPeace, ModelData Model, int SharedVert)
    {
        if (currentModelPeace.TestVertex[SharedVert] < 0)
        {
            currentModelPeace.TestVertex[SharedVert] = Model.Verts.Count;
            Model.Verts.Add(currentModelPeace.Verts[SharedVert]);
            Model.NewUvs.Add(currentModelPeace.Uvs[SharedVert]);
            Model.NewNormals.Add(currentModelPeace.Normals[SharedVert]);
            Model.NewTangents.Add(currentModelPeace.Tangents[SharedVert]);
            Model.NewColors.Add(currentModelPeace.Colors[SharedVert]);
            if (!Model.Static)
                Model.NewWeights.Add(currentModelPeace.Weights[SharedVert]);
        }
        return currentModelPeace.TestVertex[SharedVert];
    }

    /// <summary>
    /// True when any corner of the triangle is a connection vertex. ConnectionVert must be sized to
    /// the piece's vertices, which PreProcessor ensures for animated objects, the only callers.
    /// </summary>
    static bool ConnectionIndice(ModelPeace currentModelPeace, int A, int B, int C)
    {
        if (currentModelPeace.ConnectionVert[A]) return true;
        if (currentModelPeace.ConnectionVert[B]) return true;
        if (currentModelPeace.ConnectionVert[C]) return true;
        return false;
    }

    /// <summary>
    /// Scratch state shared by GenerateCutedTriangle, CheckConnectionVerts and GenerateTrinangles
    /// on the worker thread. It is kept static, so these methods are not reentrant.
    /// </summary>
    static bool Inverted;
    static Vector3 Norm1;
    static Vector3 Norm2;
    static float dist1;
    static float dist2;
    /// <summary>
    /// Static loop counter shared by several methods. FillData reads it as the current slot index.
    /// </summary>
    static int i;
    static int connectionVertIndex;
    static int groupIndex;
    /// <summary>
    /// Cut points found on the triangle's two crossing edges, with the interpolated attributes
    /// below. CheckConnectionVerts reads these values.
    /// </summary>
    static Vector3 NewPoint1 = Vector3.zero;
    static Vector3 NewPoint2 = Vector3.zero;
    static Vector2 NewUv1 = Vector2.zero;
    static Vector2 NewUv2 = Vector2.zero;
    static float DistLerp = 0;
    static float OneMinusDistLerp = 0;
    static Vector3 NewNormal1 = Vector3.one;
    static Vector3 NewNormal2 = Vector3.one;
    static Vector4 NewTang1 = Vector4.one;
    static Vector4 NewTang2 = Vector4.one;
    /// <summary>
    /// These colors are never assigned after initialization, so every vertex created at a cut gets
    /// Color.clear.
    /// </summary>
    static Color NewColor1 = Color.clear;
    static Color NewColor2 = Color.clear;
    static BoneWeight Weight1 = new BoneWeight();
    static BoneWeight Weight2 = new BoneWeight();
    /// <summary>
    /// Low is the lone vertex on one side of the plane; High1 and High2 are the two vertices on the
    /// other side.
    /// </summary>
    static int Low = 0;
    static int High1 = 0;
    static int High2 = 0;
    /// <summary>
    /// Indices of the two cut points in Stay and in Cutoff, as found or created by
    /// CheckConnectionVerts.
    /// </summary>
    static int DuplicatePoint1_Stay;
    static int DuplicatePoint2_Stay;
    static int DuplicatePoint1_Cutoff;
    static int DuplicatePoint2_Cutoff;
    static int NewConnectionEdgesId;
    static int NewConnectionEdgesId2;
    /// <summary>
    /// Per-vertex side flags of the triangle being examined. ThreadWork sets them just before it
    /// calls GenerateCutedTriangle.
    /// </summary>
    static bool SideA = false;
    static bool SideB = false;
    static bool SideC = false;
    static int CheckConnectionVerts_StayVert;
    static int CheckConnectionVerts_CutoffVert;
    static int CheckConnectionVerts_VertsCount;
    static Vector3 CheckConnectionVerts_Vert;
    static Vector2 CheckConnectionVerts_Uvs;
    /// <summary>
    /// Per-axis tolerance used by DoubleVertexSamePos and as the starting size of a group's bound.
    /// </summary>
    const float MinVertexDistance = 0.001f;
    static int GroupId;
    static bool MoreEdges;
    static bool FoundNew;
    /// <summary>
    /// Splits a triangle that crosses the plane. Both crossing edges are intersected, the two cut
    /// points are found or created in both sides, and the lone vertex gets one triangle on its side
    /// while the other two get a quad made of two triangles. Two connection edges, one per side,
    /// are recorded for the cap.
    /// </summary>
    static void GenerateCutedTriangle(ModelPeace currentModelPeace, int A, int B, int C, int SubMesh = 0)
    {
        //Triangle cutting
        Inverted = false;
        // Each branch rotates A, B, C cyclically into Low, High1, High2, which keeps the source
        // winding. Inverted marks cases where the pair lies on the negative side.
        Low = 0; High1 = 0; High2 = 0;
        SplitTriangles++;
        //Create new Triangles
        if (SideA && SideB)
        {
            Low = C; High1 = A; High2 = B;
        }
        else if (SideB && SideC)
        {
            Low = A; High1 = B; High2 = C;
        }
        else if (SideA && SideC)
        {
            Low = B; High1 = C; High2 = A;
        }
        else if (!SideA && !SideB)
        {
            Inverted = true;
            Low = C; High1 = A; High2 = B;
        }
        else if (!SideB && !SideC)
        {
            Inverted = true;
            Low = A; High1 = B; High2 = C;
        }
        else if (!SideA && !SideC)
        {
            Inverted = true;
            Low = B; High1 = C; High2 = A;
        }
        // Each ray starts at whichever end of the edge is on the negative side and points toward
        // the other end, so the hit lies ahead of the ray origin along the edge.
        Norm1 = Inverted ? (currentModelPeace.Verts[Low] - currentModelPeace.Verts[High1]) : (currentModelPeace.Verts[High1] - currentModelPeace.Verts[Low]);
        Norm2 = Inverted ? (currentModelPeace.Verts[Low] - currentModelPeace.Verts[High2]) : (currentModelPeace.Verts[High2] - currentModelPeace.Verts[Low]);

        Ray R1 = new Ray(Inverted ? currentModelPeace.Verts[High1] : currentModelPeace.Verts[Low], Norm1);
        Ray R2 = new Ray(Inverted ? currentModelPeace.Verts[High2] : currentModelPeace.Verts[Low], Norm2);

        float Norm1_magnitude = Norm1.magnitude;
        float Norm2_magnitude = Norm2.magnitude;

        // On a zero-length edge or a ray that misses, NewPoint1 and its attributes keep the values
        // from the previous call.
        if (Norm1_magnitude > 0 && CurrentSkin.CutPlane.Raycast(R1, out dist1))
        {
            NewPoint1 = R1.GetPoint(dist1);

            // DistLerp is the fraction of the edge from its start to the hit. When not Inverted, the
            // ray starts at the Low vertex, so the value is flipped to always measure from High.
            // For example, a hit 0.3 of the way from High gives DistLerp 0.3, and the UV blends
            // 0.7 of High with 0.3 of Low.
            DistLerp = dist1 / (Norm1_magnitude);
            if (!Inverted) DistLerp = 1 - DistLerp;
            OneMinusDistLerp = (1 - DistLerp);

            NewUv1 = currentModelPeace.Uvs[High1] * OneMinusDistLerp + currentModelPeace.Uvs[Low] * DistLerp;
            NewNormal1 = currentModelPeace.Normals[High1] * OneMinusDistLerp + currentModelPeace.Normals[Low] * DistLerp;
            NewTang1 = currentModelPeace.Tangents[High1] * OneMinusDistLerp + currentModelPeace.Tangents[Low] * DistLerp;

            // The weight is not blended; it is copied whole from the endpoint nearer the hit.
            // DistLerp below 0.5 means closer to High1.
            if (!currentModelPeace.Cutoff.Static)
                Weight1 = currentModelPeace.Weights[DistLerp < 0.5f ? High1 : Low];
        }

        if (Norm2_magnitude > 0 && CurrentSkin.CutPlane.Raycast(R2, out dist2))
        {
            NewPoint2 = R2.GetPoint(dist2);

            DistLerp = dist2 / (Norm2_magnitude);
            if (!Inverted) DistLerp = 1 - DistLerp;
            OneMinusDistLerp = (1 - DistLerp);

            NewUv2 = currentModelPeace.Uvs[High2] * OneMinusDistLerp + currentModelPeace.Uvs[Low] * DistLerp;
            NewNormal2 = currentModelPeace.Normals[High2] * OneMinusDistLerp + currentModelPeace.Normals[Low] * DistLerp;
            NewTang2 = currentModelPeace.Tangents[High2] * OneMinusDistLerp + currentModelPeace.Tangents[Low] * DistLerp;
            if (!currentModelPeace.Cutoff.Static)
                Weight2 = currentModelPeace.Weights[DistLerp < 0.5f ? High2 : Low];
        }
        // Finds or creates the two cut points in both sides. This can add seam edges and change
        // NewConnectionEdgesId, so the edge ids are taken only after it returns.
        CheckConnectionVerts(currentModelPeace.Stay, currentModelPeace.Cutoff,
            out DuplicatePoint1_Stay, out DuplicatePoint2_Stay, out DuplicatePoint1_Cutoff, out DuplicatePoint2_Cutoff);
        // Each edge's Id is its index in its list, which GenerateTrinangles relies on when marking
        // used edges.
        NewConnectionEdgesId = currentModelPeace.Stay.NewConnectionEdges.Count;
        NewConnectionEdgesId2 = currentModelPeace.Cutoff.NewConnectionEdges.Count;
        currentModelPeace.Stay.NewConnectionEdges.Add(new NewEdges(DuplicatePoint1_Stay, DuplicatePoint2_Stay, NewConnectionEdgesId));
        currentModelPeace.Cutoff.NewConnectionEdges.Add(new NewEdges(DuplicatePoint1_Cutoff, DuplicatePoint2_Cutoff, NewConnectionEdgesId2));

        // If the lone vertex is on Stay, Stay gets the triangle (Low, P1, P2). Cutoff gets the
        // quad as (P2, P1, High1) and (High1, High2, P2), where P1 and P2 are the cut points. The
        // else branch mirrors this.
        if (CurrentSkin.CutPlane.GetSide(currentModelPeace.Verts[Low]))
        {
            //Generate Stay case
            Low = AddVertexToModel(currentModelPeace, currentModelPeace.Stay, Low);
            High1 = AddVertexToModel(currentModelPeace, currentModelPeace.Cutoff, High1);
            High2 = AddVertexToModel(currentModelPeace, currentModelPeace.Cutoff, High2);

            currentModelPeace.Stay.Submesh[SubMesh].Add(Low);
            currentModelPeace.Stay.Submesh[SubMesh].Add(DuplicatePoint1_Stay);
            currentModelPeace.Stay.Submesh[SubMesh].Add(DuplicatePoint2_Stay);
            //Generate Cut Case
            currentModelPeace.Cutoff.Submesh[SubMesh].Add(DuplicatePoint2_Cutoff);
            currentModelPeace.Cutoff.Submesh[SubMesh].Add(DuplicatePoint1_Cutoff);
            currentModelPeace.Cutoff.Submesh[SubMesh].Add(High1);
            currentModelPeace.Cutoff.Submesh[SubMesh].Add(High1);
            currentModelPeace.Cutoff.Submesh[SubMesh].Add(High2);
            currentModelPeace.Cutoff.Submesh[SubMesh].Add(DuplicatePoint2_Cutoff);
            currentModelPeace.Stay.NewConnectionEdges[NewConnectionEdgesId].SetInverted(false);
            currentModelPeace.Cutoff.NewConnectionEdges[NewConnectionEdgesId2].SetInverted(false);
        }
        else
        {
            //Generate Cutoff case
            Low = AddVertexToModel(currentModelPeace, currentModelPeace.Cutoff, Low);
            High1 = AddVertexToModel(currentModelPeace, currentModelPeace.Stay, High1);
            High2 = AddVertexToModel(currentModelPeace, currentModelPeace.Stay, High2);
            currentModelPeace.Cutoff.Submesh[SubMesh].Add(Low);
            currentModelPeace.Cutoff.Submesh[SubMesh].Add(DuplicatePoint1_Cutoff);
            currentModelPeace.Cutoff.Submesh[SubMesh].Add(DuplicatePoint2_Cutoff);

            //GenerateCut               
            currentModelPeace.Stay.Submesh[SubMesh].Add(DuplicatePoint2_Stay);
            currentModelPeace.Stay.Submesh[SubMesh].Add(DuplicatePoint1_Stay);
            currentModelPeace.Stay.Submesh[SubMesh].Add(High1);
            currentModelPeace.Stay.Submesh[SubMesh].Add(High1);
            currentModelPeace.Stay.Submesh[SubMesh].Add(High2);
            currentModelPeace.Stay.Submesh[SubMesh].Add(DuplicatePoint2_Stay);
            currentModelPeace.Stay.NewConnectionEdges[NewConnectionEdgesId].SetInverted(true);
            currentModelPeace.Cutoff.NewConnectionEdges[NewConnectionEdgesId2].SetInverted(true);
        }
    }
    /// <summary>
    /// Box test rather than distance: each axis difference must be strictly under 0.001. For
    /// example, offsets (0.0009, 0, 0) match but (0.001, 0, 0) do not.
    /// </summary>
    public static bool DoubleVertexSamePos(Vector3 pos1, Vector3 pos2)
    {
        float _testX = pos1.x - pos2.x;
        float _testY = pos1.y - pos2.y;
        float _testZ = pos1.z - pos2.z;
        return _testX < MinVertexDistance && _testX > -MinVertexDistance && _testY < MinVertexDistance && _testY > -MinVertexDistance && _testZ < MinVertexDistance && _testZ > -MinVertexDistance;
    }

    /// <summary>
    /// Looks through Model's existing cut vertices for exact position matches with NewPoint1 and
    /// NewPoint2. A match that also has the same UV is reused; a match with a different UV gets a
    /// new vertex plus a seam edge to the old one. Model and Model2 cut vertex lists are always
    /// appended together, so the same index refers to the same point on both sides.
    /// </summary>
    static void CheckConnectionVerts(ModelData Model, ModelData Model2, out int DuplicatePoint1, out int DuplicatePoint2, out int DuplicatePoint1_2, out int DuplicatePoint2_2)
    {
        DuplicatePoint1 = -1;
        DuplicatePoint2 = -1;
        DuplicatePoint1_2 = -1;
        DuplicatePoint2_2 = -1;
        bool TestOk1 = false, TestOk2 = false;
        int TestOkId1 = 0, TestOkId2 = 0;
        int TestOkId1_2 = 0, TestOkId2_2 = 0;
        CheckConnectionVerts_VertsCount = Model.NewConnectionVerts.Count;
        if (CheckConnectionVerts_VertsCount > 0)
        {
            for (connectionVertIndex = 0; connectionVertIndex < CheckConnectionVerts_VertsCount; connectionVertIndex++)
            {
                CheckConnectionVerts_StayVert = Model.NewConnectionVerts[connectionVertIndex];
                CheckConnectionVerts_CutoffVert = Model2.NewConnectionVerts[connectionVertIndex];

                CheckConnectionVerts_Vert = Model.Verts[CheckConnectionVerts_StayVert];
                CheckConnectionVerts_Uvs = Model.NewUvs[CheckConnectionVerts_StayVert];
                // Exact float equality is used here. Points that are close but not equal become
                // new vertices and are joined later by the tolerance pass in GenerateTrinangles.
                if (NewPoint1.x == CheckConnectionVerts_Vert.x && NewPoint1.y == CheckConnectionVerts_Vert.y && NewPoint1.z == CheckConnectionVerts_Vert.z)
                    if (NewUv1.x == CheckConnectionVerts_Uvs.x && NewUv1.y == CheckConnectionVerts_Uvs.y)
                    {
                        DuplicatePoint1 = CheckConnectionVerts_StayVert;
                        DuplicatePoint1_2 = CheckConnectionVerts_CutoffVert;
                    }
                    else
                    {
                        DuplicatePoint1 = -1;
                        DuplicatePoint1_2 = -1;
                        TestOk1 = true;
                        TestOkId1 = CheckConnectionVerts_StayVert;
                        TestOkId1_2 = CheckConnectionVerts_CutoffVert;
                    }

                if (NewPoint2.x == CheckConnectionVerts_Vert.x && NewPoint2.y == CheckConnectionVerts_Vert.y && NewPoint2.z == CheckConnectionVerts_Vert.z)
                    if (NewUv2.x == CheckConnectionVerts_Uvs.x && NewUv2.y == CheckConnectionVerts_Uvs.y)
                    {
                        DuplicatePoint2 = CheckConnectionVerts_StayVert;
                        DuplicatePoint2_2 = CheckConnectionVerts_CutoffVert;
                    }
                    else
                    {
                        DuplicatePoint2 = -1;
                        DuplicatePoint2_2 = -1;
                        TestOk2 = true;
                        TestOkId2 = CheckConnectionVerts_StayVert;
                        TestOkId2_2 = CheckConnectionVerts_CutoffVert;
                    }


                // Stops once both points are settled, either reused or known to need a seam.
                if (DuplicatePoint1 >= 0 || TestOk1)
                    if (DuplicatePoint2 >= 0 || TestOk2)
                        break;
            }
        }

        // No reusable vertex: the point is appended to both sides with identical attributes and
        // registered as a cut vertex on each.
        if (DuplicatePoint1 < 0)
        {
            Model.Verts.Add(NewPoint1);
            Model.NewUvs.Add(NewUv1);
            Model.NewNormals.Add(NewNormal1);
            Model.NewTangents.Add(NewTang1);
            Model.NewColors.Add(NewColor1);
            if (!Model.Static)
                Model.NewWeights.Add(Weight1);

            DuplicatePoint1 = Model.Verts.Count - 1;
            Model.NewConnectionVerts.Add(DuplicatePoint1);

            Model2.Verts.Add(NewPoint1);
            Model2.NewUvs.Add(NewUv1);
            Model2.NewNormals.Add(NewNormal1);
            Model2.NewTangents.Add(NewTang1);
            Model2.NewColors.Add(NewColor1);
            if (!Model2.Static)
                Model2.NewWeights.Add(Weight1);

            DuplicatePoint1_2 = Model2.Verts.Count - 1;
            Model2.NewConnectionVerts.Add(DuplicatePoint1_2);

            // Links the new vertex to the same-position vertex that had a different UV, so both
            // end up in one cap outline. The edge gets the same id in both sides.
            if (TestOk1)
            {
                NewConnectionEdgesId = Model.NewConnectionEdges.Count;
                Model.NewConnectionEdges.Add(new NewEdges(TestOkId1, DuplicatePoint1, NewConnectionEdgesId));
                Model2.NewConnectionEdges.Add(new NewEdges(TestOkId1_2, DuplicatePoint1_2, NewConnectionEdgesId));
            }
        }
        if (DuplicatePoint2 < 0)
        {
            Model.Verts.Add(NewPoint2);
            Model.NewUvs.Add(NewUv2);
            Model.NewNormals.Add(NewNormal2);
            Model.NewTangents.Add(NewTang2);
            Model.NewColors.Add(NewColor2);
            if (!Model.Static)
                Model.NewWeights.Add(Weight2);

            DuplicatePoint2 = Model.Verts.Count - 1;
            Model.NewConnectionVerts.Add(DuplicatePoint2);

            Model2.Verts.Add(NewPoint2);
            Model2.NewUvs.Add(NewUv2);
            Model2.NewNormals.Add(NewNormal2);
            Model2.NewTangents.Add(NewTang2);
            Model2.NewColors.Add(NewColor2);
            if (!Model2.Static)
                Model2.NewWeights.Add(Weight2);

            DuplicatePoint2_2 = Model2.Verts.Count - 1;
            Model2.NewConnectionVerts.Add(DuplicatePoint2_2);

            if (TestOk2)
            {
                NewConnectionEdgesId = Model.NewConnectionEdges.Count;
                Model.NewConnectionEdges.Add(new NewEdges(TestOkId2, DuplicatePoint2, NewConnectionEdgesId));
                Model2.NewConnectionEdges.Add(new NewEdges(TestOkId2_2, DuplicatePoint2_2, NewConnectionEdgesId));
            }
        }
    }

    /// <summary>
    /// Output of one side of a piece. Verts, NewUvs, NewNormals, NewTangents and NewColors, plus
    /// NewWeights when not Static, are parallel per vertex, and Submesh holds triangle index lists
    /// per source submesh.
    /// </summary>
    public class ModelData
    {
        /// <summary>
        /// 0 for Stay, 1 for Cutoff. It decides the target mesh slot, the connection collector, the
        /// cloth value and the cap orientation.
        /// </summary>
        public int ThisMesh;
        /// <summary>
        /// True when the source has no bone weights; weights are then neither copied nor uploaded.
        /// </summary>
        public bool Static;
        public bool InvertDirection;
        public Vector3 VertOffset;
        public int[] ConnectionVerts;
        public List<Vector3> Verts = new List<Vector3>();
        public List<Vector2> NewUvs = new List<Vector2>();
        public List<Vector3> NewNormals = new List<Vector3>();
        public List<Vector4> NewTangents = new List<Vector4>();
        public List<Color> NewColors = new List<Color>();
        public List<BoneWeight> NewWeights = new List<BoneWeight>();
        public BoneWeight[] NewWeightsArray = new BoneWeight[0];
        public List<List<int>> Submesh = new List<List<int>>();
        public int[][] SubmeshArray = new int[0][];
        /// <summary>
        /// Indices of this side's cut vertices, kept parallel with the other side's list by
        /// CheckConnectionVerts.
        /// </summary>
        public List<int> NewConnectionVerts = new List<int>();
        /// <summary>
        /// Cap outline edges: one per split triangle plus seam edges, with each Id equal to the
        /// list index.
        /// </summary>
        public List<NewEdges> NewConnectionEdges = new List<NewEdges>();
        public List<NewVertexGroup> GeneratedVertexGroups = new List<NewVertexGroup>();
        /// <summary>
        /// One record per cap, placed at the cap's center vertex.
        /// </summary>
        public List<Blood> Bloods = new List<Blood>();

        /// <summary>
        /// Reserves capacity in the attribute lists, though not in Verts, and sets the side's
        /// offset of 0.002 along or against the cut normal. It reads CurrentSkin, so it is only
        /// valid during a run.
        /// </summary>
        public ModelData(int vertexMemSize, int _ThisMesh, bool _InvertDirection)
        {
            NewUvs.Capacity = vertexMemSize;
            NewNormals.Capacity = vertexMemSize;
            NewTangents.Capacity = vertexMemSize;
            NewColors.Capacity = vertexMemSize;
            ThisMesh = _ThisMesh;
            InvertDirection = _InvertDirection;
            if (_InvertDirection)
                VertOffset = CurrentSkin.CutPlane.normal * -0.002f;
            else
                VertOffset = CurrentSkin.CutPlane.normal * 0.002f;
        }

        /// <summary>
        /// Builds the upload arrays. The weight array is sized to the vertex count and filled from
        /// NewWeights as far as it reaches; any remaining entries keep default weights.
        /// </summary>
        public void SetBoneArray()
        {
            NewWeightsArray = new BoneWeight[Verts.Count];
            NewWeights.CopyTo(0, NewWeightsArray, 0, Mathf.Min(NewWeights.Count, NewWeightsArray.Length));
            SubmeshArray = new int[Submesh.Count][];
            for (int s = 0; s < SubmeshArray.Length; s++)
                SubmeshArray[s] = Submesh[s].ToArray();
        }
    }

    public struct Blood
    {
        public int bone;
        public int VertexId;
        public Vector3 Position;
        public Quaternion Rotation;
        public float Size;
        /// <summary>
        /// The bone index and center vertex index are stored; the boneId argument is not kept.
        /// </summary>
        public Blood(int _bone, Vector3 _Position, Quaternion _Rotation, int id, int boneId, float _Size)
        {
            bone = _bone;
            VertexId = id;
            Position = _Position;
            Rotation = _Rotation;
            Size = _Size;
        }
    }

    /// <summary>
    /// Value type: a change made through a copy must be written back into the list to take effect,
    /// as CreateGroupSubmesh does after InvertVerts.
    /// </summary>
    public struct NewEdges
    {
        public int Id;
        public int Vert0;
        public int Vert1;
        public bool Inverted;
        public NewEdges(int _Vert0, int _Vert1, int _Id)
        {
            Id = _Id;
            Vert0 = _Vert0;
            Vert1 = _Vert1;
            Inverted = false;
        }
        /// <summary>
        /// Swaps the endpoints so that the edge's fan triangle faces the other way.
        /// </summary>
        public void InvertVerts()
        {
            int _0 = Vert0;
            int _1 = Vert1;
            Vert0 = _1;
            Vert1 = _0;
        }
        public void SetInverted(bool value)
        {
            Inverted = value;
        }
    }

    /// <summary>
    /// One connected cap outline: its vertices, its edge ids and a bound kept in the space of
    /// BoundMatrix. The inverse matrix maps the bound's center back when the fan's center is
    /// placed.
    /// </summary>
    public class NewVertexGroup
    {
        public List<int> vertices = new List<int>();
        public List<int> edges = new List<int>();
        public Matrix4x4 BoundMatrix;
        public Bounds Bound;
        /// <summary>
        /// A new bound starts as a 0.001 box around the first point; every later point grows it.
        /// </summary>
        public void AddToBound(Vector3 Pos, bool newBound = false)
        {
            if (newBound) Bound = new Bounds(BoundMatrix.MultiplyPoint(Pos), Vector3.one * MinVertexDistance);
            else Bound.Encapsulate(BoundMatrix.MultiplyPoint(Pos));
        }
        /// <summary>
        /// The smaller of the bound's x and y sizes, passed to the cap record as its size.
        /// </summary>
        public float GetSize()
        {
            return Mathf.Min(Bound.size.x, Bound.size.y);
        }
        public Vector3 GetCenterPoint()
        {
            return BoundMatrix.inverse.MultiplyPoint(Bound.center);
        }
    }

    /// <summary>
    /// A cloth attached to a piece. Connected is 0 until a cut side claims it, then that side's
    /// ThisMesh + 1.
    /// </summary>
    public class ClothObject
    {
        public int Connected;
        public Vector2 UV;
        public int Id;
        public ClothObject(int _Id, Vector2 _UV)
        {
            Id = _Id;
            UV = _UV;
        }
    }

    /// <summary>
    /// Working state for one source mesh slot. The attribute lists are references to the slot's
    /// MeshData lists, not copies. TestVertex maps source vertices to side indices, and the two
    /// ModelData hold the output sides.
    /// </summary>
    public class ModelPeace
    {
        public bool Empty;
        public ModelData Stay;
        public ModelData Cutoff;
        public bool HasCloth;
        public List<ClothObject> Cloths;
        /// <summary>
        /// Source-vertex to side-vertex map; -1 means not copied yet.
        /// </summary>
        public int[] TestVertex;
        public bool[] ConnectionVert;
        public int[] ConnectionVertId;
        public List<Vector3> Verts;
        public List<Vector2> Uvs;
        public List<Vector3> Normals;
        public List<Vector4> Tangents;
        public List<Color> Colors;
        public List<BoneWeight> Weights;
        public List<int>[] Indices;
        public int IndicesCount;
        public int Ind1;
        public int Ind2;
        public int StayTrianglesCount;
        public int CutoffTrianglesCount;
        public Mesh MeshStay;
        public Mesh MeshCutoff;
        /// <summary>
        /// Set when a built mesh is taken; ClearUnussedMeshes destroys the meshes whose flag is
        /// still false.
        /// </summary>
        public bool MeshCutoffUsed;
        public bool MeshStayUsed;
        public bool Stay_Connected;
        public bool Cutoff_Connected;
        public bool HasSideUp;
        public bool HasSideDown;
        public bool HasBeenCutted;
        /// <summary>
        /// Set by PostProcessor: true when a side has 3 or fewer vertices.
        /// </summary>
        public bool StayEmpty = true;
        public bool CutoffEmpty = true;
        public bool Stay_MinVerts = true;
        public bool Cutoff_MinVerts = true;

        public ModelPeace()
        {
            HasBeenCutted = false;
            Empty = true;
        }

        public void CleanMemory()
        {
        }

        /// <summary>
        /// Fills the piece for an animated slot. The totalSubmesh argument is replaced by the
        /// mesh's own submesh count. VertexCount decides emptiness and list capacity, while
        /// TestVertex is sized from the MeshData's vertex count. Sides stay non-Static here, so
        /// weights are always copied.
        /// </summary>
        public void FillData(MeshData BakedMesh, Mesh NewStay, Mesh NewCutoff, int totalSubmesh = 2, int VertexCount = 0)
        {
            HasBeenCutted = false;
            Stay_Connected = false;
            Cutoff_Connected = false;
            if (BakedMesh == null || BakedMesh.Source == null || VertexCount <= 0)
            {
                Empty = true;
                return;
            }
            Empty = false;
            Stay = new ModelData(VertexCount, 0, false);
            MeshStay = NewStay;
            MeshStayUsed = false;
            Cutoff = new ModelData(VertexCount, 1, true);
            MeshCutoff = NewCutoff;
            Verts = BakedMesh.Verts;
            Uvs = BakedMesh.Uvs;
            Normals = BakedMesh.Normals;
            Tangents = BakedMesh.Tangents;
            Colors = BakedMesh.Colors;
            Weights = BakedMesh.Weights;
            Cloths = new List<ClothObject>();
            HasCloth = false;
            for (int c = 0; c < CurrentSkin.SkinCutInfo.ClothSkins.Length; c++)
            {
                // SkinCut_Mesh.i is the loop counter LoadMeshData is using, so it holds this
                // piece's slot index when FillData is called from there.
                if (CurrentSkin.SkinCutInfo.ClothSkins[c].ConnectToId == SkinCut_Mesh.i)
                {
                    Cloths.Add(new ClothObject(c, CurrentSkin.SkinCutInfo.ClothSkins[c].HoldUv));
                    HasCloth = true;
                }
            }
            // Sized to the source vertex count, so every source index used by a triangle has a
            // slot.
            TestVertex = new int[BakedMesh.VertexCount];
            // One empty index list per source submesh on each side, so triangles keep their
            // submesh number.
            totalSubmesh = BakedMesh.totalSubmesh;
            for (int s = 0; s < totalSubmesh; s++)
            {
                Stay.Submesh.Add(new List<int>());
                Cutoff.Submesh.Add(new List<int>());
            }
            Indices = BakedMesh.Indices;
            IndicesCount = BakedMesh.totalSubmesh;
        }

        /// <summary>
        /// Fills the piece for a static object. Both sides are marked Static when the source has no
        /// bone weights. TestVertex is sized from the VertexCount argument, which LoadMeshData
        /// takes from the same MeshData.
        /// </summary>
        public void FillData(MeshData StaticMesh, Mesh NewStay, Mesh NewCutoff, bool BakeStatic, int VertexCount = 0)
        {
            HasBeenCutted = false;
            Stay_Connected = false;
            Cutoff_Connected = false;
            if (StaticMesh == null || StaticMesh.Source == null || VertexCount <= 0)
            {
                Empty = true;
                return;
            }
            Empty = false;
            Stay = new ModelData(VertexCount, 0, false);
            MeshStay = NewStay;
            Stay.Static = StaticMesh.Weights.Count == 0;
            Cutoff = new ModelData(VertexCount, 1, true);
            MeshCutoff = NewCutoff;
            MeshCutoffUsed = false;
            Cutoff.Static = StaticMesh.Weights.Count == 0;
            Verts = StaticMesh.Verts;
            Uvs = StaticMesh.Uvs;
            Normals = StaticMesh.Normals;
            Tangents = StaticMesh.Tangents;
            Colors = StaticMesh.Colors;
            Weights = StaticMesh.Weights;
            Cloths = new List<ClothObject>();
            HasCloth = false;
            for (int c = 0; c < CurrentSkin.SkinCutInfo.ClothSkins.Length; c++)
            {
                if (CurrentSkin.SkinCutInfo.ClothSkins[c].ConnectToId == SkinCut_Mesh.i)
                {
                    Cloths.Add(new ClothObject(c, CurrentSkin.SkinCutInfo.ClothSkins[c].HoldUv));
                    HasCloth = true;
                }
            }
            TestVertex = new int[VertexCount];
            int totalSubmesh = StaticMesh.totalSubmesh;
            for (int s = 0; s < totalSubmesh; s++)
            {
                Stay.Submesh.Add(new List<int>());
                Cutoff.Submesh.Add(new List<int>());
            }
            Indices = StaticMesh.Indices;
            IndicesCount = StaticMesh.totalSubmesh;
        }
    }

    /// <summary>
    /// A group of piece indices that become one object on a side. HasAnimatic is settled by
    /// PostProcessor.
    /// </summary>
    public class PostProcessorData
    {
        public List<int> m_id;
        public bool HasAnimatic;
        public int VertexCound;
        public PostProcessorData(int first)
        {
            m_id = new List<int>();
            m_id.Add(first);
        }
    }

    /// <summary>
    /// Reusable copy of a source mesh's attributes, with capacity reserved up front. Read replaces
    /// each list's contents through Unity's Mesh getters, so the same lists serve every run.
    /// </summary>
    public class MeshData
    {
        public Mesh Source;
        public int VertexCount;
        public int totalSubmesh;
        public List<int>[] Indices;
        public List<Vector3> Verts = new List<Vector3>(MAXIMUM_VERTEX_COUNT);
        public List<Vector2> Uvs = new List<Vector2>(MAXIMUM_VERTEX_COUNT);
        public List<Vector3> Normals = new List<Vector3>(MAXIMUM_VERTEX_COUNT);
        public List<Vector4> Tangents = new List<Vector4>(MAXIMUM_VERTEX_COUNT);
        public List<Color> Colors = new List<Color>(MAXIMUM_VERTEX_COUNT);
        public List<BoneWeight> Weights = new List<BoneWeight>(MAXIMUM_VERTEX_COUNT);

        public MeshData()
        {
            Indices = new List<int>[MAXIMUM_SUBMESH_COUNT];
            for (int s = 0; s < MAXIMUM_SUBMESH_COUNT; s++)
                Indices[s] = new List<int>(MAXIMUM_INDICES_COUNT);
        }

        public void FillData(Mesh staticMesh)
        {
            Source = staticMesh;
            Read();
        }

        /// <summary>
        /// A null source only sets the vertex count to zero; the lists keep their old contents, and
        /// FillData treats the slot as empty because Source is null.
        /// </summary>
        void Read()
        {
            if (Source != null)
            {
                Source.GetVertices(Verts);
                VertexCount = Source.vertexCount;
                Source.GetUVs(0, Uvs);
                Source.GetNormals(Normals);
                Source.GetTangents(Tangents);
                Source.GetColors(Colors);
                Source.GetBoneWeights(Weights);
                totalSubmesh = Source.subMeshCount;
                // Base vertex is applied to the indices, so they index straight into Verts.
                for (int s = 0; s < totalSubmesh; s++)
                    Source.GetIndices(Indices[s], s, true);
            }
            else VertexCount = 0;
        }
    }

    /// <summary>
    /// Indices of copied vertices that were connection vertices, collected per piece for one side.
    /// </summary>
    public class Connection
    {
        public List<int> NewConnectionVerts;
        public Connection()
        {
            NewConnectionVerts = new List<int>(256);
        }
    }

    /// <summary>
    /// Builds the cap for one side. Seam edges are first added between distinct cut vertices at the
    /// same position within tolerance. Edges are then flood-filled into connected outline groups,
    /// and CreateGroupSubmesh turns each group into a triangle fan. A side with no edges had no
    /// split triangles and gets no cap.
    /// </summary>
    static void GenerateTrinangles(ModelData Model)
    {
        if (Model.NewConnectionEdges.Count <= 0) return;
        CheckConnectionVerts_VertsCount = Model.NewConnectionVerts.Count;
        NewConnectionEdgesId = Model.NewConnectionEdges.Count;
        // Every ordered pair is tested, so each coinciding pair adds two edges. For example, if
        // cut vertices 0 and 2 coincide, edges (0,2) and (2,0) are added, with ids continuing from
        // the list count.
        for (int i = 0; i < CheckConnectionVerts_VertsCount; i++)
        {
            int test = Model.NewConnectionVerts[i];
            var Pos1 = Model.Verts[test];
            for (int otherIndex = 0; otherIndex < CheckConnectionVerts_VertsCount; otherIndex++)
            {
                if (i != otherIndex)
                {
                    int DuplicatePoint2 = Model.NewConnectionVerts[otherIndex];
                    if (DoubleVertexSamePos(Pos1, Model.Verts[DuplicatePoint2]))
                    {
                        Model.NewConnectionEdges.Add(new NewEdges(test, DuplicatePoint2, NewConnectionEdgesId));

                        NewConnectionEdgesId++;
                    }
                }
            }
        }
        //Try make a closed polygon
        List<NewEdges> _edges = Model.NewConnectionEdges.ToArray().ToList();
        int _edgesC = _edges.Count;
        // Visited flags by vertex index and used flags by edge Id. Ids equal original list
        // indices, so they fit the edge count.
        bool[] _verts = new bool[Model.Verts.Count];
        bool[] _edgesTest = new bool[_edgesC];
        GroupId = 0;
        Matrix4x4 newMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.LookRotation(-CurrentSkin.CutPlane.normal, Vector3.up), Vector3.one);
        // The first group is seeded with edge 0 and both of its vertices.
        Model.GeneratedVertexGroups.Add(new NewVertexGroup());
        Model.GeneratedVertexGroups[GroupId].BoundMatrix = newMatrix;
        Model.GeneratedVertexGroups[GroupId].vertices.Add(_edges[0].Vert0);
        Model.GeneratedVertexGroups[GroupId].AddToBound(Model.Verts[_edges[0].Vert0], true);

        Model.GeneratedVertexGroups[GroupId].vertices.Add(_edges[0].Vert1);
        Model.GeneratedVertexGroups[GroupId].AddToBound(Model.Verts[_edges[0].Vert1]);

        _verts[_edges[GroupId].Vert0] = true;
        _verts[_edges[GroupId].Vert1] = true;
        Model.GeneratedVertexGroups[GroupId].edges.Add(0);
        _edgesTest[0] = true;
        _edges.RemoveAt(0);
        _edgesC = _edges.Count;

        MoreEdges = true;
        // Repeats a scan for any remaining edge that touches a visited vertex, absorbing it and
        // restarting the scan until none is found. The scan only ends when no remaining edge
        // touches a visited vertex, so each new group starts from an edge disconnected from all
        // earlier ones.
        while (MoreEdges)
        {
            FoundNew = true;
            while (FoundNew)
            {
                FoundNew = false;
                for (i = 0; i < _edgesC; i++)
                {
                    if (_verts[_edges[i].Vert0] || _verts[_edges[i].Vert1])
                        if (!_edgesTest[_edges[i].Id])
                        {
                            //Found Polly
                            if (!_verts[_edges[i].Vert0])
                            {
                                Model.GeneratedVertexGroups[GroupId].vertices.Add(_edges[i].Vert0);
                                Model.GeneratedVertexGroups[GroupId].AddToBound(Model.Verts[_edges[i].Vert0]);
                                _verts[_edges[i].Vert0] = true;
                            }
                            if (!_verts[_edges[i].Vert1])
                            {
                                Model.GeneratedVertexGroups[GroupId].vertices.Add(_edges[i].Vert1);
                                Model.GeneratedVertexGroups[GroupId].AddToBound(Model.Verts[_edges[i].Vert1]);
                                _verts[_edges[i].Vert1] = true;
                            }

                            Model.GeneratedVertexGroups[GroupId].edges.Add(_edges[i].Id);
                            _edgesTest[_edges[i].Id] = true;

                            _edges.RemoveAt(i);
                            _edgesC = _edges.Count;
                            FoundNew = true;
                            break;
                        }
                }
            }

            // Edges are left over: a separate outline starts from the first remaining edge.
            if (_edgesC > 0)
            {
                Model.GeneratedVertexGroups.Add(new NewVertexGroup());
                GroupId = Model.GeneratedVertexGroups.Count - 1;
                Model.GeneratedVertexGroups[GroupId].BoundMatrix = newMatrix;

                Model.GeneratedVertexGroups[GroupId].vertices.Add(_edges[0].Vert0);
                Model.GeneratedVertexGroups[GroupId].AddToBound(Model.Verts[_edges[0].Vert0], true);
                Model.GeneratedVertexGroups[GroupId].vertices.Add(_edges[0].Vert1);
                Model.GeneratedVertexGroups[GroupId].AddToBound(Model.Verts[_edges[0].Vert1]);
                Model.GeneratedVertexGroups[GroupId].edges.Add(_edges[0].Id);
                _verts[_edges[0].Vert0] = true;
                _verts[_edges[0].Vert1] = true;
                _edgesTest[_edges[0].Id] = true;
                _edges.RemoveAt(0);
                _edgesC = _edges.Count;
                MoreEdges = true;
            }
            else MoreEdges = false;
        }
        //Create one submesh for each
        CreateGroupSubmesh(Model);
    }
    
    /// <summary>
    /// For each outline group, adds a center vertex and a fan of triangles (center, edge start,
    /// edge end) into the last submesh. Each edge is flipped when needed so every triangle faces
    /// along the side's cap normal: minus the plane normal for Stay, plus it for Cutoff.
    /// </summary>
    static void CreateGroupSubmesh(ModelData Model)
    {
        int SubMesh = Model.Submesh.Count - 1;
        int Vert1;//CenterVert
        bool Inverted = Model.ThisMesh == 0;
        int CutGroupsCount = Model.GeneratedVertexGroups.Count;
        for (groupIndex = 0; groupIndex < CutGroupsCount; groupIndex++)
        {
            NewVertexGroup _newGroup = Model.GeneratedVertexGroups[groupIndex];
            //Fix edge Final position with verts and submesh
            float _size = _newGroup.GetSize();
            // The cap normal points away from the side's kept geometry, across the cut.
            Vector3 NewVertexNormal = CurrentSkin.CutPlane.normal * (Inverted ? -1 : 1);
            Vector3 NormalCenter = _newGroup.GetCenterPoint();
            // The center is pushed along the cap normal by 0.2 of the bound's z extent plus 0.01;
            // for example, an extent of 0.05 gives 0.02.
            NormalCenter += NewVertexNormal * ((_newGroup.Bound.extents.z) * 0.2f + 0.01f);
            int NormalCenterVert = Model.Verts.Count;
            Model.Verts.Add(NormalCenter);
            Model.NewNormals.Add(NewVertexNormal);
            // The center borrows the side's first tangent, a clear color and UV (0.5, 0.5),
            // keeping every attribute list parallel to Verts.
            Model.NewTangents.Add(Model.NewTangents[0]);
            Model.NewColors.Add(Color.clear);
            Model.NewUvs.Add(Vector2.one * 0.5f);
            int boneId = 0;
            // Skinned sides copy the weight of the first edge's start vertex to the center. The
            // cap record's bone is boneIndex0 unless weight0 is smaller than weight1, weight2 or
            // weight3, checked in that order; for weights (0.2, 0.5, 0.2, 0.1) it is boneIndex1.
            if (!Model.Static)
            {
                BoneWeight CenterBW = Model.NewWeights[Model.NewConnectionEdges[_newGroup.edges[0]].Vert0];
                boneId = Model.NewWeights.Count;
                Model.NewWeights.Add(CenterBW);
                int boneId2 = CenterBW.boneIndex0;
                float boneWeight = CenterBW.weight0;
                if (boneWeight < CenterBW.weight1) boneId2 = CenterBW.boneIndex1;
                else if (boneWeight < CenterBW.weight2) boneId2 = CenterBW.boneIndex2;
                else if (boneWeight < CenterBW.weight3) boneId2 = CenterBW.boneIndex3;
                Model.Bloods.Add(new Blood(boneId2, NormalCenter, Quaternion.LookRotation(CurrentSkin.CutPlane.normal * (Inverted ? 1 : -1)), NormalCenterVert, boneId, _size));
            }
            else
                Model.Bloods.Add(new Blood(-1, NormalCenter, Quaternion.LookRotation(CurrentSkin.CutPlane.normal*(Inverted ? 1 : -1)), NormalCenterVert, boneId, _size));

            // Index of the center vertex just added, shared by every triangle of this group's fan.
            Vert1 = Model.Verts.Count - 1;

            int EdgeCount = _newGroup.edges.Count;
            for (int edgeIndex = 0; edgeIndex < EdgeCount; edgeIndex++)
            {
                bool _inv = false;
                int e = _newGroup.edges[edgeIndex];
                Vector3 _v1 = Model.Verts[Model.NewConnectionEdges[e].Vert0];
                Vector3 _v2 = Model.Verts[Model.NewConnectionEdges[e].Vert1];

                // The cross product of the two edge ends relative to the center gives the
                // triangle's facing. When it points against the cap normal, the edge is reversed
                // and written back, because the list holds struct copies.
                Vector3 cross = Vector3.Cross(_v1 - NormalCenter, _v2 - NormalCenter).normalized;
                Vector3 normal_vert1 = Model.NewNormals[Model.NewConnectionEdges[e].Vert0];
                if (Vector3.Dot(cross, NewVertexNormal) < 0) _inv = !_inv;

                if (_inv)
                {
                    NewEdges _edge = Model.NewConnectionEdges[e];
                    _edge.InvertVerts();
                    Model.NewConnectionEdges[e] = _edge;
                }
                // The fan goes into the last source submesh, so the cap uses that submesh's
                // material.
                Model.Submesh[SubMesh].Add(Vert1);
                Model.Submesh[SubMesh].Add(Model.NewConnectionEdges[e].Vert0);
                Model.Submesh[SubMesh].Add(Model.NewConnectionEdges[e].Vert1);
            }
        }
    }
}
