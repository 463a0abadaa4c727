/*
 * Reports free storage in megabytes on Android and clears the app's temporary cache folder. The
 * iOS methods only log a message and return fixed values: 0 and false.
 */
using UnityEngine;

public class StorageCtrl : MonoBehaviour {

    private int MEGA_BYTES = 1048576;

    public int AvailableStorageMB
    {
        get
        {
            // StatFs is a Java class reached through JNI, so this getter works only in an Android
            // player. Free bytes are available blocks times block size, truncated to whole
            // megabytes: e.g. 2,000,000 × 4096 = 8,192,000,000 bytes gives 7812 MB.
            using (AndroidJavaObject stat = new AndroidJavaObject("android.os.StatFs", Application.temporaryCachePath))
            {
                long availableBlocks = stat.Call<long>("getAvailableBlocksLong");
                long blockSize = stat.Call<long>("getBlockSizeLong");
                long availableBytes = availableBlocks * blockSize;
                return (int)(availableBytes / MEGA_BYTES);
            }
        }
    }

    public void DeleteCaches()
    {
        string cacheDir = Application.temporaryCachePath;
        System.IO.DirectoryInfo root = new System.IO.DirectoryInfo(cacheDir);

        foreach (System.IO.FileInfo file in root.GetFiles())
        {
            // Read-only files are skipped, and IOExceptions are swallowed so one locked entry does
            // not stop the rest.
            if ( !file.IsReadOnly )
            {
                try
                {
                    file.Delete();
                }
                catch (System.IO.IOException)
                {}
            }
        }

        foreach (System.IO.DirectoryInfo dir in root.GetDirectories())
        {
            // Every other subdirectory is deleted recursively.
            if (dir.Name == "Snapshots"){
            //Snapshotsディレクトリはスルーして、消さない様にする。
            }else{
                try{
                     dir.Delete(true);
                }
                catch (System.IO.IOException)
                {}
            }
        }
    }

    //IOSの端末空き容量(MB)を取得できない。
    public int StorageiOSMb()
    {
        Debug.Log("iOS端末ではないので、ストレージ容量を取得できません。");
        return 0;
    }

    //Andorid端末の空き容量を取得（Byte）して、MBに換算する処理
    public int StorageAndroidMb()
    {

        int storageSize = AvailableStorageMB;

        return storageSize;
    }

    //IOSの端末空き容量(MB)を判定する。
    public bool isStorageiOSMb()
    {
        Debug.Log("iOS端末ではないので、ストレージ容量を見る事が出来ません。");
        return false;
    }

    //Androidの端末空き容量(MB)を判定する。
    public bool isStorageAndroidMb()
    {
        int storageSize = AvailableStorageMB;
        Debug.Log("storage(Android) :" + storageSize + "MB");

        // The check is strictly greater: 500 MB gives false and 501 gives true.
        return (storageSize > 500) ? true:false ;
    }
}
