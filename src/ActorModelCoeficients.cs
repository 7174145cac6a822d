/*
 * Holds the effects applied to an actor. The list is re-sorted after each add or remove, by
 * Priority and then TimeBeenAdded, so ActorModel's * operator applies the effects in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActorModelCoeficients
{
    public List<AbilityEffectModel> ApplyedEffects = new List<AbilityEffectModel>();

    public ActorModelCoeficients()
    {
    }

    public void AddEffect(AbilityEffectModel _effectToAdd)
    {
        ApplyedEffects.Add(_effectToAdd);
        // sort for later apply..
        SortEffects();
    }

    public void RemoveEffect(AbilityEffectModel _effectToRemove)
    {
        // Removes the first match by AbilityEffectModel equality, which is reference equality as
        // the class defines no Equals. An effect that is not in the list changes nothing.
        ApplyedEffects.Remove(_effectToRemove);
        SortEffects();
    }

    public void SortEffects()
    {
        ApplyedEffects.Sort(delegate(AbilityEffectModel a, AbilityEffectModel b)
        {
            // Ties on Priority are broken by TimeBeenAdded, earliest first. List.Sort is not
            // stable, so effects equal on both keys have no fixed order.
            if (a.Priority.CompareTo(b.Priority) == 0)
                return a.TimeBeenAdded.CompareTo(b.TimeBeenAdded);
            return a.Priority.CompareTo(b.Priority);
        });
    }

    public void Clear()
    {
        // Clearing needs no re-sort, since an empty list is already ordered.
        ApplyedEffects.Clear();
    }
}
