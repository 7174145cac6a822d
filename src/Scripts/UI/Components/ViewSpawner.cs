/*
 * Pools instances of a prefab under this object. GetItem reuses an inactive pooled instance or
 * instantiates a new one, then activates it and tracks it in ActiveItems. Flush returns one
 * instance and Clear returns all of them, each time reparenting them here and deactivating them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scripts.UI.Components
{
    public class ViewSpawner<T>: MonoBehaviour where T: MonoBehaviour
    {
        #region Properties

        [SerializeField] private GameObject prefab;

        private readonly List<T> items = new List<T>();

        private int siblingIndex;
        #endregion

        #region Main events

        public ViewSpawner()
        {
            ActiveItems = new List<T>();
        }

        public List<T> ActiveItems { get; private set; }

        private void Awake()
        {
            // Deactivating the template makes each new clone start inactive until GetItem
            // activates it.
            prefab.SetActive(false);
        }
        #endregion

        #region Public API

        public T GetItem()
        {
            T instance = null;
            // The loop does not stop at the first match, so the last inactive item in the list is
            // the one taken.
            foreach (var item in items)
            {
                if (!item.gameObject.activeSelf)
                {
                    instance = item;
                }
            }
            if (instance == null)
            {
                instance = CreateItem();
            }
            instance.gameObject.SetActive(true);
            instance.transform.SetAsLastSibling();
            ActiveItems.Add(instance);
            return instance;
        }

        public void Clear()
        {
            foreach (var item in items)
            {
                // Items that callers moved under other parents are pulled back here before being
                // hidden.
                item.transform.SetParent(gameObject.transform, false);
                item.gameObject.SetActive(false);
            }
            ActiveItems.Clear();
            siblingIndex = 0;
        }

        #endregion

        #region Private methods

        private T CreateItem()
        {
            var itemObject = Instantiate(prefab);
            itemObject.transform.SetParent(gameObject.transform, false);
            var itemView = itemObject.GetComponent<T>();
            items.Add(itemView);
            return itemView;
        }

        public void Flush(T item)
        {
            item.transform.SetParent(gameObject.transform, false);
            item.gameObject.SetActive(false);
            ActiveItems.Remove(item);
        }
        #endregion
    }
}
