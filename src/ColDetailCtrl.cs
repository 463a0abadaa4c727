/*
 * Content of the collection's how-to-obtain popup. An item the player possesses shows its number,
 * its picture and one button per cooking recipe it is used in; one not possessed shows the
 * not-possessed layout. setRecipiType picks the layout and open shows it. A recipe button leads
 * to cooking that recipe.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ColDetailCtrl : MonoBehaviour
{
	public enum RecipiType
	{
		Possession,
		NotPossession
	}

	[Space]
	public RecipiType _recipiType;

	[Header("Possession")]
	[SerializeField] private GameObject _possessionObject;
	[SerializeField] private Text _noTxt;
	[SerializeField] private Image _itemImage;
	/// <summary>Parent of the recipe buttons.</summary>
	[SerializeField] private Transform _recipeParent;

	[Header("NotPossession")]
	[SerializeField] private GameObject _notPossessionObject;

	public void setRecipiType(RecipiType iRecipiType)
	{
		_recipiType = iRecipiType;
	}

	/// <summary>Number and picture of a possessed item.</summary>
	public void SetPossession(string iNo, Sprite iImage)
	{
		_noTxt.text = "No." + iNo;
		_itemImage.sprite = iImage;
	}

	/// <summary>Shows the layout of the recipe type.</summary>
	public void open()
	{
		_possessionObject.SetActive(_recipiType == RecipiType.Possession);
		_notPossessionObject.SetActive(_recipiType == RecipiType.NotPossession);
	}

	/// <summary>One button from iResButton per recipe, labelled with the recipe's name.</summary>
	public IEnumerator createButton(List<MAvatarRecipeListVEntity> iRecipeList, GameObject iResButton)
	{
		if (iRecipeList == null)
		{
			yield break;
		}

		foreach (MAvatarRecipeListVEntity aRecipe in iRecipeList)
		{
			GameObject aButton = Instantiate(iResButton);
			aButton.transform.SetParent(_recipeParent, false);
			aButton.GetComponentInChildren<Text>().text = aRecipe.recipe_name;
			// A tap goes to cooking, which opens the detail of the recipe of this name
			// (UserRecipeCtrl.searchRecipeData reads RecipeData.recipeName).
			string aRecipeName = aRecipe.recipe_name;
			aButton.GetComponentInChildren<Button>().onClick.AddListener(() =>
			{
				RecipeData.Instance.recipeName = aRecipeName;
				FindObjectOfType<Sc20Collections>().onClickBtnToCocking();
			});
			yield return null;
		}
	}
}
