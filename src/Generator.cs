/*
 * Base for components that spawn elements into empty cells. Awake registers the component on its
 * Cell and computes a spawn offset. Subclasses poll CanIGenerate, and ProcessGenerate offsets the
 * new element, starts its drop and fades it in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	[RequireComponent(typeof(Cell))]
    public class Generator : MonoBehaviour
	{	
		protected Cell cell;
		protected Vector3 startLocalPosition;
        protected readonly float generateDuration = 0.1f;
        protected readonly Color clearColor = new Color(1, 1, 1, 0.0f);
		protected readonly Color whiteColor = new Color(1, 1, 1, 1);

		protected void Awake()
		{
			cell = GetComponent<Cell>();
            cell.generator = this;
            // Read once in Awake, so it uses the cell's DropDir at that moment, scaled to board
            // units by the cell size.
            this.startLocalPosition = Utils.GetNormalizedStartPositionOfDirection(cell.DropDir) * Board.cellSize;
		}

		protected bool CanIGenerate()
		{
			if (cell.GetChip())
			{
				return false;
			}
			if (cell.isFixed == true)
			{
				return false;
			}
			if (cell.isGravity == false)
			{
				return false;
			}

			return true;
        }
        protected IEnumerator ProcessGenerate(Element ele)
        {
            ele.gameObject.transform.localPosition += this.startLocalPosition;
            // StartRunDrop reads the cell's current chip, so the element must already be that chip
            // here; the drop runs alongside the fade below.
            this.cell.gravityReactor.StartRunDrop();
			ele.sprite.color = this.clearColor;
            float t = 0.0f;
			while (t < generateDuration)
			{
                // Alpha goes from 0 to 1 over 0.1 s; 0.05 s in gives alpha 0.5.
                ele.sprite.color = Color.Lerp(this.clearColor, this.whiteColor, t / generateDuration);
                t += Time.deltaTime;
                yield return null;
			}
            ele.sprite.color = this.whiteColor;
        }
    }
}
