/*
 * Shows one ingredient row in the detail popup: the picture, how many the player holds, how many
 * the recipe needs, and a background tint chosen by the caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class REDetailIngredientCtrl : MonoBehaviour 
{
	//-------------------------------------------------------------------------
	// Constants
	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
	// Classess (private)
	//-------------------------------------------------------------------------

	//-------------------------------------------------------------------------
	// Variables (serialize)
	//-------------------------------------------------------------------------
    [SerializeField]
    private Image m_REISImg = null;
    [SerializeField]
    private Image m_REISColor = null;
    [SerializeField]
    private Text m_REISUserTxt = null;
    [SerializeField]
    private Text m_REISCountTxt = null;
    
    //-------------------------------------------------------------------------
	// Properties (private)
	//-------------------------------------------------------------------------

	//-------------------------------------------------------------------------
	// Unity Functions
	//-------------------------------------------------------------------------

	//-------------------------------------------------------------------------
	// Public Functions
	//-------------------------------------------------------------------------
    public void setRecipeIngredients( Sprite iImage, int iCount, int iUser, Color iColor)
    {
        // The caller must pass a sprite that is already loaded, since it is assigned directly.
        m_REISImg.sprite = iImage;
        m_REISUserTxt.text = string.Format("{0}", iUser);
        m_REISCountTxt.text = string.Format("{0}", iCount);
        // The colour comes from the caller; REDetailCtrl passes pink when the held count is below
        // the needed count and yellow otherwise.
        m_REISColor.color = iColor;
        // Fitting runs after the sprite is assigned so it works on the new picture, using the
        // image's current width and height.
        ImageSizeFitter.Fit(m_REISImg, m_REISImg.rectTransform.sizeDelta.x, m_REISImg.rectTransform.sizeDelta.y);
    }
	//-------------------------------------------------------------------------
	// Private Functions
	//-------------------------------------------------------------------------
}
