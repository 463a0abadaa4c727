/*
 * Holds one shared set of recipe fields through the static Instance, so any code that reads or
 * writes them sees the same values.
 */
using UnityEngine;

//-------------------------------------------------------------------------
// class
//-------------------------------------------------------------------------
public class RecipeData
{
    //-------------------------------------------------------------------------
    // Functions
    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // variable
    //-------------------------------------------------------------------------
    public static readonly RecipeData Instance = new RecipeData();

    /// <summary>
    /// The text fields start empty and recipeflg starts false until something writes them.
    /// </summary>
    public string recipeCD = string.Empty;
    public string cockingType = string.Empty;
    public string lackType = string.Empty;
    public string recipeName = string.Empty;
    public string recipeType = string.Empty;
    public bool recipeflg;
}
