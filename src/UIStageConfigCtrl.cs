/*
 * The debug settings panel of the stage screen; the stage only shows or hides it.
 */
using UnityEngine;

public class UIStageConfigCtrl : MonoBehaviour
{
}
