/*
 * Base table type whose virtual Init does nothing; derived tables may override it.
 */
using UnityEngine;

namespace DorteRia
{
    public class Table_Base
    {
        public virtual void Init()
        {

        }
    }
}
