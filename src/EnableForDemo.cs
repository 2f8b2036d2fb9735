using UnityEngine;

/// <summary>
/// Скрипт энейблер для демо-контента
/// </summary>
[DefaultExecutionOrder(-200)]
public class EnableForDemo : MonoBehaviour
{
    public GameObject[] DemoEnable;
    public GameObject[] DemoDisable;

    /// <summary>
    /// Order -200 runs this Awake before default-order scripts; neither array is used here.
    /// </summary>
    private void Awake()
    {
    }
}
