/*
 * Drives the ingredient detail popup: an area view that lists, under one button per ingredient,
 * the stage names where it is found; a gudeG view with a gudeG and a Lack variant; a movie view;
 * and the same chef and ticket buttons as the recipe detail popup. Callers set the panel and gudeG
 * types, then call open to show the matching views. setRecipeArea runs as a coroutine that builds
 * the buttons and text rows over several frames. Awake must run first, since it fetches the popup
 * closer and the recipe data source the other methods use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class REISDetailCtrl : MonoBehaviour
{
    //-------------------------------------------------------------------------
    // Constants
    //-------------------------------------------------------------------------
    //レシピの記録読み込み

    public PanelType _panelType;

    /// <summary>
    /// Read by open together with _panelType, so set both before calling it.
    /// </summary>
    public gudeGType _gudeGType;



    //-------------------------------------------------------------------------
    // Classess (private)
    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // Variables (serialize)
    //-------------------------------------------------------------------------


    #region AreaView
    [Header("AreaViwe")]
    
    public GameObject _areaView;

    public Transform _parentAreaView;
    /// <summary>
    /// _REISBtn and _REISTxt each gain one entry per area row, so they stay index-aligned and a
    /// button with several rows appears that many times in _REISBtn.
    /// </summary>
    public List<GameObject> _REISBtn;
    public List<Text> _REISTxt;
    #endregion

    #region gudeG
    [Header("gudeG")]
    public GameObject _gudeGView;

    public GameObject _gudeG;

    public GameObject _gudeGLack;
    public Text _txtgudeG;
    public Text _txtgudeGLack;


    #endregion

    #region Movie
    [Header("Movie")]
    public GameObject _movieView;
    #endregion

    #region Recipe (状態)
    [Header("Start")]
    public GameObject _StartObject = null;
    #endregion

    #region RecipeLevelUp用
    public GameObject[] _imgChef = new GameObject[2];
    public Button[] _btnChef = new Button[3];
    public Text[] _txtChef = new Text[2];
    public Button[] _btnTicket = new Button[2];
    #endregion

    /// <summary>
    /// When true, each wired button also closes the popup after its own action.
    /// </summary>
    public bool _disableOnButtonClicked = true;

    //-------------------------------------------------------------------------
    // Properties (private)
    //-------------------------------------------------------------------------

    #region RecipeLevelUp用
    private UnityEvent m_OngudeChefClideked
    {
        // Fixed indexes: chef buttons 0 to 2 and ticket buttons 0 and 1 must exist.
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

    //-------------------------------------------------------------------------
    // Unity Functions
    //-------------------------------------------------------------------------

    #region RecipeLevelUp用
    //ボタンのラベルをセットする
    public void setChefButtonText(string iText)
    {
        _txtChef[0].text = iText;
    }
    public void setTopChefButtonText(string iText)
    {
        _txtChef[1].text = iText;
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
    #endregion


    public void setPanelType(PanelType iPanelType)
    {
        _panelType = iPanelType;
    }
    public void setGudeGType(gudeGType igudeGType)
    {
        _gudeGType = igudeGType;
    }
    public PanelType getPanelType()
    {
        return _panelType;
    }
    public gudeGType getGudeGType()
    {
        return _gudeGType;
    }
    //ボタンのラベルをセットする
    public void setgudeGText(string iText)
    {
        _txtgudeG.text = iText;
    }
    public void setgudeGLackText(string iText)
    {
        _txtgudeGLack.text = iText;
    }

    private void Awake()
    {
        _CommonDGPopupCtrl = GameObject.FindObjectOfType<CommonDGPopupCtrl>();
        // UserRecipeDataCtrl.Instance supplies the rows setRecipeArea lists.
        _userRecipeDataCtrl = UserRecipeDataCtrl.Instance;
    }

    public IEnumerator setRecipeArea(List<MIngredientsAreaVEntity> iREISData, GameObject iObject, GameObject iTextObj)
    {
        // Rows come from CookList and must contain at least one entry, since row 0 is read before
        // the loop.
        List<MIngredientsAreaVEntity> REISData = _userRecipeDataCtrl.CookList();

        string REISImg = REISData[0].ingredient_cd;
        // The first button is made for row 0 before the loop; yielding the new object pauses the
        // coroutine until the next frame.
        GameObject newButton = (GameObject)Instantiate(iObject);
        yield return newButton;
        REISButtonCtrl buttonCtrl = newButton.GetComponent<REISButtonCtrl>();
        Transform btnParent = buttonCtrl.setREISView();
        buttonCtrl.setREISImg(REISData[0].ingredient_cd);
        newButton.transform.SetParent(_parentAreaView, false);
        
        for (int count = 0; count < REISData.Count; count++)
        {
            // A new button is made whenever the ingredient code differs from the one tracked in
            // REISImg, so rows with the same code must be adjacent to share one button.
            if (REISImg != REISData[count].ingredient_cd)
            {
                newButton = (GameObject)Instantiate(iObject);
                yield return newButton;
                REISImg = REISData[count].ingredient_cd;
                buttonCtrl = newButton.GetComponent<REISButtonCtrl>();
                btnParent = buttonCtrl.setREISView();
                buttonCtrl.setREISImg(REISData[count].ingredient_cd);
                newButton.transform.SetParent(_parentAreaView, false);
            }
            // Every row adds one text showing its stage name, placed under the current button's
            // row parent.
            GameObject newText = (GameObject)Instantiate(iTextObj);
            REISTextCtrl textCtrl = newText.GetComponent<REISTextCtrl>();
            Text _btntext = newText.GetComponent<Text>();
            textCtrl.setREISTxt(REISData[count].stage_name);
            textCtrl.transform.SetParent(btnParent, false);
            _REISTxt.Add(_btntext);
            _REISBtn.Add(newButton);
        }
        yield return 0;
    }

    //Cockingボタンをプレハブごとにセットする
    public void setChefButton(string iCockingType)
    {
        switch (iCockingType)
        {
            case "CR":
                _imgChef[0].SetActive(true);
                // Only the Button component is switched off, so chef button 1 stays visible but
                // can't be clicked; setTicket's object toggles don't undo it.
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
    public void open()
    {
        // Each view shows only for its panel type; the gudeG variants depend only on _gudeGType,
        // so they are set even while the gudeG view is hidden.
        _areaView.SetActive(_panelType == PanelType.AreaView);
        _gudeGView.SetActive(_panelType == PanelType.gudeG);
        _gudeG.SetActive(_gudeGType == gudeGType.gudeG);
        _gudeGLack.SetActive(_gudeGType == gudeGType.Lack);
        _movieView.SetActive(_panelType == PanelType.Move);
        // This method only switches _StartObject on, for the gudeG variant or the movie panel;
        // otherwise it keeps whatever state it had.
        if (_gudeGType == gudeGType.gudeG || _panelType == PanelType.Move)
        {
            _StartObject.SetActive(true);
        }
    }

    //-------------------------------------------------------------------------
    // Private Functions
    //-------------------------------------------------------------------------

    // ボタンのイベントを設定する
    private void setButtonEvent(UnityEvent iEvent, UnityAction iAction)
    {
        // Clears listeners added from code, so calling a setter again replaces its handler.
        iEvent.RemoveAllListeners();
        if (iAction != null)
        {
            iEvent.AddListener(iAction);
        }

        // Added after the action so the action runs first; this needs the CommonDGPopupCtrl found
        // in Awake.
        if (_disableOnButtonClicked)
        {
            iEvent.AddListener(_CommonDGPopupCtrl.close);
        }
    }


    public void setTicket(int iTicketA, int iTicketS)
    {
        // Every button is hidden first, then chef button 0 is always shown.
        for (int count = 0; count < _btnChef.Length; count++)
        {
            _btnChef[count].gameObject.SetActive(false);
        }
        for (int count = 0; count < _btnTicket.Length; count++)
        {
            _btnTicket[count].gameObject.SetActive(false);
        }

        _btnChef[0].gameObject.SetActive(true);

        // 通常
        if (iTicketA >= 1 && iTicketS >= 1)
        {
            // Each ticket count swaps in its ticket button: the first shows ticket 0 in place of
            // chef 1, the second shows ticket 1 in place of chef 2, so counts 0 and 2 show chef 0,
            // chef 1 and ticket 1.
            _btnTicket[0].gameObject.SetActive(true);
            _btnTicket[1].gameObject.SetActive(true);
        }
        // シェフ
        else if (iTicketA == 0 && iTicketS >= 1)
        {
            _btnChef[1].gameObject.SetActive(true);
            _btnTicket[1].gameObject.SetActive(true);
        }
        // トップシェフ
        else if (iTicketA >= 1 && iTicketS == 0)
        {
            _btnTicket[0].gameObject.SetActive(true);
            _btnChef[2].gameObject.SetActive(true);
        }
        else
        {
            // Both counts zero, or a negative count: chef buttons 1 and 2 show and no ticket
            // button does.
            _btnChef[1].gameObject.SetActive(true);
            _btnChef[2].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each value selects one of the three views in open.
    /// </summary>
    public enum PanelType
    {
        AreaView = 0,
        gudeG = 1,
        Move = 2
    }
    public enum gudeGType
    {
        /// <summary>
        /// None shows neither gudeG variant.
        /// </summary>
        None = 0,
        gudeG = 1,
        Lack = 2
    }
    //レシピの記録読み込み
    private CommonDGPopupCtrl _CommonDGPopupCtrl;
    private UserRecipeDataCtrl _userRecipeDataCtrl;
}
