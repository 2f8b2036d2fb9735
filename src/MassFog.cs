/*
 * Publishes fog settings as global shader values: a background fog ramp along X with begin and end
 * colors, and a front darkening range with its color. Values are sent when the component is
 * enabled. Any property setter only raises a dirty flag, and the next Update sends the values
 * again. The component also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MassFog : MonoBehaviour
{
    [Header("Background fog")]
    [SerializeField]
    float m_BeginX;
    
    [SerializeField]
    float m_MidX = -5;
    
    [SerializeField]
    float m_EndX = -20;
    
    [SerializeField]
    Color m_BeginColor;
    
    [SerializeField]
    Color m_EndColor;


    [Header("Front fog")]

    [SerializeField]
    float m_DarkBegin = 1.5f;
    [SerializeField]
    float m_DarkEnd = 3.5f;
    [SerializeField]
    Color m_DarkColor = Color.black;


    public float BeginX { get => m_BeginX; set { m_BeginX = value; ValuesChanged = true; } }
    public float MidX { get => m_MidX; set { m_MidX = value; ValuesChanged = true; } }
    public float EndX { get => m_EndX; set { m_EndX = value; ValuesChanged = true; } }
    public float DarkBegin { get => m_DarkBegin; set { m_DarkBegin = value; ValuesChanged = true; } }
    public float DarkEnd { get => m_DarkEnd; set { m_DarkEnd = value; ValuesChanged = true; } }

    public Color BeginColor { get => m_BeginColor; set { m_BeginColor = value; ValuesChanged = true; } }
    public Color EndColor { get => m_EndColor; set { m_EndColor = value; ValuesChanged = true; } }
    public Color DarkColor { get => m_DarkColor; set { m_DarkColor = value; ValuesChanged = true; } }

    private void OnEnable()
    {
        UpdateFog();
    }

    public void UpdateFog()
    {
        // MidX fills both middle components; for example, begin 0, mid -5 and end -20 give (0, -5,
        // -5, -20).
        Vector4 fogValues = new Vector4(BeginX, MidX, MidX, EndX);
        Vector2 dfogValues = new Vector2(DarkBegin, DarkEnd);

        bool ishdr = true;

        Shader.SetGlobalVector("MassFog_Values", fogValues);
        Shader.SetGlobalVector("DistanceValuesDark", dfogValues);

        // Colors are converted to linear space before they are sent.
        SetGlobalHDRColor("MassFog_FromColor", BeginColor.linear, ishdr);
        SetGlobalHDRColor("MassFog_EndColor", EndColor.linear, ishdr);
        SetGlobalHDRColor("MassFog_DarkColor", DarkColor.linear, ishdr);
    }

    static void SetGlobalHDRColor(string key, Color LinearColor, bool IsHDR = true)
    {
        if (IsHDR)
        {
            Shader.SetGlobalVector(key, LinearColor);
        }
        else
        {
            // When IsHDR is false, each channel is stored as one minus its value, so r 0.2 becomes
            // 0.8.
            Shader.SetGlobalVector(key, new Color(1 - LinearColor.r, 1 - LinearColor.g, 1 - LinearColor.b, 1 - LinearColor.a));
        }
    }

    /// <summary>
    /// Only the property setters raise this flag; writes to the serialized fields themselves do
    /// not.
    /// </summary>
    bool ValuesChanged;
    void Update()
    {
        if (ValuesChanged)
        {
            UpdateFog();
            ValuesChanged = false;
        }
    }
}
