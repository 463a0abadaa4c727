/*
 * Builds the cooking screen's scrollable recipe list from UserRecipeDataCtrl data, putting group
 * tags and pooled recipe buttons under parents supplied by the scene's Sc30Cocking. Awake must run
 * before the coroutines, because it fetches Sc30Cocking, the tag parent and the scroller.
 * loadResource loads the button and tag prefabs and then builds the area-grouped list, and
 * loadRecipeData rebuilds the list grouped by recipe type or ordered by cook count.
 * searchRecipeData later opens the detail popup for the recipe named in RecipeData. Tags and
 * buttons are linked through m_parentRecipe, the container of the most recently placed tag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UserRecipeCtrl : MonoBehaviour
{


    /// <summary>
    /// Chooses how the list is grouped: by area id, by recipe type, or (RecipeNum) as a flat list
    /// with no tags. Its ToString name is also the key sent to Sc30Cocking and the string matched
    /// in loadRecipeData.
    /// </summary>
    public enum SearchType
    {
        RecipeArea,
        Recipe,
        RecipeNum
    }

    public SearchType m_searchType;


    [SerializeField]
    List<TUserRecipeVEntity> m_URDataList;

    [SerializeField]
    List<TUserRecipeIngredientsVEntity> m_URISDataList;

    List<GameObject> m_URButtonPool;
    List<GameObject> m_UREntryPool;
    GameObject m_ResURButton;
    GameObject m_ResUREntry;

    /// <summary>
    /// Counts of the two ticket kinds as last read by setTicket; every recipe button receives them.
    /// </summary>
    [Header("Ticket")]
    int m_ticketA;
    int m_ticketS;


    /// <summary>
    /// Holds only the buttons instantiated while grouping by area; searchRecipeData scans this
    /// list.
    /// </summary>
    [SerializeField] [Header("Demo")] List<GameObject> m_URButtonList;

    Sc30Cocking m_sc30Cocking;

    /// <summary>
    /// m_parentScroller is moved back to the top on every reload, and m_parentRecipe is the content
    /// node of the latest tag, where new buttons go.
    /// </summary>
    Transform m_parentTag;
    Transform m_parentRecipe;
    Transform m_parentScroller;

    public UserRecipeDataCtrl m_userRecipeDataCtrl;

    /// <summary>
    /// recipe_Num is the number of area-list entries and recipe_Max the total from getRecipeNum;
    /// both feed the completion-rate display.
    /// </summary>
    [Header("RecipeComleation")]
    int recipe_Num;
    int recipe_Max;


    void Awake()
    {
        // Needs a Sc30Cocking in the scene; without one, FindObjectOfType returns null and the
        // next line throws.
        m_sc30Cocking = FindObjectOfType<Sc30Cocking>();

        m_parentTag = m_sc30Cocking.setAreaParent();
        m_parentScroller = m_sc30Cocking.getScroller();

        m_userRecipeDataCtrl = UserRecipeDataCtrl.Instance;

    }


    /// <summary>
    /// Each yield waits for its ResourceRequest, so both prefabs exist before loadRecipeList
    /// instantiates copies of them.
    /// </summary>
    public IEnumerator loadResource()
    {
        var request = Resources.LoadAsync<GameObject>(ResourcePath.popupElement._userRecipeButton);
        yield return request;
        m_ResURButton = request.asset as GameObject;


        request = Resources.LoadAsync<GameObject>(ResourcePath.cocking._tagRE);
        yield return request;
        m_ResUREntry = request.asset as GameObject;


        m_URDataList = null;
        m_URISDataList = null;

        yield return StartCoroutine(loadRecipeList());
    }

    public void clearRecipeParent()
    {
        m_parentRecipe = null;
    }


    public IEnumerator loadRecipeList()
    {

        if (m_URDataList != null)
        {
            m_URDataList.Clear();
        }

        // Starts a new list, to which only buttons newly instantiated in this build are added.
        m_URButtonList = new List<GameObject>();

        m_URDataList = m_userRecipeDataCtrl.getRecipeAreaList();

        recipe_Num = m_URDataList.Count;
        recipe_Max = m_userRecipeDataCtrl.getRecipeNum();

        if (m_URDataList == null || m_URDataList.Count == 0)
        {
            Debug.LogWarning("Has no AreaDatas.");
        }

        // Uses the current m_searchType, which defaults to RecipeArea; tags are placed under
        // m_parentTag.
        createRecipeList(m_URDataList, m_URISDataList, m_URButtonPool, m_UREntryPool, m_parentTag);
        m_sc30Cocking.setREDataList(m_searchType.ToString(), m_URDataList);

        m_sc30Cocking.setCompletionRate(recipe_Num, recipe_Max);
        m_sc30Cocking.activeCompletionRate();
        yield return null;

    }


    void setSearchType(SearchType iSearchType)
    {
        m_searchType = iSearchType;
    }


    /// <summary>
    /// Labels a tag with the area name or recipe-type name of the entry that starts the group. The
    /// tag's own container becomes the parent for buttons created until the next tag. In RecipeNum
    /// mode no label is set.
    /// </summary>
    void createTagList(SearchType iSearchType, TUserRecipeVEntity iURDataList, List<GameObject> iUREntryPool, Transform iParent)
    {
        GameObject EntryTag = getEntryTag(iUREntryPool, iParent);

        TagViewCtrl TagCtrl = EntryTag.GetComponent<TagViewCtrl>();

        switch (iSearchType)
        {
            case SearchType.RecipeArea:
                TagCtrl.setTag(m_userRecipeDataCtrl.getAreaName(iURDataList.area_id));
                break;

            case SearchType.Recipe:
                TagCtrl.setTag(m_userRecipeDataCtrl.getRecipeTypeName(iURDataList.recipe_type));
                break;
        }
        m_parentRecipe = TagCtrl.setParent();
    }

    /// <summary>
    /// Scrolls the content back to the top; x and z are forced to 0.
    /// </summary>
    void setScrollerPosition(float iVector)
    {
        m_parentScroller.localPosition = new Vector3(0, iVector, 0);
    }


    /// <summary>
    /// With one item, its code decides which count changes (TK001 sets m_ticketA, TK002 sets
    /// m_ticketS) and the other count keeps its old value. With two items, index 0 goes to
    /// m_ticketA and index 1 to m_ticketS by position. Null lists and other counts change nothing.
    /// </summary>
    void setTicket(List<TUserItemVEntity> iTicketList)
    {
        if (iTicketList != null)
        {
            if (iTicketList.Count == 1)
            {
                if (iTicketList[0].item_cd == "TK001")
                {
                    m_ticketA = iTicketList[0].item_num;
                }
                else if (iTicketList[0].item_cd == "TK002")
                {
                    m_ticketS = iTicketList[0].item_num;
                }
                
            }
            else if (iTicketList.Count == 2)
            {
                m_ticketA = iTicketList[0].item_num;
                m_ticketS = iTicketList[1].item_num;
            }
        }
    }


    /// <summary>
    /// Hides the pooled buttons, then walks the entries in order and opens a new tag whenever the
    /// grouping key differs from the current group's, so the input must be sorted by that key.
    /// Example with area ids 1, 1, 2: tag 1, two buttons, tag 2, one button.
    /// </summary>
    void createRecipeList(List<TUserRecipeVEntity> iURDataList, List<TUserRecipeIngredientsVEntity> iURISDataList, List<GameObject> iURButtonPool, List<GameObject> iUREntryPool, Transform iParent)
    {

        int idx;
        if (iURButtonPool != null)
        {
            for (idx = 0; idx < iURButtonPool.Count; idx++)
            {
                iURButtonPool[idx].SetActive(false);
            }
        }

        // SaveSearch is the entry that opened the current group; null means no tag has been placed
        // yet.
        var SaveSearch = new TUserRecipeVEntity();
        SaveSearch = null;

        // Clearing the container first sends buttons made before any tag, which is every button in
        // RecipeNum mode, straight to iParent.
        clearRecipeParent();

        for (var iAvatar = 0; iAvatar < iURDataList.Count; iAvatar++)
        {
            //Recipeの指示がなかったらtagを設置する
            if (m_searchType != SearchType.RecipeNum)
            {
                if (SaveSearch == null)
                {
                    SaveSearch = iURDataList[iAvatar];
                    createTagList(m_searchType, iURDataList[iAvatar], iUREntryPool, iParent);

                }

                int iURDataInt = 0;
                int iSaveSearchInt = 0;

                switch (m_searchType)
                {
                    case SearchType.RecipeArea:
                        iURDataInt = iURDataList[iAvatar].area_id;
                        iSaveSearchInt = SaveSearch.area_id;
                        break;
                    case SearchType.Recipe:
                        // recipe_type must be a numeric string, because int.Parse throws
                        // FormatException otherwise.
                        iURDataInt = int.Parse(iURDataList[iAvatar].recipe_type);
                        iSaveSearchInt = int.Parse(SaveSearch.recipe_type);
                        break;
                }
                // The first entry never triggers this, since SaveSearch was just set to it.
                // Placing the tag before the button makes the button land in the new tag's
                // container.
                if (iURDataInt != iSaveSearchInt)
                {
                    createTagList(m_searchType, iURDataList[iAvatar], iUREntryPool, iParent);
                    SaveSearch = iURDataList[iAvatar];
                }

            }
            GameObject iDataButton = getFreeAvaterButton(iURButtonPool, iParent);

            iDataButton.SetActive(true);

            REButtonCtrl buttonScript = iDataButton.GetComponent<REButtonCtrl>();

            // Tickets are re-read for each button, so every button gets the current counts.
            List<TUserItemVEntity> tickets = m_sc30Cocking.getTicket();

            iURISDataList = m_userRecipeDataCtrl.getRecipeIngredientsList(iURDataList[iAvatar].recipe_cd);

            // Ingredient lists go to Sc30Cocking only in Recipe and RecipeNum modes.
            if (m_searchType != SearchType.RecipeArea)
            {
                m_sc30Cocking.setREMLDataList(m_searchType.ToString(), iURISDataList);
            }
            setTicket(tickets);
            buttonScript.setRecipeList(iURDataList[iAvatar].recipe_cd, iURDataList[iAvatar].recipe_name, iURDataList[iAvatar].avatar_cd, iURDataList[iAvatar].possess_flg, iURDataList[iAvatar].coock_num, m_ticketA, m_ticketS);
            
            for (int iURIS = 0; iURIS < iURISDataList.Count; iURIS++)
            {
                buttonScript.setRecipeIngredientslList(iURIS, iURISDataList[iURIS].ingredient_cd, iURISDataList[iURIS].ingredient_num, iURISDataList[iURIS].possess_num, iURISDataList[iURIS].lack_flg);
            }

            // The handler ignores its argument and opens the popup through the captured
            // buttonScript.
            buttonScript.setOnTappedEvent((REButtonCtrl button) =>
            {
                buttonScript.createRIDetailPopup();
            });
        }

    }




    /// <summary>
    /// Returns the first inactive tag in the list, which keeps its current parent. Otherwise it
    /// instantiates the tag prefab under iParentObject with its local layout kept and adds it to
    /// the list passed in.
    /// </summary>
    GameObject getEntryTag(List<GameObject> iURButton, Transform iParentObject)
    {
        if (iURButton == null)
        {
            iURButton = new List<GameObject>();
        }

        for (var iARB = 0; iARB < iURButton.Count; iARB++)
        {
            var entryTag = iURButton[iARB];
            if (entryTag.activeSelf == false)
            {
                return entryTag;
            }
        }

        var newEntry = GameObject.Instantiate(m_ResUREntry);
        var tagParent = iParentObject;

        newEntry.transform.SetParent(tagParent, false);
        iURButton.Add(newEntry);

        return newEntry;
    }

    /// <summary>
    /// Reuses objects in the same way as getEntryTag. A new button is parented to the latest tag's
    /// container when there is one, else to iParentObject, and in RecipeArea mode it is also
    /// recorded for searchRecipeData.
    /// </summary>
    GameObject getFreeAvaterButton(List<GameObject> iURButton, Transform iParentObject)
    {
        if (iURButton == null)
        {
            iURButton = new List<GameObject>();
        }

        for (var iARB = 0; iARB < iURButton.Count; iARB++)
        {
            var iDataBtn = iURButton[iARB];
            if (iDataBtn.activeSelf == false)
            {
                return iDataBtn;
            }
        }

        var newButton = GameObject.Instantiate(m_ResURButton);
        Transform iARB_Parent;

        if (m_parentRecipe == null)
        {
            iARB_Parent = iParentObject;
        }
        else
        {
            iARB_Parent = m_parentRecipe;
        }

        newButton.transform.SetParent(iARB_Parent, false);
        iURButton.Add(newButton);

        if (m_searchType == SearchType.RecipeArea)
        {
            m_URButtonList.Add(newButton);
        }

        newButton.SetActive(false);


        return newButton;
    }




    /// <summary>
    /// Opens the popup of the area button whose title equals RecipeData.Instance.recipeName, after
    /// 0.1 seconds. Clearing the name stops a second button with the same title from matching.
    /// </summary>
    public IEnumerator searchRecipeData()
    {
        Debug.Log("searchRecipeData");
        for (int i = 0; i < m_URButtonList.Count; i++)
        {
            REButtonCtrl _script = m_URButtonList[i].GetComponent<REButtonCtrl>();
            var recipeName = _script.getTitleTxt();

            if (RecipeData.Instance.recipeName == recipeName)
            {
                yield return new WaitForSeconds(0.1f);
                RecipeData.Instance.recipeName = string.Empty;
                _script.createRIDetailPopup();
            }
        }
    }



    public IEnumerator loadRecipeAreaData()
    {


        setScrollerPosition(0);

        yield return null;
    }



    /// <summary>
    /// Rebuilds only when iURDataList is null: "Recipe" fetches the type list and "RecipeNum" the
    /// cook-count list, switching m_searchType first. Any other string leaves the list null, so the
    /// method warns and stops. A non-null list only resets the scroll position.
    /// </summary>
    public IEnumerator loadRecipeData(string iSearchType, List<TUserRecipeVEntity> iURDataList, List<TUserRecipeIngredientsVEntity> iURISDataList, List<GameObject> iURButtonPool, Transform iParent)
    {


        setScrollerPosition(0);

        if (iURDataList == null)
        {
            switch (iSearchType)
            {

                case "Recipe":
                    setSearchType(SearchType.Recipe);
                    iURDataList = m_userRecipeDataCtrl.getRecipeTypeList();
                    break;
                case "RecipeNum":
                    setSearchType(SearchType.RecipeNum);
                    iURDataList = m_userRecipeDataCtrl.getCookNumList();
                    break;
            }

            if (iURDataList == null || iURDataList.Count == 0)
            {
                Debug.LogWarning(string.Format("Has no {0}Datas.", iSearchType));
                yield break;
            }

            createRecipeList(iURDataList, iURISDataList, iURButtonPool, m_UREntryPool, iParent);
            m_sc30Cocking.setREDataList(m_searchType.ToString(), iURDataList);
        }
        yield return null;
    }
}
