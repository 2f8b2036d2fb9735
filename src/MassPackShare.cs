/*
 * Renders cameras into an off-screen render texture sized to the screen's aspect ratio and writes
 * the captured image to persistent storage as a JPEG. A singleton instance owns the texture and a
 * capture flag. SaveScreenshotToRam renders the game camera into the texture at end of frame and
 * sets the flag. ShareImage reads the pixels back and clears the flag, and ResetScreenshot clears
 * the flag and rebuilds the texture if the screen size changed. Call Initialization early so that
 * Awake builds the texture before any capture.
 */
using System.Collections;
using System.IO;
using SolvaVo.Collections;
using UnityEngine;

public class MassPackShare : Singleton<MassPackShare> {
	/// <summary>
	/// Lowered to Screen.width when the texture is created. Because it is static, that clamp
	/// carries over to every later texture.
	/// </summary>
	private static int screenshotWidthSet_ = 640; //640, found experimentally during testing on many devices; width must not be grater then screen size;
	private int screenshotWidth_;
	private int screenshotHeight_;
	private RenderTexture screenshotRenderTexture_;
	private bool isScreenshotTaken_;

	void Awake() {
		CreateScreenshotTexture();
	}

	void OnDestroy() {
		screenshotRenderTexture_ = null;
		RenderTexture.active = null;
	}

	public static void Initialization() { //Dummy function to ensure Singleton instance is created
		Instance.DoNothing();
	}

	void DoNothing() {

	}

	void CreateScreenshotTexture() {
		if ( screenshotWidthSet_ > Screen.width ) {
			screenshotWidthSet_ = Screen.width;
		}
		screenshotWidth_ = screenshotWidthSet_;
		// Height keeps the screen's aspect ratio, so a 1920x1080 screen gives 640x360; integer
		// division truncates any fraction.
		screenshotHeight_ = screenshotWidth_ * Screen.height / Screen.width;
		screenshotRenderTexture_ = new RenderTexture( screenshotWidth_, screenshotHeight_, 24 );
	}

	public static void ResetScreenshot() {
		Instance._ResetScreenshot();
	}

	void _ResetScreenshot() {
		isScreenshotTaken_ = false;
		var newScreenshotWidthSet = screenshotWidthSet_;
		// Uses the same formula as CreateScreenshotTexture, so a rotation or resize shows up as a
		// size mismatch and triggers a rebuild.
		var newScreenshotHeight = newScreenshotWidthSet * Screen.height / Screen.width;
		if ( screenshotWidth_ != newScreenshotWidthSet || screenshotHeight_ != newScreenshotHeight ) {
			CreateScreenshotTexture();
		}
	}

	//Screen Shot
	public static bool IsScreenshotTaken() {
		return Instance._IsScreenshotTaken();
	}

	bool _IsScreenshotTaken() {
		return isScreenshotTaken_;
	}

	public static void SaveScreenshotToRam( Camera _gameCamera ) {
		Instance._SaveScreenshotToRam( _gameCamera );
	}

	void _SaveScreenshotToRam( Camera _gameCamera ) {
		StartCoroutine( TakeScreenshotToRam( _gameCamera ) );
	}

	IEnumerator TakeScreenshotToRam( Camera _gameCamera ) {
		if ( _gameCamera != null ) {
			// Rendering waits for the end of the frame, and targetTexture is reset afterwards so
			// the camera goes back to drawing on screen.
			yield return new WaitForEndOfFrame();
			_gameCamera.targetTexture = screenshotRenderTexture_;
			_gameCamera.Render();
			_gameCamera.targetTexture = null;
			// The flag is set only when a camera was given.
			isScreenshotTaken_ = true;
		}
	}

	public static void AddHudToScreenshotAndSaveToDisc( Camera _hudCamera, string _imageName ) {
		Instance._AddHudToScreenshotAndSaveToDisc( _hudCamera, _imageName );
	}

	void _AddHudToScreenshotAndSaveToDisc( Camera _hudCamera, string _imageName ) {
		StartCoroutine( _AddHudToScreenshotAndSaveToDiscCoroutine( _hudCamera, _imageName ) );
	}

	IEnumerator _AddHudToScreenshotAndSaveToDiscCoroutine( Camera _gameCamera, string _imageName ) {
		if ( _gameCamera != null ) {
			// The camera is switched on only for this render and off again afterwards. It renders
			// into the same texture that holds the game capture.
			_gameCamera.gameObject.SetActive( true );
			yield return new WaitForEndOfFrame();
			_gameCamera.targetTexture = screenshotRenderTexture_;
			_gameCamera.Render();
			_gameCamera.targetTexture = null;
			_gameCamera.gameObject.SetActive( false );
		}
	}

	Texture2D ScaleTexture( Texture2D source, int targetWidth, int targetHeight ) {
		Texture2D result = new Texture2D( targetWidth, targetHeight, source.format, false );
		Color[] rpixels = result.GetPixels( 0 );
		// Both factors reduce to 1/targetWidth, so u runs from 0 to (w-1)/w. For a target 4 pixels
		// wide this gives 0, 0.25, 0.5 and 0.75.
		float incX = ( ( 1.0f / source.width ) * ( ( float )source.width / targetWidth ) );
		float incY = ( ( 1.0f / source.height ) * ( ( float )source.height / targetHeight ) );
		for ( int px = 0; px < rpixels.Length; px++ ) {
			// Pixels are walked row by row: the column is px % targetWidth and the row is px /
			// targetWidth.
			rpixels[px] = source.GetPixelBilinear( incX * ( ( float )px % targetWidth ), incY * ( ( float )Mathf.Floor( px / targetWidth ) ) );
		}
		result.SetPixels( rpixels, 0 );
		result.Apply();
		return result;
	}

	//Share
	public static bool ShareImage( string _shareText, string _imageName ) {
		return Instance._ShareImage( _shareText, _imageName );
	}

	bool _ShareImage( string _shareText, string _imageName ) {
		var imagePath = MassPack.PathCombine( Application.persistentDataPath, _imageName );
		// The flag is cleared before the readback so the same capture is never written twice.
		if ( isScreenshotTaken_ ) {
			isScreenshotTaken_ = false;
			// ReadPixels copies from the active render texture, so it is set just before the read
			// and cleared just after.
			RenderTexture.active = screenshotRenderTexture_;
			var format = TextureFormat.RGB24;
			var screenshotTexture = new Texture2D( screenshotWidth_, screenshotHeight_, format, false );
			screenshotTexture.ReadPixels( new Rect( 0, 0, screenshotWidth_, screenshotHeight_ ), 0, 0 );
			RenderTexture.active = null;
			try {
				var jpgBytes = screenshotTexture.EncodeToJPG();
				File.WriteAllBytes( imagePath, jpgBytes );
			} catch ( System.Exception ) {
			}
			// Write errors are swallowed, and the temporary Texture2D is destroyed explicitly
			// because Unity objects are not freed by garbage collection.
			Destroy( screenshotTexture );
		}
		return false;
	}
}
