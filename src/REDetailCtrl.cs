/*
 * Drives the recipe detail popup: the recipe picture and stock count, up to four ingredient rows
 * with a running total of how many ingredients are short, which chef and ticket buttons appear,
 * and which status panel is shown. A caller fills it with setRecipe and setRecipeIngredients,
 * picks buttons with setTicket and setChefButton, wires each button through the set…Event methods,
 * and sets the object type before calling open. Each wired button can also close the popup through
 * the CommonDGPopupCtrl found in Awake, so Awake must run before any event is set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class REDetailCtrl : MonoBehaviour
{
    //-------------------------------------------------------------------------
    // Constants
    //-------------------------------------------------------------------------
    //レシピの記録読み込み
    public ObjectType _objectType;

    //-------------------------------------------------------------------------
    // Classess (private)
    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // Variables (serialize)
    //-------------------------------------------------------------------------

    //レシピの記録読み込み
    private CommonDGPopupCtrl _CommonDGPopupCtrl;

    #region Recipe
    [Header("Recipe")]
    [SerializeField]
    private Image m_REImg = null;
    [SerializeField]
    private Text m_RECnt = null;

    /// <summary>
    /// Starts from its serialized value and grows by each short ingredient's shortfall; read it
    /// with getREISLack after setRecipeIngredients.
    /// </summary>
    [SerializeField]
    private int m_REISLack = 0; // 足りない必要数
    #endregion

    #region Recipe (状態)
    [Header("Start")]
    public GameObject _StartObject = null;
    #endregion

    #region Recipe (Lack)
    [Header("Lack")]
    public GameObject _LackObject = null;
    #endregion


    #region gotoChefButton関係
    public GameObject[] _imgChef = new GameObject[2];
    /// <summary>
    /// Index 0 is the button setTicket always shows; indexes 1 and 2 are swapped against the two
    /// ticket buttons by setTicket and can be disabled by setChefButton.
    /// </summary>
    public Button[] _btnChef = new Button[3];
    public Text[] _txtChef = new Text[2];
    /// <summary>
    /// Index 0 follows the first ticket count and index 1 the second; each takes the place of chef
    /// button 1 or 2 in setTicket.
    /// </summary>
    public Button[] _btnTicket = new Button[2];
    #endregion

    #region gotoAreaViewButton
    public Button _btnAreaRIMT;
    #endregion

    #region gudeGButtonButton
    public Button _btngudeG;
    public Text _txtgudeG;
    #endregion

    /// <summary>
    /// When true, every button wired through setButtonEvent also closes the popup after its own
    /// action.
    /// </summary>
    [Space]
    public bool _disableOnButtonClicked = true;

    #region preRecipeIngredients
    [Header("RecipeIngredients")]
    [SerializeField]
    private REDetailIngredientCtrl[] m_REDetailIngredients = new REDetailIngredientCtrl[4];
    #endregion

    //-------------------------------------------------------------------------
    // Properties (private)
    //-------------------------------------------------------------------------

    #region gotoChefButton関連
    private UnityEvent m_OngudeChefClideked
    {
        // These properties expose each button's click event by fixed index, so the arrays must
        // hold at least three chef and two ticket buttons.
        get { return _btnChef[0].onClick; }
    }
    private UnityEvent m_OnChefClideked
    {
        get { return _btnChef[1].onClick; }
    }
    private UnityEvent m_OnTopChefClideked
    {
        get { return _btnChef[2].onClick; }
    }
    private UnityEvent m_OnTicketAClideked
    {
        get { return _btnTicket[0].onClick; }
    }
    private UnityEvent m_OnTicketSClideked
    {
        get { return _btnTicket[1].onClick; }
    }
    #endregion

    #region gotoAreaViewButton関連
    private UnityEvent m_OnAreaRIMTClideked
    {
        get { return _btnAreaRIMT.onClick; }
    }
    #endregion

    #region gotogudeGChefButton関連
    private UnityEvent m_OngudeGClideked
    {
        get { return _btngudeG.onClick; }
    }
    #endregion

    //-------------------------------------------------------------------------
    // Unity Functions
    //-------------------------------------------------------------------------

    private void Awake()
    {
        // Looked up once; setButtonEvent adds its close method as a listener, so this must be
        // found before any event is set.
        _CommonDGPopupCtrl = GameObject.FindObjectOfType<CommonDGPopupCtrl>();
    }

    //-------------------------------------------------------------------------
    // Public Functions
    //-------------------------------------------------------------------------

    //ボタンのラベルをセットする
    public void setChefButtonText(string iText)
    {
        _txtChef[0].text = iText;
    }
    public void setTopChefButtonText(string iText)
    {
        _txtChef[1].text = iText;
    }
    public void setgudeGButtonText(string iText)
    {
        _txtgudeG.text = iText;
    }

    //Cockingボタンを押したときのアクションをセットする
    public void setOngudeChefEvent(UnityAction iAction)
    {
        setButtonEvent(m_OngudeChefClideked, iAction);
    }
    public void setOnChefEvent(UnityAction iAction)
    {
        setButtonEvent(m_OnChefClideked, iAction);
    }
    public void setOnTopChefEvent(UnityAction iAction)
    {
        setButtonEvent(m_OnTopChefClideked, iAction);
    }
    public void setOnTicketAEvent(UnityAction iAction)
    {
        setButtonEvent(m_OnTicketAClideked, iAction);
    }
    public void setOnTicketSEvent(UnityAction iAction)
    {
        setButtonEvent(m_OnTicketSClideked, iAction);
    }
    public void setOnAreaRIMTEvent(UnityAction iAction)
    {
        setButtonEvent(m_OnAreaRIMTClideked, iAction);
    }
    public void setgudeGEvent(UnityAction iAction)
    {
        setButtonEvent(m_OngudeGClideked, iAction);
    }


    #region レシピメイン
    //レシピ材料をセット
    public void setRecipe(Sprite iImage, int iCount)
    {
        // A zero count shows the picture in black; any other count leaves the tint unchanged.
        if (iCount == 0)
        {
            m_REImg.color = Color.black;
        }
        m_REImg.sprite = iImage;
        m_RECnt.text = string.Format("{0}", iCount);
    }
    #endregion

    #region レシピ材料
    //レシピの材料をセット
    public void setRecipeIngredients(Image[] iImage, int[] iCount, int[] iUser)
    {
        // The three arrays are read by the same index, so iCount and iUser must be at least as
        // long as iImage, and iImage may hold at most four entries for the four rows.
        for (int count = 0; count < iImage.Length; count++)
        {
            // A row is shown only when its image holds a sprite, so slots without a picture are
            // hidden.
            m_REDetailIngredients[count].gameObject.SetActive(iImage[count].sprite != null);
            if (iImage[count].sprite != null)
            {
                Color _color = default(Color);
                // Short when the held count is below the needed count: holding 1 of 3 adds 2 to
                // the total and tints pink; holding 3 of 3 or more tints yellow and adds nothing.
                if (iUser[count] < iCount[count])
                {
                    setREISLack(iUser[count], iCount[count]);
                    _color = new Color(1f, 0.6f, 0.6f);
                }
                else
                {
                    _color = new Color(1f, 0.9f, 0.5f);
                }
                m_REDetailIngredients[count].setRecipeIngredients(iImage[count].sprite, iCount[count], iUser[count], _color);
            }
        }
    }
    private void setREISLack(int iUser, int iCount)
    {
        // Adds the shortfall, so rows short by 2 and by 1 raise the total by 3; nothing in this
        // class sets it back.
        m_REISLack += (iCount - iUser);
    }
    public int getREISLack()
    {
        return m_REISLack;
    }
    #endregion

    //Cockingボタンをプレハブごとにセットする
    public void setChefButton(string iCockingType)
    {
        // Any other type changes nothing.
        switch (iCockingType)
        {
            case "CR":
                _imgChef[0].SetActive(true);
                // Only the Button component is switched off, so the button stays visible but can't
                // be clicked; setTicket toggles whole objects, so this state survives it whichever
                // runs first.
                _btnChef[1].enabled = false;
                break;
            case "CSR":
                _imgChef[1].SetActive(true);
                _btnChef[2].enabled = false;
                break;
            default:
                break;
        }
    }

    //レシピの記録読み込み
    public void setObjectType(ObjectType iObjectType)
    {
        _objectType = iObjectType;
    }

    //レシピの記録読み込み
    public void open()
    {
        // Exactly one of the two panels is shown for each ObjectType value, so the type must be
        // set before this runs.
        _StartObject.SetActive(_objectType == ObjectType.Start);
        _LackObject.SetActive(_objectType == ObjectType.Lack);
    }

    //-------------------------------------------------------------------------
    // Private Functions
    //-------------------------------------------------------------------------

    // ボタンのイベントを設定する
    private void setButtonEvent(UnityEvent iEvent, UnityAction iAction)
    {
        // RemoveAllListeners clears listeners added from code, so calling a setter again replaces
        // its handler rather than adding another.
        iEvent.RemoveAllListeners();
        if (iAction != null)
        {
            iEvent.AddListener(iAction);
        }

        // Added after the action, so the action runs before the popup closes; with a null action
        // the button only closes the popup.
        if (_disableOnButtonClicked)
        {
            iEvent.AddListener(_CommonDGPopupCtrl.close);
        }
    }


    public void setTicket(int iTicketA, int iTicketS)
    {
        // All chef and ticket buttons are hidden first, so the branches below only switch buttons
        // on.
        for (int count = 0; count < _btnChef.Length; count++)
        {
            _btnChef[count].gameObject.SetActive(false);
        }
        for (int count = 0; count < _btnTicket.Length; count++)
        {
            _btnTicket[count].gameObject.SetActive(false);
        }

        // Chef button 0 is shown whatever the counts.
        _btnChef[0].gameObject.SetActive(true);

        // 通常
        if (iTicketA > 0 && iTicketS > 0)
        {
            // Holding both ticket kinds, e.g. 2 and 1, shows both ticket buttons in place of chef
            // buttons 1 and 2.
            _btnTicket[0].gameObject.SetActive(true);
            _btnTicket[1].gameObject.SetActive(true);
        }
        // シェフ
        else if (iTicketA == 0 && iTicketS >= 1)
        {
            // With no first ticket but at least one second, chef button 1 takes the place of
            // ticket button 0.
            _btnChef[1].gameObject.SetActive(true);
            _btnTicket[1].gameObject.SetActive(true);
        }
        // トップシェフ
        else if (iTicketA >= 1 && iTicketS == 0)
        {
            // With the first ticket but none of the second, chef button 2 takes the place of
            // ticket button 1.
            _btnTicket[0].gameObject.SetActive(true);
            _btnChef[2].gameObject.SetActive(true);
        }
        else
        {
            // Reached when both counts are zero or either is negative: chef buttons 1 and 2 show
            // and no ticket button does.
            _btnChef[1].gameObject.SetActive(true);
            _btnChef[2].gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Start and Lack decide which panel open shows.
    /// </summary>
    public enum ObjectType
    {
        Start = 0,
        Lack = 1
    }
}
