/*
 * Holds each avatar button's references: the button, its icon image and its checkmark.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInfoBtnIconCtrl : MonoBehaviour
{
	//UnityちゃんのButtonオブジェクト.
	public Button _btnAvatar;
	//UnityちゃんのImageオブジェクト.
	public Image _imageAvator;
	//UnityちゃんのCheckオブジェクト.
	public GameObject _checkObject;
}
