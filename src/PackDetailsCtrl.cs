/*
 * Exposes a content object reference for other scripts to use.
 */
using UnityEngine;

public class PackDetailsCtrl : MonoBehaviour
{
    public GameObject _objectContent;
}
