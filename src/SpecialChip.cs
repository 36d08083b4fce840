/*
 * Base for special chips, with three empty virtual burst overloads. Each subclass overrides the
 * overloads it supports, so calling one that is not overridden does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
    public class SpecialChip : Chip
    {
        #region Inspector Variables

        #endregion

        #region SpecialChip Virtual Functions
        public virtual void BurstSpecialChip()
        {
            
        }

        /// <summary>
        /// None of the subclasses shown override this overload.
        /// </summary>
        public virtual void BurstSpecialChip(Side direction)
        {

        }

        /// <summary>
        /// RainbowYarn's parameterless override forwards to this overload with a randomly chosen
        /// type.
        /// </summary>
        public virtual void BurstSpecialChip(BoardIngredient type)
        {

        }
        #endregion
    }
}
