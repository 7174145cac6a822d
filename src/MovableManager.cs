/*
 * Shows short floating text labels that rise, fade and grow in over time, reusing instances from a
 * pool. ShowNewMovableText takes a MovableText from the unused queue or instantiates the prefab
 * under defaultStartPosition, starts it, and keeps the active list sorted newest first. Each
 * frame, Update drives offset, alpha and scale from the three curves using each label's own
 * LifeTime. It then returns expired labels to the queue and stacks the remaining labels upward so
 * they do not overlap. MovableText accumulates LifeTime itself; this class only reads it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MovableManager : MonoBehaviour
{
    /// <summary>
    /// The curves are sampled by seconds of label lifetime. The largest last-key time among the
    /// three sets the moment a label expires, which is 3 seconds with these defaults.
    /// </summary>
    public AnimationCurve offsetCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(3, 40));
    public AnimationCurve alphaCurve = new AnimationCurve(new Keyframe(1, 1), new Keyframe(3, 0));
    public AnimationCurve scaleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 1));

    [SerializeField]
    private GameObject prefab;
    [SerializeField]
    private Transform defaultStartPosition;
    [SerializeField]
    private int maxCountOfMovables;

    private List<MovableText> activeList = new List<MovableText>();
    private Queue<MovableText> unused = new Queue<MovableText>();

    /// <summary>
    /// Sorts by StartTime descending, so index 0 holds the newest label, and the layout pass places
    /// it lowest in the stack.
    /// </summary>
    private static Comparison<MovableText> Comparison = delegate (MovableText a, MovableText b)
    {
        if(a.StartTime > b.StartTime)
        {
            return -1;
        }
        else if(a.StartTime < b.StartTime)
        {
            return 1;
        }

        return 0;
    };

	void Awake()
    {
        // Without a start position, the manager deactivates itself and skips pooling.
        // ShowNewMovableText repeats this check because it can be called regardless.
        if(defaultStartPosition == null)
        {
            gameObject.SetActive(false);
            Debug.LogError("no default start position for movable text!!!");
            return;
        }

        // Runs instances through the same provide-then-delete path used at runtime, so anything
        // left in the queue is already inactive, reset and parked.
        for(int i = 0; i < maxCountOfMovables; ++i)
        {
            Delete(ProvideMovable());
        }
    }

    private MovableText ProvideMovable()
    {
        if(unused.Count > 0)
        {
            return unused.Dequeue();
        }

        var instance = Instantiate(prefab);
        var result = instance.GetComponent<MovableText>();
        result.Reset();
        result.transform.SetParent(defaultStartPosition);
        
        return result;
    }

    /// <summary>
    /// Returns a label to the pool. Removing a label that is not in the active list does nothing,
    /// and Reset parks it at -1000 so a stale position never shows when it is reused.
    /// </summary>
    private void Delete(MovableText movable)
    {
        activeList.Remove(movable);
        movable.gameObject.SetActive(false);
        movable.Reset();
        unused.Enqueue(movable);
    }

    public void ShowNewMovableText(string textToShow)
    {
        // This overload shows nothing once the active count has reached maxCountOfMovables.
        if(maxCountOfMovables > activeList.Count )
        {
            ShowNewMovableText(textToShow, Color.white);
        }
    }

    public void ShowNewMovableText(string textToShow, Color color)
    {
        if (defaultStartPosition == null)
        {
            Debug.LogError("no defaultStartposition for movable text!!!");
            return;
        }

        if (string.IsNullOrEmpty(textToShow))
        {
            Logger.Log(LogMode.Warning, LoggerLogType.UI, "nothing to show in movable, skip");
            return;
        }

        var newMovable = ProvideMovable();
        newMovable.InitText(textToShow, color);
        activeList.Add(newMovable);
        // Re-sorting after each add keeps the newest-first order that the stacking pass in Update
        // relies on.
        activeList.Sort(Comparison);
    }

	void Update()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }

        var offsetValues = offsetCurve.keys;
        var alphaValues = alphaCurve.keys;
        var scaleValues = scaleCurve.keys;

        float maxOffset = offsetValues[offsetValues.Length - 1].time;
        float maxAlpha = alphaValues[alphaValues.Length - 1].time;
        float maxScale = scaleValues[scaleValues.Length - 1].time;
        float maxLifeTime = Mathf.Max(maxScale, Mathf.Max(maxOffset, maxAlpha));

        // Walks backwards so that Delete's removal from activeList does not shift labels that have
        // not been visited yet.
        int index = activeList.Count;
        while(index > 0)
        {
            var movable = activeList[--index];
            movable.Offset = offsetCurve.Evaluate(movable.LifeTime);
            movable.Alpha = alphaCurve.Evaluate(movable.LifeTime);

            float scaleOffset = scaleCurve.Evaluate(movable.LifeTime);
            // Keeps the scale strictly positive, since the default scale curve starts at 0.
            if(scaleOffset < 0.001f)
            {
                scaleOffset = 0.001f;
            }
            movable.CachedTransform.localScale = new Vector3(scaleOffset, scaleOffset, scaleOffset);

            // Expiry is checked after the curves are applied, so a label is removed only once its
            // LifeTime exceeds maxLifeTime.
            if(movable.LifeTime > maxLifeTime)
            {
                Delete(movable);
            }
        }

        // recalculate position
        float currentOffset = 0;
        for(int i = 0; i < activeList.Count; ++i)
        {
            var movable = activeList[i];
            // Each label sits at its own curve offset or just above the previous label, whichever
            // is higher. For example, a newest label at offset 0 with height 30 at scale 1
            // occupies 0, so a next label with offset 20 is pushed up to 30.
            currentOffset = Mathf.Max(currentOffset, movable.Offset);

            movable.CachedTransform.localPosition = new Vector3(0, currentOffset, 0);
            // Rounding the scaled height keeps stacked positions on whole units.
            currentOffset += Mathf.Round(movable.CachedTransform.localScale.y * movable.Height);
        }
	}
}
