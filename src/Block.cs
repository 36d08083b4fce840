/*
 * Abstract base for board blocks; subclasses decide whether a burst in a neighbouring cell hits
 * them and how they react to a burst.
 */
using UnityEngine;

namespace DorteRia
{
    public abstract class Block : Element
    {
        // 장기판 기물
        public abstract bool CanBeBurstedByNearCell();

        public abstract void BurstBlock();
    }
}
