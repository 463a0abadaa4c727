/*
 * The parts of one treasure chest slot on the home screen (locked, unlocking, openable or empty),
 * which TreasureChestCtrl fills: chest icon and button, lock mark and lock time, the unlock timer
 * and the price on the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class TreasureChestContentCtrl : MonoBehaviour
{
	public Button _buttonTreasure;
	public Image _imageTreasureIcon;
	public Image _imageLockIcon;
	public Text _textLockWaitTime;
	public Text _textTimer;
	public Text _textButton;
}
