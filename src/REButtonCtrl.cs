/*
 * Fills one recipe entry in a list with its title, a picture loaded by name, a stock count, the
 * ticket counts and up to four ingredient slots, then hands all of it on when the detail popup is
 * requested. setRecipeList and setRecipeIngredientslList fill the fields. Picture loads run as
 * coroutines on this object. setOnTappedEvent wires the tap to a handler from the caller.
 * createRIDetailPopup forwards the stored state to the Sc30Cocking found in Awake, so Awake must
 * have run before it is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class REButtonCtrl : EnumCtrl
{
    //-------------------------------------------------------------------------
    // Constants
    //-------------------------------------------------------------------------
    //-------------------------------------------------------------------------
    // Unity Functions
    //-------------------------------------------------------------------------
    private void Awake()
    {
        // Takes whichever Sc30Cocking is in the scene; createRIDetailPopup depends on this
        // reference being set.
        m_sc30cocking = FindObjectOfType<Sc30Cocking>();
    }
    //-------------------------------------------------------------------------
    // Public Functions
    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // Public Static Functions
    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // Private Functions
    //-------------------------------------------------------------------------
    private void setNum(int iNum)
    {
        // Only a zero count changes the tint, to black; any other count leaves the current colour
        // as it is.
        if (iNum == 0)
        {
            m_AvaterImg.color = Color.black;
        }
        m_RECnt = iNum;
    }

    IEnumerator setAvatar(string spriteName)
    {
        // Loads from the avatar folder of the asset bundles; when the result is null, the no-image
        // texture from Resources is shown instead, and only that path resizes the image to its
        // current width and height.
        var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(
            System.IO.Path.Combine(ResourcePath.avatar._avatarImagesRoot, spriteName));

        yield return request;

        var asset = request.GetAsset<Sprite>();

        yield return asset;

        if (asset != null)
        {
            m_AvaterImg.sprite = asset;
        }
        else
        {
            var result = Resources.LoadAsync<Sprite>(ResourcePath.commonTexture._noImage);
            yield return result;

            asset = (Sprite)result.asset;
            m_AvaterImg.sprite = asset;
            ImageSizeFitter.Fit(m_AvaterImg, m_AvaterImg.rectTransform.sizeDelta.x, m_AvaterImg.rectTransform.sizeDelta.y);
        }
    }

    IEnumerator setSprite(Image iImage, string spriteName)
    {
        // Ingredient pictures are loaded under the given name with "_S" appended, so a name X
        // loads X_S from the ingredients folder; both paths end by fitting the image after its
        // sprite is assigned.
        string iSpriteName = spriteName + "_S";
        var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(
            System.IO.Path.Combine(ResourcePath.commonTexture._ingredientsRoot, iSpriteName));

        yield return request;

        var asset = request.GetAsset<Sprite>();

        yield return asset;

        if (asset != null)
        {
            iImage.sprite = asset;
        }
        else
        {
            var result = Resources.LoadAsync<Sprite>(ResourcePath.commonTexture._noImage);
            yield return result;

            asset = (Sprite)result.asset;
            iImage.sprite = asset;
        }
        ImageSizeFitter.Fit(iImage, iImage.rectTransform.sizeDelta.x, iImage.rectTransform.sizeDelta.y);
    }
    //-------------------------------------------------------------------------
    // Variables
    //-------------------------------------------------------------------------    
    [Space]
    [SerializeField]
    private Text m_TitleTxt = null;
    [SerializeField]
    private Image m_AvaterImg = null;

    [Space]
    [SerializeField]
    private Button m_Button = null;


    private string m_RECd = null;
    private int m_RECnt = 0;
    private int m_TicketA = 0;
    private int m_TicketS = 0;

    private Sc30Cocking m_sc30cocking;

    [SerializeField]
    private Image[] m_REISColor = new Image[4];
    [SerializeField]
    private Image[] m_REISImg = new Image[4];
    [SerializeField]
    private Text[] m_REISCnt = new Text[4];

    private bool[] m_REISFlg = new bool[4];

    private Sprite[] m_REISSprite = new Sprite[4];
    private int[] m_REISCount = new int[4];
    private int[] m_REISUser = new int[4];

    //-------------------------------------------------------------------------
    // public methods
    //-------------------------------------------------------------------------

    public void setRecipeList(string iCD, string iName, string iImage, string iPossess, int iNum, int iTicketA, int iTicketS)
    {
        // The recipe code and ticket counts are stored only to be passed on by
        // createRIDetailPopup; the picture loads asynchronously, so the image can still show its
        // old sprite when this returns.
        m_RECd = iCD;
        m_TitleTxt.text = string.Format("{0}", iName);
        StartCoroutine(setAvatar(iImage));
        setNum(iNum);
        m_TicketA = iTicketA;
        m_TicketS = iTicketS;
    }
    public void setRecipeIngredientslList(int iCount, string iREISImg, int iREISCnt, int iREISUser, string IREISFlg)
    {
        // iCount is the slot index and must be 0 to 3 to match the four-element arrays; only
        // filled slots have their parent object switched on here.
        m_REISImg[iCount].transform.parent.gameObject.SetActive(true);
        StartCoroutine(setSprite(m_REISImg[iCount], iREISImg));
        m_REISCnt[iCount].text = string.Format("{0}", iREISCnt);

        m_REISSprite[iCount] = m_REISImg[iCount].sprite;
        m_REISCount[iCount] = iREISCnt;
        m_REISUser[iCount] = iREISUser;

        // A flag of exactly "0" marks the slot true and tints it light yellow; any other string
        // tints it pink, the same two colours REDetailCtrl uses for an ingredient that is covered
        // and one that is short.
        m_REISFlg[iCount] = IREISFlg.Equals("0");
        if (m_REISFlg[iCount])
        {
            m_REISColor[iCount].color = new Color(1f, 0.9f, 0.5f);
        }
        else
        {
            m_REISColor[iCount].color = new Color(1f, 0.6f, 0.6f);
        }
    }

    public void setOnTappedEvent(OnTapped iAction)
    {
        var button = m_Button;

        // Clearing first means a second call replaces the handler instead of stacking another; a
        // null handler leaves a listener that does nothing.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(()
            =>
        {
            if (iAction != null)
            {
                iAction(this);
            }
        }
        );
    }
    public string getTitleTxt()
    {
        return m_TitleTxt.text;
    }
    public void createRIDetailPopup()
    {
        // The image components themselves are passed, not copies of their sprites, so the receiver
        // sees whatever sprites the loads have assigned by the time it reads them.
        m_sc30cocking.onClickBtnToREDetailPopup(m_RECd, m_TitleTxt.text, m_AvaterImg.sprite, m_RECnt, m_TicketA, m_TicketS, m_REISImg, m_REISCount, m_REISUser, m_REISFlg);
    }
    //-------------------------------------------------------------------------
    // public static methods
    //-------------------------------------------------------------------------
    public delegate void OnTapped(REButtonCtrl iButton);

    //-------------------------------------------------------------------------
    // variables (public)
    //-------------------------------------------------------------------------
    public TUserRecipeVEntity _entityAC { get; private set; }
}
