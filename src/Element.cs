/*
 * Base component for anything placed on a board cell. It holds the cell, the ingredient type and
 * the sprite renderer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
    public class Element : MonoBehaviour
    {
        #region Inspector Variables

        #endregion

        #region Member Variables
        public Cell curCell;
        public BoardIngredient type;
        public SpriteRenderer sprite;

        #endregion
        /// <summary>
        /// The cell argument is not stored here. Subclasses such as Conveyor and GrassTile assign
        /// curCell themselves.
        /// </summary>
        public virtual void Initialize(BoardIngredient newType, Cell cell)
        {
            type = newType;
            sprite = GetComponentInChildren<SpriteRenderer>();
        }

        /// <summary>
        /// The level is ignored at this level of the hierarchy; GrassTile and SpringJail override
        /// this overload to use it.
        /// </summary>
        public virtual void Initialize(BoardIngredient newType, Cell cell, int level)
        {
            this.Initialize(newType, cell);
        }

        /// <summary>
        /// Clears the cell's fixed flag. SpringJail's override sets it back to true.
        /// </summary>
        public virtual void ResetCurrentCellStatus()
        {
            curCell.isFixed = false;
        }
    }
}
