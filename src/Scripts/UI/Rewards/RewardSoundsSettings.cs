/*
 * Maps reward types to start and end sounds. The dictionary is built once from the serialized
 * list, and FlyAnimationView looks sounds up in it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scripts.UI.Rewards
{    
    [Serializable]
    public class RewardSoundModel
    {
        public RewardItemType Type;
        public AudioClip StartSound;
        public AudioClip EndSound;
    }

    [CreateAssetMenu(fileName = "RewardSoundsSettings")]
    public class RewardSoundSettings : ScriptableObject
    {
        public List<RewardSoundModel> Sounds;

        private bool isInitialized;

        private readonly Dictionary<RewardItemType, RewardSoundModel> dictionary = new Dictionary<RewardItemType, RewardSoundModel>();

        public void Initialize()
        {
            // The flag lives on the asset, so every view sharing that asset builds the dictionary
            // only on the first call, and later edits to the list are not picked up.
            if(isInitialized)
            {
                return;
            }

            isInitialized = true;

            foreach (var model in Sounds)
            {
                // If a type is listed twice, its last entry wins.
                dictionary[model.Type] = model;
            }
        }

        public AudioClip GetStartSound(RewardItemType type)
        {
            // A type with no entry, or any lookup made before Initialize, gives null.
            return dictionary.ContainsKey(type) ? dictionary[type].StartSound : null;
        }

        public AudioClip GetEndSound(RewardItemType type)
        {
            return dictionary.ContainsKey(type) ? dictionary[type].EndSound : null;
        }
    }
}
