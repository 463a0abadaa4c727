/*
 * Asks Android's media scanner to index one file so it shows in the gallery. It reaches the
 * current Unity activity through JNI wrappers, then calls MediaScannerConnection.scanFile with
 * that activity's application context.
 */
using UnityEngine;

public class AddImageGalleryCtrl : MonoBehaviour
{
	/// <summary>
	/// Mediaスキャン
	/// </summary>
	/// <param name="path">ファイルパス</param>
	public void ScanMedia( string path )
	{
		// Each using block disposes its JNI wrapper once the scan request is made.
		using ( AndroidJavaClass contextClass = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )  
        using ( AndroidJavaObject context = contextClass.GetStatic<AndroidJavaObject>( "currentActivity" ) )  
        using ( AndroidJavaObject applicationContext = context.Call<AndroidJavaObject>( "getApplicationContext" ) )  
		{
			using (var mediaConnection = new AndroidJavaClass("android.media.MediaScannerConnection")) 
			{
				Debug.Log ("search path : " + path);
				// The MIME array is fixed to image/png, and the callback is null, so no completion
				// is reported back to Unity.
				mediaConnection.CallStatic("scanFile", applicationContext, new string[] { path }, new string[] { "image/png" }, null);

			}
		}
	}
	
	
}
