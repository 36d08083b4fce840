/*
 * Intermediate base for the firecracker special chips; it adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
    public class Firecracker : SpecialChip
    {
        #region Inspector Variables

        #endregion

        #region Member Variables

        #endregion
    }
}
