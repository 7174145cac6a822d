/*
 * Spawns up to five copies of a hidden prefab image as children, each wobbling in rotation while
 * flying to a target position, and reports completion once the last copy has landed and been
 * destroyed. StartAnimation resets the counters and starts SpawnCoroutine, which creates one copy
 * every SPAWN_TIME_SEC. Each copy's move tween calls OnMoveComplete, which counts down
 * spawnedCount and runs the stored callback when it reaches zero. Initialize should run first,
 * because the item type it stores selects the start and end sounds.
 */
using System;
using System.Collections;
using DG.Tweening;
using Scripts.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI.Rewards.Fly
{
    public class FlyAnimationView : MonoBehaviour
    {
        private const float SPAWN_TIME_SEC = 0.075f;
        private const int MAX_SPAWN_COUNT = 5;
        private const float FLY_TIME_SEC = 0.23f;

        [SerializeField] private GameObject prefab;
        [SerializeField] private RewardSoundSettings soundSettings;

        private int spawnCount;
        private int currentCount;
        private int spawnedCount;
        private Action onCompleteCallback;
        private RewardItemType itemType;

        public bool IsCompleted { get; private set; }

        private void Awake()
        {
            // The prefab stays in the scene only as a template, and GetImage activates each copy
            // made from it.
            prefab.SetActive(false);
        }

        public void StartAnimation(int count, Vector3 position, Sprite sprite, Action onComplete)
        {
            onCompleteCallback = onComplete;

            IsCompleted = false;

            // This caps the number of icons, not the reward amount: a count of 12 spawns five
            // icons, and a count of 3 spawns three.
            spawnCount = Mathf.Min(count, MAX_SPAWN_COUNT);
            currentCount = 0;
            spawnedCount = 0;

            // A missing sprite, a zero target position or a non-positive count finishes at once.
            // IsCompleted is set before the callback, so a caller that checks it from inside the
            // callback sees true.
            if (sprite == null || position == Vector3.zero || spawnCount <= 0)
            {
                IsCompleted = true;
                onCompleteCallback.SafeInvoke();
                return;
            }

            StartCoroutine(SpawnCoroutine(sprite, position));
        }

        private IEnumerator SpawnCoroutine(Sprite sprite, Vector3 position)
        {
            // The pending counter holds the full count before any icon exists, so an early landing
            // cannot reach zero while later icons are still waiting to spawn.
            spawnedCount = spawnCount;

            while (currentCount < spawnCount)
            {
                var image = GetImage();
                image.sprite = sprite;

                var mySequence = DOTween.Sequence();

                var startRotation = image.transform.eulerAngles;
                var endRotation = startRotation.SetZ(45f);


                // The two 0.115 second rotation steps add up to FLY_TIME_SEC, so the wobble ends
                // as the icon arrives.
                mySequence.Append(image.transform.DORotate(endRotation, 0.115f));
                mySequence.Append(image.transform.DORotate(startRotation, 0.115f));

                mySequence.Play();

                image.transform.DOMove(position, FLY_TIME_SEC).SetEase(Ease.InCirc).OnComplete(() => OnMoveComplete(image.transform));

                currentCount++;

                if (soundSettings != null)
                {
                    var sound = soundSettings.GetStartSound(itemType);

                    if (sound != null)
                    {
                        SoundsPlayer.Instance.PlaySound(sound);
                    }
                }

                // With five icons, the last one spawns 0.3 seconds after the first and lands 0.23
                // seconds after that.
                yield return new WaitForSeconds(SPAWN_TIME_SEC);

            }
        }

        private void OnMoveComplete(Transform iconTransform)
        {
            if (soundSettings != null)
            {
                var sound = soundSettings.GetEndSound(itemType);

                if (sound != null)
                {
                    SoundsPlayer.Instance.PlaySound(sound);
                }
            }

            Destroy(iconTransform.gameObject);

            spawnedCount--;

            if (spawnedCount == 0)
            {
                IsCompleted = true;
                onCompleteCallback.SafeInvoke();
            }
        }

        private Image GetImage()
        {
            var obj = Instantiate(prefab);
            obj.SetActive(true);
            obj.transform.SetParent(transform, false);
            return obj.GetComponent<Image>();
        }

        public void Initialize(RewardItemType type)
        {
            itemType = type;

            if (soundSettings != null)
            {
                soundSettings.Initialize();
            }
        }
    }
}
