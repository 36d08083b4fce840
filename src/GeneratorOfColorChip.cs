/*
 * Every frame an eligible cell gets a random color chip; the offset maps color value 1 to Chip1,
 * and 2 to the ingredient after it.
 */
using UnityEngine;

namespace DorteRia
{    
    public class GeneratorOfColorChip : Generator
	{
		private void Update()
		{
			if (!CanIGenerate())
            {
                return;
            }

            // Create Chip
            StartCoroutine(ProcessGenerate(IngameManager.boardHandler.MakeElementOnBoard(IngameManager.boardHandler.GetRandomColorOfChip() + BoardIngredient.Chip1 - 1, this.cell)));
		}
	}
}
