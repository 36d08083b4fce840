/*
 * Decoration that flags its cell as a bring-down goal and, in Start, moves half a cell toward the
 * cell's drop direction and rotates to face it. Initialize must set curCell before Start runs,
 * since Start reads its DropDir.
 */
using UnityEngine;

namespace DorteRia
{
    public class BringDownGoal : Decoration
    {
        public override void Initialize(BoardIngredient type, Cell cell)
        {
            base.Initialize(type, cell);
            curCell = cell;
            curCell.isBringDownGoal = true;
        }
        void Start()
        {
            transform.localPosition = Utils.GetNormalizedEndPositionOfDirection(curCell.DropDir) * Board.cellSize * 0.5f;
            transform.localRotation = Quaternion.Euler(Utils.GetRotationOfDirection(curCell.DropDir));
        }
    }
}
