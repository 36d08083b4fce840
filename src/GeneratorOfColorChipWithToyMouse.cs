/*
 * Does the same per-frame spawning as the color chip generator, except that when the level allows
 * a toy mouse the ingredient comes from GetRandomColorOfChipWithToyMouse.
 */
using UnityEngine;

namespace DorteRia
{
    public class GeneratorOfColorChipWithToyMouse : Generator
    {
        private void Update()
        {
			if (!CanIGenerate())
			{
				return;
			}

			// Create Chip
			if (IngameManager.levelProperty.CanIGenerateToyMouse())
			{
				// This result is used as the ingredient directly, without the Chip1 offset applied
				// in the other branch.
				StartCoroutine(ProcessGenerate(IngameManager.boardHandler.MakeElementOnBoard(IngameManager.boardHandler.GetRandomColorOfChipWithToyMouse(), this.cell)));
			}
			else
			{
                StartCoroutine(ProcessGenerate(IngameManager.boardHandler.MakeElementOnBoard(IngameManager.boardHandler.GetRandomColorOfChip() + BoardIngredient.Chip1 - 1, this.cell)));
            }
		}
	}
}
