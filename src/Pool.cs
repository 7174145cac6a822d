/*
 * Keeps reusable Unity GameObjects by string key: each key maps to one template object and to a
 * queue of disabled instances. The Init methods register a template and prewarm a fixed number of
 * inactive copies under the holder transform. GetPullable hands one out, active, and
 * ReturnPoolable puts it back, inactive. InitParent should run first, because the holder is read
 * each time a copy is instantiated. The attack, ability, collectable and boss wrappers only build
 * the key, pick the count and skip keys already registered.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool
{
    /// <summary>
    /// Holder for idle instances. While it is null, Instantiate places copies at the scene root.
    /// </summary>
    Transform parentToHold;

    /// <summary>
    /// Template per key. A key listed here counts as registered even when its template is null.
    /// </summary>
    private Dictionary<string, GameObject> ObjectsCanBeInited = new Dictionary<string, GameObject>();
    /// <summary>
    /// Creating objects and hold them via dictionary see base reference on <see cref="Queue{T}"/> by http://answers.unity3d.com/questions/695439/my-pooling-system-is-sssslllllooooowwwwww.html
    /// </summary>
    private Dictionary<string, Queue<GameObject>> Pools = new Dictionary<string, Queue<GameObject>>();

    public Pool() { }

    public void InitParent(Transform _parentToHoldPool) {
        parentToHold = _parentToHoldPool;
    }

    public void InitAttackById(int _id) {
        // The attack prefix is filled with the id, so id 7 gives "Attack-7". Attacks prewarm five
        // copies; abilities, collectables and boss elements prewarm two.
        string attackName = string.Format(PublicVariables.ATTACK_NAME_PREFIX, _id);
        if(ObjectsCanBeInited.ContainsKey(attackName)) {
            return;
        }
        InitPoolableObject(ResourcesManager.GetAttackById(_id), 5, attackName);
    }

    public void InitAbilityById(string _id) {
        string attackName = string.Format(PublicVariables.ABILITY_NAME_PREFIX, _id);
        if(ObjectsCanBeInited.ContainsKey(attackName)) {
            return;
        }
        InitPoolableObject(ResourcesManager.GetAbilityById(_id), 2, attackName);
    }

    public void InitCollectableByName(string _pullableName) {
        if(ObjectsCanBeInited.ContainsKey(_pullableName)) {
            return;
        }
        InitPoolableObject(ResourcesManager.GetCollectebleByName(_pullableName), 2, _pullableName);
    }

    public void InitBossElementByName(GameObject objectToAddToPool, string _pullableName) {
        if(ObjectsCanBeInited.ContainsKey(_pullableName)) {
            return;
        }
        InitPoolableObject(objectToAddToPool, 2, _pullableName);
    }

    public void InitPoolableObject(GameObject _objectToBeInited, int _count, string _poolableName) {
        // Calling this directly replaces an existing template and logs a warning, while the
        // wrappers above return early instead.
        if(ObjectsCanBeInited.ContainsKey(_poolableName)) {
            Logger.Log(LogMode.Warning, LoggerLogType.Pool, "ovveride pullable object");
            ObjectsCanBeInited[_poolableName] = _objectToBeInited;
        } else {
            ObjectsCanBeInited.Add(_poolableName, _objectToBeInited);
        }
        // A null template is still recorded, so the key passes the registration check in
        // GetPullable, but no queue or copies are made here.
        if(_objectToBeInited == null) {
            Logger.Log(LogMode.Warning, LoggerLogType.Pool, "pull inited as NULL for name = ", _poolableName);
            return;
        }
        if(Pools.ContainsKey(_poolableName)) {
            Logger.Log(LogMode.Warning, LoggerLogType.Pool, "ovveride pull with objects");
            // The old queue is emptied before refilling, so it holds exactly _count new copies
            // afterwards.
            Pools[_poolableName].Clear();
        } else {
            Pools.Add(_poolableName, new Queue<GameObject>());
        }
        GameObject go;
        for(int i = 0; i < _count; i++) {
            go = MonoBehaviour.Instantiate(_objectToBeInited, parentToHold);
            go.SetActive(false);
            // Prewarmed copies take the key as their name instead of the "(Clone)" name that
            // Instantiate gives.
            go.name = _poolableName;
            Pools[_poolableName].Enqueue(go);
        }
    }

    public GameObject GetPullable(string _poolableName, Transform _parent, string _name) {
        GameObject go = GetPullable(_poolableName, _parent);        
        go.name = _name;
        return go;
    }

    public GameObject GetPullable(string _poolableName, Transform parent) {
        // The key must be registered, because this result is used without a null check.
        // worldPositionStays false keeps the local values, and the position is then snapped to the
        // parent's origin.
        GameObject go = GetPullable(_poolableName);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    public GameObject GetPullable(string _poolableName) {
        if(ObjectsCanBeInited.ContainsKey(_poolableName) == false) {
            Logger.Log(LogMode.Warning, LoggerLogType.Pool, "requested poolable object without it initialisation ", _poolableName);
            return null;
        }
        // A key registered with a null template has no queue yet, so one is made on the first
        // request.
        if(Pools.ContainsKey(_poolableName) == false) {
            Pools.Add(_poolableName, new Queue<GameObject>());
        }
        if(Pools[_poolableName].Count > 0) {
            GameObject _result = Pools[_poolableName].Dequeue();
            _result.SetActive(true);
            return _result;
        }
        // When the queue is empty, a new copy is made from the template without renaming or
        // SetActive. It keeps the Instantiate name and the template's active state, and it enters
        // the queue only when returned.
        Logger.Log(LogMode.Warning, LoggerLogType.Pool, "create new poolable");
        return MonoBehaviour.Instantiate(ObjectsCanBeInited[_poolableName], parentToHold);
    }

    public void ReturnPoolable(string _pullableName, GameObject _objectToBeReturned) {
        // Unknown keys are accepted: a queue is created so the object can still be reused later.
        if(Pools.ContainsKey(_pullableName) == false) {
            Logger.Log(LogMode.Warning, LoggerLogType.Pool, "return non initialized poolable object");
            Pools.Add(_pullableName, new Queue<GameObject>());
        }
        // This one-argument SetParent keeps the world position while moving the object under the
        // holder.
        _objectToBeReturned.transform.SetParent(parentToHold);
        if(_objectToBeReturned.activeInHierarchy) {
            _objectToBeReturned.SetActive(false);
        }
        Pools[_pullableName].Enqueue(_objectToBeReturned);
    }
}
