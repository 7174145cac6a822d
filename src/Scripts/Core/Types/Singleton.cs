/*
 * Creates T with its parameterless constructor on first access; the lock gives concurrent first
 * callers the same instance.
 */
namespace Scripts.Core.Types
{
    public class Singleton<T> where T : new()
    {
        public static T Instance
        {
            get { lock (lockObject) { if (instance == null) { instance = new T(); } return instance; } }
        }

        private static T instance = default(T);
        private static readonly object lockObject = new object();
    }
}
