using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Метод динамического создание платформ
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Level/Dynamic Platform")]
public class DynamicPlatform : MonoBehaviour
{
    /// <summary>
    /// Список типов материалов, обрэтка и описание элемента можно посмотреть в редакторном скрипте
    /// </summary>
    public enum MaterialType
    {
        Dirt = 0,
        Grass = 1,
        Rock = 2,
        Wood = 3,
        Metal = 4,
        Water = 5,
        None = 6
    }

    // Layer for cellular mesh
    const int MeshLayerId = 22;

    // Component references
    public MeshFilter MeshFil;
    public MeshRenderer Rend;
    public MeshCollider Col;
    public DynamicPlatformData Data;
    public Texture Ambient;
    public PhysicMaterial BoxColliderMaterial;
    public PhysicMaterial BoxColliderWallMaterial;

    [Space, Header("Editor settigs")]
    public MaterialType[] MaterialTypes = new MaterialType[5];

    [Tooltip("Основная высота префабов")]
    public float Depth = 3;

    [Tooltip("Опорная дистанция для масштабирования префабов, по умолчанию 1")]
    public float MaxVertDist = 0.5f;

    [Tooltip("Разрешение текстуры раскраски поверхностей, по умолчанию 256")]
    public int ControlTextureWidth = 256;

    [Tooltip("Размер квадрата на котором размещена текстура, по умолчанию 0.05")]
    public float ControlTextureTexelSize = 0.05f;

    [Tooltip("Количество слоев в текстуре раскраски, по умолчанию 16")]
    public int ControlTextureDepth = 16;

    [Tooltip("Используемое количество слоев в текстыре раскраски, по умолчанию 32, остальное было зарезервированно по дефолту")]
    public int ControlTextureDepthCount = 32;

    [Tooltip("Смещение текструы шума, по умолчанию 0.05")]
    public float ControlTextureUvOffset = 0.05f;

    private bool MeshArraysInitialised = false;

    [HideInInspector]
    public int[] triangles;

    [HideInInspector]
    public Vector2[] uvs;

    /// <summary>
    /// Caches collider triangles and uv4 once; later calls return early, so a mesh assigned
    /// afterwards is not picked up.
    /// </summary>
    public void InitMeshArrays()
    {
        if (MeshArraysInitialised) return;

        Mesh mesh = Col.sharedMesh;
        triangles = mesh.triangles;
        uvs = mesh.uv4;

        MeshArraysInitialised = true;
    }

    /// <summary>
    /// Find barycentric coordinate of position in actual level mesh. Mesh collider is the mesh that represents all level, foot step position should be determined relative to this mesh
    /// </summary>
    public int GetFootstepId(Vector3 WorldPosition)
    {
        // Starts 0.25 above the point. Ray normalises its direction, so the 1000 limit bounds the
        // cast, not the 0.5 length. Only layer 8 is hit.
        Ray ray = new Ray(WorldPosition + Vector3.up * 0.25f, Vector3.down * 0.5f);
        RaycastHit hit = new RaycastHit();

        if (Physics.Raycast(ray, out hit, 1000, 1 << 8))
        {
            // A hit on another platform gives -1; each platform answers only for its own collider.
            if (hit.collider.gameObject != gameObject)
                return -1;

            if (hit.triangleIndex * 3 >= hit.collider.GetComponent<MeshCollider>().sharedMesh.triangles.Length)
                return -1;

            Vector3 bcoord = hit.barycentricCoordinate;
            Mesh ColliderMesh = hit.collider.GetComponent<MeshCollider>().sharedMesh;
            int index = hit.triangleIndex;

            int[] vertexIndices = ColliderMesh.triangles;

            // Corner uv4 values of the hit triangle, blended by barycentric weights into the UV
            // under the point.
            Vector2 uv1 = ColliderMesh.uv4[vertexIndices[index * 3]];
            Vector2 uv2 = ColliderMesh.uv4[vertexIndices[index * 3 + 1]];
            Vector2 uv3 = ColliderMesh.uv4[vertexIndices[index * 3 + 2]];

            Vector2 uvHit = uv1 * bcoord.x + uv2 * bcoord.y + uv3 * bcoord.z;

            // UV is scaled to pixels and truncated, e.g. 0.5 on a 256-wide texture reads column
            // 128. Tex must be CPU-readable for GetPixel.
            Color pixel = Data.Tex.GetPixel((int)(uvHit.x * Data.Tex.width), (int)(uvHit.y * Data.Tex.height));

            int minId = 0;

            // Each channel is compared with the largest one so far, e.g. r 0.9, g 0.1, b 0.2 gives
            // 0.
            if (pixel.g > pixel[minId]) minId = 1;
            if (pixel.b > pixel[minId]) minId = 2;
            if (pixel.a > pixel[minId]) minId = 3;

            // Result 0 to 3 is a colour channel index; -1 means no surface was found.
            return minId;

        }

        return -1;
    }

    private void Start()
    {
        // Enabled here so footstep raycasts can hit this collider.
        Col.enabled = true;
        InitMeshArrays();
    }

    [Space, Header("Editor only")]

    const float AutoPointWidhtMultiply = 1.5f;
    const float AutoPointSmooth = 0.5f;

    public static bool GeneratedNotSaved = false;

    /// <summary>
    /// Сгенерировать платформу. Метод системный, использовать вручную не стоит
    /// </summary>
    public void GeneratePlatform(bool forced = false, bool SaveAssets = true)
    {
        // Without a data asset nothing is generated.
        if ((Data == null))
            return;
    }
}
