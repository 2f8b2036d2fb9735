/*
 * Lets any code show or hide every live instance of this camera object through two static
 * delegates. Start subscribes the instance, registers it for the start-menu action, then
 * deactivates its game object. Because the subscriptions remain while the object is inactive,
 * ShowCamera or entering the start menu can bring it back. OnDestroy removes both subscriptions,
 * so a destroyed instance is not called.
 */
using System;
using UnityEngine;
using SolvaVo.FreeBlades;

/// <summary>
/// class to handling this camera in MassUtils
/// Only hide/show gameObject
/// </summary>
[RequireComponent(typeof(Camera))]
public class SolidColorHackCamera : MonoBehaviour
{
    private Camera camera_;
    private Camera Camera
    {
        get
        {
            if (camera_ == null)
            {
                camera_ = GetComponent<Camera>();
            }

            return camera_;
        }
    }

    void Start()
    {
        // Removing before adding leaves at most one subscription per instance.
        showCamera -= ShowCameraAction;
        showCamera += ShowCameraAction;
        hideCamera -= HideCameraAction;
        hideCamera += HideCameraAction;

        GameFlowFsm.RegisterActionStartMenu(ActionStartMenu);

        MassUtils.SetActive(gameObject, false);
    }

    private void OnDestroy()
    {
        showCamera -= ShowCameraAction;
        hideCamera -= HideCameraAction;

        GameFlowFsm.UnregisterActionStartMenu(ActionStartMenu);
    }

    private static Action showCamera;
    private static Action hideCamera;

    public static void ShowCamera()
    {
        if (showCamera != null)
        {
            showCamera();
        }
    }
    public static void HideCamera()
    {
        if (hideCamera != null)
        {
            hideCamera();
        }
    }

    void ActionStartMenu()
    {
        ShowCameraAction();
    }

    void ShowCameraAction()
    {
        MassUtils.SetActive(gameObject, true);
    }

    void HideCameraAction()
    {
        MassUtils.SetActive(gameObject, false);
    }
}
