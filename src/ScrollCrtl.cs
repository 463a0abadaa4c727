/*
 * Resets the scrollbar value to 1 whenever this object is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollCrtl : MonoBehaviour {
    [SerializeField]
    Scrollbar scrollbar_;

    void OnDisable()
    {
        scrollbar_.value = 1f;
    }
}
