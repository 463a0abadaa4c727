using UnityEngine;

/**
 * @class   TutorialElement
 * @brief   チュートリアル用のゲームオブジェクトにアタッチするスクリプト
 * @date	2017/03/12	作成
 */
public class TutorialElement : MonoBehaviour {
    public string _tutorialCd = null; /**< チュートリアル に対応したID */

    /// <summary>
    /// RectTransformコンポーネントのプロパティ
    /// </summary>
    public RectTransform _rectTransform {
        get { return (RectTransform) this.transform; }
    }
}
