/*
 * Fills a card for a cooking run in progress: a ticket or an avatar picture, a name, a
 * description, a skill text and a new marker, and plays a sound on tap. setExecCookingList chooses
 * the picture kind, starts the matching sprite load as a separate coroutine and sets the texts.
 * setImage keeps only one of the two pictures visible.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RecipeDetailCtrl : MonoBehaviour
{
    //-------------------------------------------------------------------------
    // Unity Functions
    //-------------------------------------------------------------------------

    IEnumerator setAvatarSprite(string spriteName)
    {
        var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(
            System.IO.Path.Combine(ResourcePath.avatar._avatarImagesRoot, spriteName));

        yield return request;

        var asset = request.GetAsset<Sprite>();

        yield return asset;

        // The loaded result is assigned as is, including null.
        m_REAvatarImg.sprite = asset;
    }
    IEnumerator setTicketSprite(string spriteName)
    {
        // Ticket pictures use the code with "_L" appended, loaded from the ticket folder.
        string iTicket = spriteName + "_L";
        var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(
            System.IO.Path.Combine(ResourcePath.ticket._ticketImagesRoot, iTicket));

        yield return request;

        var asset = request.GetAsset<Sprite>();

        yield return asset;

        m_RETicketImg.sprite = asset;
    }

    private void setImage(Image iImage)
    {
        // Both pictures are hidden before the chosen one is shown, so switching kinds never leaves
        // both visible.
        m_REAvatarImg.gameObject.SetActive(false);
        m_RETicketImg.gameObject.SetActive(false);
        iImage.gameObject.SetActive(true);
    }

    public void setNewFlg(bool ibool)
    {
        m_RENew.SetActive(ibool);
    }

    public void setGameObject(bool ibool)
    {
        gameObject.SetActive(ibool);
    }

    // 実行中の調理
    public IEnumerator setExecCookingList(string iIncentiveType, string iCD, string iName, string iDescription, string iSkill)
    {
        // Only the exact string "Ticket" picks the ticket picture and hides the skill text; every
        // other type shows the avatar.
        if (iIncentiveType == "Ticket")
        {
            setImage(m_RETicketImg);
            StartCoroutine(setTicketSprite(iCD));
            m_RESkillComment.gameObject.SetActive(false);
        }
        else
        {
            setImage(m_REAvatarImg);
            StartCoroutine(setAvatarSprite(iCD));
            m_RESkillComment.gameObject.SetActive(true);
        }
        m_REName.text = iName;
        m_RECharaComment.text = iDescription;
        // The skill text is filled in both branches, even after the ticket branch has hidden it.
        m_RESkillComment.text = string.Format("スキルタイプ : {0}", iSkill);
        // Yields once and ends; the sprite loads run in their own coroutines and can finish later.
        yield return null;
    }

    //-------------------------------------------------------------------------
    // Variables
    //-------------------------------------------------------------------------    

    #region Recipeイメージ
    [SerializeField]
    private Text m_REName = null;
    [SerializeField]
    private Text m_RECharaComment = null;
    [SerializeField]
    private Text m_RESkillComment = null;
    [SerializeField]
    private Image m_REAvatarImg = null;
    [SerializeField]
    private Image m_RETicketImg = null;
    [SerializeField]
    private GameObject m_RENew = null;

    [SerializeField]
    private bool m_avatarflg;

    [SerializeField]
    private PlaySoundEffectEvent m_playsoundEffect;
    #endregion

    public void onClickBtnToPlaySound()
    {
        // m_playsoundEffect must be assigned in the inspector for this to play.
        m_playsoundEffect.play();
    }
}
