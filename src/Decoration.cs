/*
 * Base type for board decorations; it adds nothing to Element.
 */
using UnityEngine;

namespace DorteRia
{
    public class Decoration : Element
    {
        #region Inspector Variables

        #endregion
    }

}
