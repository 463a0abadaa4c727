/*
 * Sets the text of one area row that REISDetailCtrl places under an ingredient button.
 */
using UnityEngine;
using UnityEngine.UI;

public class REISTextCtrl : MonoBehaviour {

    //-------------------------------------------------------------------------
	// Constants
	//-------------------------------------------------------------------------

	//-------------------------------------------------------------------------
	// Variables (serialize)
	//-------------------------------------------------------------------------

    [SerializeField]
    private Text m_REISTxt;
    
    //-------------------------------------------------------------------------
	// Public Functions
	//-------------------------------------------------------------------------
    //レシピエリア取得
    public void setREISTxt(string iAreaTxt)
    {
        // REISDetailCtrl passes the row's stage_name here unchanged.
        m_REISTxt.text = iAreaTxt;
    }
}
