/*
 * Holds one T created by the static initializer and hands it out under a lock; T needs a public
 * parameterless constructor.
 */
namespace DorteRia
{
    public class Singleton<T> where T : new()
    {
        protected static readonly T instance = new T();

        protected static readonly object padlock = new object();

        protected Singleton()
        {

        }

        public static T Instance
        {
            get
            {
                lock (padlock)
                {
                    return instance;
                }
            }
        }
    }
}
