/*
 * Gives AbstractPopup pop-ups one shared manager; all behaviour comes from its generic base.
 */
using UnityEngine;

namespace DorteRia
{
    public class PopupManager : PopupSingletonForGameObject<PopupManager, AbstractPopup>
    {

    }
}
