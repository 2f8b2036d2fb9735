/// <summary>
/// Groups video file names as string constants, each ending in the videoFileExtension value; the
/// class holds no state or methods.
/// </summary>
public class VideoFilesCache
{
		// File extension
		public const string videoFileExtension	= ".webm";
		
		public const string Intro 				= "Intro.webm";
		public const string CreditsA 			= "CreditsA.webm";
		public const string CreditsB 			= "CreditsB.webm";
		public const string Aftercredits 		= "Aftercredits.webm";
		public const string MadeWithUnityLogo	= "MadeWithUnityLogo.webm";
		public const string SolvaVoLogo	= "SolvaVoLogo.webm";
}
