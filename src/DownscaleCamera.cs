/*
 * Renders the camera into a screen-sized HDR texture through a viewport shrunk by renderScale,
 * then restores the viewport and draws the whole texture over the screen.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class DownscaleCamera : MonoBehaviour
{
	[Range(0.1f, 1.0f)]
	public float renderScale = 1.0f;

	private RenderTexture renderTextureFull;
	private Camera downscaleCamera;
	private Rect originalCameraRect;

	private void Init()
	{
		if (downscaleCamera == null)
		{
			downscaleCamera = GetComponent<Camera>();
			originalCameraRect = new Rect(downscaleCamera.rect);
		}
		
		if (renderTextureFull == null)
		{
			renderTextureFull = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.DefaultHDR, RenderTextureReadWrite.Linear);
		}
	}

	private void Start()
	{
		Init();
	}

	private void ChangeScale()
	{
		renderScale = renderScale - 0.05f;
		if (renderScale < 0.1f)
		{
			renderScale = 1.0f;
		}
	}

	private void OnPreRender()
	{
		// A scale of exactly 1 skips both render hooks, so the camera renders normally.
		if (renderScale == 1.0f)
		{
			return;
		}
		
		Init();
		
		// With renderScale 0.5 and a full rect (0,0,1,1), the viewport becomes (0,0,0.5,0.5), the
		// lower-left quarter of the texture.
		downscaleCamera.rect = new Rect(originalCameraRect.x*renderScale, originalCameraRect.y*renderScale, originalCameraRect.width*renderScale, originalCameraRect.height*renderScale);
		downscaleCamera.targetTexture = renderTextureFull;
	}

	private void OnPostRender()
	{
		if (renderScale == 1.0f)
		{
			return;
		}
		
		Init();
		
		// The rect must be restored here, or the next frame would scale an already scaled
		// viewport.
		downscaleCamera.rect = new Rect(originalCameraRect.x, originalCameraRect.y, originalCameraRect.width, originalCameraRect.height);
		downscaleCamera.targetTexture = null;
		Graphics.DrawTexture(new Rect(0,0,Screen.width,Screen.height), renderTextureFull);
	}
}
