/*
 * Forwards Unity's Awake and OnDestroy messages to the virtual hooks DorteRiaAwake and
 * DorteRiaOnDestroy, so subclasses override those hooks instead of the private Unity messages.
 * Show and Hide switch the whole GameObject's active flag.
 */
namespace DorteRia
{
    public class DisplayMonoBehaviour : UnityEngine.MonoBehaviour
    {
        private void Awake()
        {
            this.DorteRiaAwake();
        }

        protected virtual void DorteRiaAwake()
        { }

        private void OnDestroy()
        {
            this.DorteRiaOnDestroy();
        }

        protected virtual void DorteRiaOnDestroy()
        { }

        public virtual void Show()
        {
            // Unity overloads == so that a destroyed component equals null, so Show and Hide do
            // nothing when called through a stale reference.
            if (this == null)
            {
                return;
            }
            if (base.gameObject == null)
            {
                return;
            }
            base.gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            if (this == null)
            {
                return;
            }
            if (base.gameObject == null)
            {
                return;
            }
            base.gameObject.SetActive(false);
        }

        public bool IsShowInHierarchy()
        {
            if (base.gameObject == null)
            {
                return false;
            }

            // False when this object or any ancestor is inactive, while IsShowSelf reports only
            // this object's own flag.
            return base.gameObject.activeInHierarchy;
        }

        public bool IsShowSelf()
        {
            if (base.gameObject == null)
            {
                return false;
            }

            return base.gameObject.activeSelf;
        }
    }
}
