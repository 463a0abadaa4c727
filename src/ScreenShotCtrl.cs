/*
 * Captures either the whole screen or the area under a cursor rectangle, saves it as a JPEG in
 * persistent storage and shows it in a preview image. captureScreenShot starts captureAsync only
 * one at a time, guarded by m_IsCapture. The coroutine hides this canvas, the shared UI and the
 * visible button images, then waits for the frame to finish and reads the pixels. It writes the
 * file on a worker thread and then restores the UI. Start shows the last saved capture, if there
 * is one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Threading;
using System.IO;
using System.Linq;

[RequireComponent(typeof(CanvasGroup))]
public class ScreenShotCtrl : MonoBehaviour
{
    public Camera _camera;
    public RectTransform _cursor;
    public RawImage _preview;
    public bool _isFullScreenMode;

    [SerializeField]
    private int m_ScreenWidth = 1080;
    [SerializeField]
    private int m_ScreenHeight = 1920;

    public void captureScreenShot()
    {
        if (!m_IsCapture)
        {
            m_IsCapture = true;
            StartCoroutine(captureAsync());
        }
    }

    /// <summary>
    /// Maps the cursor rectangle from the m_ScreenWidth×m_ScreenHeight reference layout to real
    /// pixels, e.g. a 540×960 cursor on a 720×1280 screen gives 360×640.
    /// </summary>
    public Vector2 _captureSize
    {
        get
        {
            if (_isFullScreenMode)
            {
                return new Vector2(Screen.width, Screen.height);
            }
            else
            {
                return new Vector2((float)Screen.width / (float)m_ScreenWidth * _cursor.rect.width, (float)Screen.height / (float)m_ScreenHeight * _cursor.rect.height);
            }
        }
    }

    private string m_SavePath;
    private bool m_IsCapture;
    private Thread m_SaveThread;
    private Texture2D m_PreviewTexture;

    private void Start()
    {
        m_SavePath = Path.Combine(Application.persistentDataPath, "Capture.jpg");
        if (_camera == null)
        {
            _camera = Camera.main;
        }
        // A zero pivot makes _cursor.position the bottom-left corner, which then becomes the
        // ReadPixels origin.
        _cursor.pivot = Vector2.zero;
        if (File.Exists(m_SavePath))
        {
            var fileStream = new FileStream(m_SavePath, FileMode.Open);
            var binaryReader = new BinaryReader(fileStream);
            byte[] tmpBytes = binaryReader.ReadBytes((int)fileStream.Length);
            fileStream.Close();

            // LoadImage replaces this texture's size with the stored image's own size.
            Texture2D texture = new Texture2D((int)_captureSize.x, (int)_captureSize.y, TextureFormat.ARGB32, false);
            if (texture.LoadImage(tmpBytes))
            {
                _preview.texture = texture;
                m_PreviewTexture = texture;
            }
            else
            {
                Debug.LogError("Read error!");
            }
        }
    }

    IEnumerator captureAsync()
    {
        if (m_IsCapture)
        {
            GetComponent<CanvasGroup>().alpha = 0.0f;
            SceneCtrl.GetInstance()._sharedUI.setEnable(false);

            // Only buttons whose image is shown right now are collected, so the later loop
            // re-enables just those.
            Button[] buttons = GameObject.FindObjectsOfType<Button>().Where(arg => arg.image != null && arg.image.enabled).ToArray();
            foreach (var button in buttons)
            {
                button.image.enabled = false;
            }

            // ReadPixels must run after rendering ends, or the frame it reads may be incomplete.
            yield return new WaitForEndOfFrame();

            Vector2 cursorPoint = Vector2.zero;
            if (!_isFullScreenMode)
            {
                cursorPoint = _camera.WorldToScreenPoint(_cursor.position);
            }
            var size = _captureSize;
            Texture2D tex = new Texture2D((int)size.x, (int)size.y, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(cursorPoint, size), 0, 0);
            tex.Apply();

            SceneCtrl.GetInstance().startLoading();
            if (m_SaveThread == null)
            {
                // Encoding happens here on the main thread because Unity texture calls belong
                // there; only the byte array goes to the worker thread.
                byte[] bytes = tex.EncodeToJPG();
                m_SaveThread = new Thread(() =>
                {
                    saveScreenShot(bytes, m_SavePath);
                });
            }
            m_SaveThread.Start();

            float startTime = Time.time;
            while (m_SaveThread.IsAlive)
            {
                yield return 0;
                // Stops waiting after 300 seconds of game time and moves on, while the thread may
                // still be running.
                if (Time.time - startTime >= 300f)
                {
                    Debug.LogError("Timeout!");
                    break;
                }
            }
            m_SaveThread = null;

            if (m_PreviewTexture != null)
            {
                Destroy(m_PreviewTexture);
            }
            m_PreviewTexture = tex;
            _preview.texture = tex;

            foreach (var button in buttons)
            {
                button.image.enabled = true;
            }
            SceneCtrl.GetInstance().stopLoading();
            SceneCtrl.GetInstance()._sharedUI.setEnable(true);
            GetComponent<CanvasGroup>().alpha = 1.0f;

            m_IsCapture = false;
        }
    }

    void saveScreenShot(byte[] bytes, string filePath)
    {
        var _bytes = bytes;
        Debug.Log("file path -> " + filePath);
        // An empty path skips the write.
        if (0 < filePath.Length)
        {
            File.WriteAllBytes(filePath, _bytes);
        }
    }
}
