/*
 * Places a downloaded 3D character over a camera view and lets touch input drag it, pinch it
 * nearer or farther and spin it, with an outline marking selection. SetAvatarPrefab starts an
 * asynchronous load into m_AvatarObject, and GenerationAvatar then clones that object under the
 * rotation pivots. Update applies pinch, held rotation and a depth clamp each frame, and sizes the
 * render texture shown in the RawImage. The pointer handlers and TouchMoveAvatar share m_IsSelect
 * with the outline, so every path that changes one also sets the other.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BR.Inputs;
using AssetBundles;
using System.IO;
using UnityEngine.EventSystems;

public class CameraTargetAvatar : MonoBehaviour
{
    /// <summary>
    /// Cloned instead of the bundle model when no model was loaded.
    /// </summary>
    [SerializeField]
    private GameObject m_NonObject;
    [SerializeField]
    private Camera m_Camera;
    [SerializeField]
    private RawImage m_ObjectView;
    [SerializeField]
    private Canvas m_Canvas;
    [SerializeField]
    private Transform m_RotateUp;
    [SerializeField]
    private Transform m_RotateRight;

    /// <summary>
    /// Null means no entry, which gives a zero angle and the fallback model.
    /// </summary>
    private TUserAvatarListVEntity m_UAData;
    
    private GameObject m_AvatarObject;
    private Transform m_AvatarTransform;
    private CameraAvatar m_Avatar;
    private Vector3 m_AvatarRotate;
    private Vector3 m_AvatarMove;
    /// <summary>
    /// Finger spacing in pixels on the previous two-touch frame, reset whenever the touch count is
    /// not two.
    /// </summary>
    private float m_PrevPinchDistance;
    private bool m_IsPinching;

    public enum RotationType
    {
        None,
        Left,
        Right,
        Up,
        Down
    }
    private RotationType m_RotationType;

    public enum MovingType
    {
        None,
        Front,
        Back
    }
    private MovingType m_MovingType;

    private bool m_IsSelect;

    void Awake()
    {
        m_IsSelect = false;
    }

    void Update()
    {
        // Stays null from SetAvatarPrefab until GenerationAvatar runs, so no input is applied
        // before then.
        if (m_AvatarTransform != null)
        {
            PinchingAvatar();
            RotationAvatar();

            CheckOverThresholdPosition();
        }
        DrawObjectView();
    }

    void OnDestroy()
    {
        // Undoes the settings that LoadPrefab turns on.
        Input.multiTouchEnabled = false;
        Input.gyro.enabled = false;

        // Releases the render texture that DrawObjectView created for the camera.
        if (m_Camera != null && m_Camera.targetTexture != null)
        {
            RenderTexture rexture = m_Camera.targetTexture;
            m_Camera.targetTexture = null;
            Destroy(rexture);
        }
    }

    public bool GetIsSelect()
    {
        return m_IsSelect;
    }

    public void SetRotation(RotationType type) { m_RotationType = type; }
    public void SetMoving(MovingType type) { m_MovingType = type; }

    public Transform GetAvatar()
    {
        return m_AvatarTransform;
    }
    public void SetAvatarPrefab(TUserAvatarListVEntity data)
    {
        // Clearing this stops Update from acting on the previous avatar until a new one is
        // generated.
        m_AvatarTransform = null;
        m_UAData = data;
        StartCoroutine(LoadPrefab());
    }

    IEnumerator LoadPrefab()
    {
        Input.multiTouchEnabled = true;
        Input.gyro.enabled = true;

        if (m_UAData != null)
        {
            var path = Path.Combine(ResourcePath.avatar._avatarModelsRoot, m_UAData.avatar_cd);
            var request = AssetBundleManager.LoadAssetAsync<GameObject>(path);
            yield return request;
            var cache = request.GetAsset<GameObject>();

            if (cache != null)
            {
                m_AvatarObject = cache;
            }
        }

        // If the bundle returns nothing, an object from an earlier load is kept; the fallback is
        // used only when none was ever set.
        if (m_AvatarObject == null)
        {
            m_AvatarObject = m_NonObject;
        }
    }

    /// <summary>
    /// Must run after LoadPrefab has set m_AvatarObject, since that is what gets cloned.
    /// </summary>
    public void GenerationAvatar(PointerEventData eventData)
    {
        Vector2 pos = eventData.position;
        // The z value is a depth of 5 world units in front of the camera for ScreenToWorldPoint.
        Vector3 mousePos = new Vector3(pos.x, pos.y, 5f);
        
        float imageDegrees = 0f;
        if(m_UAData != null)
        {
            imageDegrees = m_UAData.collection_angle;
        }

        Quaternion rot = Quaternion.Euler(new Vector3(imageDegrees, 0f, 0f));

        var avatarObj = Instantiate(m_AvatarObject);
        if (!avatarObj.activeSelf)
        {
            avatarObj.SetActive(true);
        }
        m_Avatar = avatarObj.AddComponent<CameraAvatar>();
        m_AvatarTransform = avatarObj.transform;
        m_AvatarTransform.SetParent(m_RotateRight);
        m_AvatarTransform.localPosition = Vector3.zero;
        m_AvatarTransform.localScale = Vector3.one;
        // A ±90 angle tilts the clone itself, and any other angle tilts the m_RotateUp pivot; for
        // example, 30 gives m_RotateUp a 30° pitch and leaves the clone unrotated.
        if (imageDegrees == 90 || imageDegrees == -90)
        {
            m_AvatarTransform.localRotation = rot;
        }
        else
        {
            m_RotateUp.localRotation = rot;
        }

        // Moves this whole rig, not the clone, to the touched point, because the clone sits at
        // local zero under m_RotateRight.
        transform.position = m_Camera.ScreenToWorldPoint(mousePos);

        if(imageDegrees != 0)
        {
            m_AvatarRotate *= -1;
            m_AvatarMove *= -1;
        }
    }

    private void TouchMoveAvatar()
    {
        var input = TouchManager.GetInstance();

        // A touch that misses the avatar deselects it, unless a rotation button is being held.
        if (!input.IsTouched(m_AvatarTransform, m_Camera) && m_RotationType == RotationType.None)
        {
            m_Avatar.ClearOutline();
            m_IsSelect = false;
            return;
        }

        Vector2 movement = input.DeltaMovement();

        if (movement == Vector2.zero)
        {
            m_Avatar.SetOutline();
            m_IsSelect = true;
            return;
        }

        // Skips the frame when the reported delta equals the touch position itself.
        if (input.TouchPosition() == movement) return;

        // Moves in screen space and keeps the screen depth z, so the avatar follows the finger at
        // its current distance.
        Vector3 posticure = m_Camera.WorldToScreenPoint(transform.position);
        posticure += (Vector3)movement;
        transform.position = m_Camera.ScreenToWorldPoint(posticure);
    }

    private void PinchingAvatar()
    {
        var input = TouchManager.GetInstance();
        if (input.TouchCount() != 2)
        {
            m_PrevPinchDistance = 0;
            m_IsPinching = false;
            return;
        }

        float pinchDistance = Vector2.Distance(input.TouchPosition(0), input.TouchPosition(1));
        Debug.Log("pinchDistance " + pinchDistance + ", prevDistance" + m_PrevPinchDistance);
        // The first two-finger frame records a baseline, so delta is zero and nothing moves.
        if (!m_IsPinching)
        {
            m_PrevPinchDistance = pinchDistance;
            m_Avatar.ClearOutline();
            m_IsSelect = false;
        }

        float delta = pinchDistance - m_PrevPinchDistance;
        m_PrevPinchDistance = pinchDistance;
        m_IsPinching = true;

        float distance = Vector3.Distance(transform.localPosition, m_Camera.transform.localPosition);
        // Fingers spreading (delta > 0) pull the rig toward the camera only while it is farther
        // than 1; pinching pushes it away only while nearer than 6. A 50 pixel spread moves it 50
        // × 0.02 = 1 unit.
        if (((delta < 0) && (distance < 6)) || ((delta > 0) && (distance > 1)))
        {
            transform.position += ((transform.position - m_Camera.transform.position).normalized * -delta * 0.02f);
        }
    }

    private void CheckOverThresholdPosition()
    {
        float distance = Vector3.Distance(transform.localPosition, m_Camera.transform.localPosition);
        Debug.Log("distance : " + distance);
        // Snaps local z rather than stepping back; a distance of 7 sets z to 4, and a distance of
        // 0.5 sets it to -1.
        if (distance > 6f)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 4f);
        }
        else if (distance < 1f)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1f);
        }
    }

    public void TakePicture(bool isActive)
    {
        if(m_Avatar != null)
        {
            // Called with false, it clears the outline whatever the selection.
            if (isActive && m_IsSelect)
            {
                m_Avatar.SetOutline();
            }
            else
            {
                m_Avatar.ClearOutline();
            }
        }
    }

    public bool OnClickObjectView()
    {
        var input = TouchManager.GetInstance();
        // Requires exactly one finger; m_Avatar must already exist.
        if (input.IsTouched(m_AvatarTransform, m_Camera) && input.TouchCount() == 1)
        {
            m_Avatar.SetOutline();
            m_IsSelect = true;
            return true;
        }

        m_Avatar.ClearOutline();
        m_IsSelect = false;
        return false;
    }

    public void OnDragObjectView()
    {
        var input = TouchManager.GetInstance();
        if (input.TouchCount() == 1)
        {
            // Deselects first; TouchMoveAvatar selects again if the finger is not moving.
            m_Avatar.ClearOutline();
            m_IsSelect = false;
            TouchMoveAvatar();
        }
    }

    public void OnPointerUpObjectView()
    {
        m_Avatar.SetOutline();
        m_IsSelect = true;
    }

    private void RotationAvatar()
    {
        if (m_RotationType == RotationType.None) return;
        Vector3 rotate = m_AvatarTransform.eulerAngles;

        switch (m_RotationType)
        {
            case RotationType.Left:
                // Rotate with a unit axis turns 1° per call, so held rotation runs at one degree
                // per frame, for example 60°/s at 60 fps.
                m_RotateRight.Rotate(Vector3.up);
                break;
            case RotationType.Right:
                m_RotateRight.Rotate(-Vector3.up);
                break;
            case RotationType.Up:
                m_RotateUp.Rotate(Vector3.right);
                break;
            case RotationType.Down:
                m_RotateUp.Rotate(-Vector3.right);
                break;
            default:
                break;
        }
    }
    
    void MovingAvatar()
    {
        if (m_MovingType == MovingType.None) return;

        float distance = Vector3.Distance(m_AvatarTransform.localPosition, m_Camera.transform.localPosition);
        // Steps 0.1 × m_AvatarMove while inside the 1 to 6 range; a nonzero capture angle reverses
        // the direction.
        if (m_MovingType == MovingType.Front && distance > 1f)
        {
            if (m_UAData == null || m_UAData.collection_angle == 0)
            {
                m_AvatarTransform.localPosition -= m_AvatarMove * 0.1f;
            }
            else
            {
                m_AvatarTransform.localPosition += m_AvatarMove * 0.1f;
            }

        }
        else if (m_MovingType == MovingType.Back && distance < 6f)
        {
            if (m_UAData == null || m_UAData.collection_angle == 0)
            {
                m_AvatarTransform.localPosition += m_AvatarMove * 0.1f;
            }
            else
            {
                m_AvatarTransform.localPosition -= m_AvatarMove * 0.1f;
            }
        }
    }

    void DrawObjectView()
    {
        RenderTexture rexture = m_Camera.targetTexture;
        // Rebuilds the texture whenever the screen size changes, such as after a rotation, and
        // destroys the old one.
        if (rexture == null || Screen.width != rexture.width || rexture.height != Screen.height)
        {
            if (rexture != null)
            {
                Destroy(rexture);
            }

            rexture = new RenderTexture(Screen.width, Screen.height, 1, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
            m_Camera.targetTexture = rexture;
            m_ObjectView.texture = rexture;
        }

        if (m_Canvas == null)
        {
            m_Canvas = SceneCtrl.GetInstance()._sceneRoot.GetComponent<Canvas>();
        }

        if (m_Camera.targetTexture != null)
        {
            // Converts pixels to canvas units; a 1080×1920 texture at scale factor 2 becomes
            // 540×960.
            m_ObjectView.rectTransform.sizeDelta = new Vector2(m_Camera.targetTexture.width, m_Camera.targetTexture.height) / (m_Canvas.scaleFactor);
        }
    }

    private void GyroDetection() {
        var gryoAttitude = Input.gyro.attitude;
        // Negating x and y turns the gyro's right-handed attitude into Unity's left-handed one,
        // and the 90° turn about x aims the camera out of the back of an upright device.
        Quaternion quaternion = new Quaternion(-gryoAttitude.x, -gryoAttitude.y, gryoAttitude.z, gryoAttitude.w);
        quaternion = Quaternion.Euler(90f, 0f, 0f) * quaternion;
        m_Camera.transform.localRotation = quaternion;
    }
}
