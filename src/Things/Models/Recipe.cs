using System;
using UnityEngine;

namespace Things.Models
{
	/// <summary>
	/// A crafting recipe: the ingredients taken from the inventory and the result put into it.
	/// </summary>
	[Serializable]
	public class Recipe
	{
		public string Uid;
		public Ingredient[] Ingredients;
		public Ingredient Result;
	}

	/// <summary>
	/// The crafting recipes, read from Resources/Recipes.
	/// </summary>
	[Serializable]
	public class Recipes
	{
		[SerializeField] private Recipe[] _recipes;

		public Recipe[] All => _recipes;
	}
}
