/*
 * Mirrors the effect controller's effects as a grid of pooled EffectElementView objects. Init
 * subscribes to the controller's add, remove and update events and fills a stack pool. An added
 * effect pops a view and is keyed by its model, and a removed effect pushes its view back,
 * deactivated. Init must run before any of the public methods are called, or they meet null
 * collections.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectsGridView : MonoBehaviour
{
	private const int			ELEMENTS_INIT_ON_START = 8;

	[SerializeField] 
	private GameObject                  effectElement;
	[SerializeField]
	private RectTransform               rootRectTransform;

	private Dictionary<EffectModel, EffectElementView> activeEffects;
	private Stack<EffectElementView>    poolEffects;
	private EffectController			effectController;

	public void Init()
	{
		effectController                    = GameManager.Instance.GameMode.EffectController;
		effectController.OnAddNewEffect     += OnAddNewEffect;
		effectController.OnRemoveEffect     += OnRemoveEffect;
		effectController.OnUpdateEffect     += OnUpdateEffect;
		activeEffects       = new Dictionary<EffectModel, EffectElementView>();
		poolEffects         = new Stack<EffectElementView>();
		CloneEffectsElementView();
	}

	private void OnDestroy()
	{
		// This is null only when Init never ran, in which case there is nothing to unsubscribe.
		if (effectController != null)
		{
			effectController.OnAddNewEffect     -= OnAddNewEffect;
			effectController.OnRemoveEffect     -= OnRemoveEffect;
			effectController.OnUpdateEffect     -= OnUpdateEffect;
		}
	}

	private void OnAddNewEffect(EffectModel _effectModel)
	{
		ActivateEffect(_effectModel);
	}

	private void OnRemoveEffect(EffectModel _effectModel)
	{
		DeactivateEffect(_effectModel);
	}

	private void OnUpdateEffect(EffectModel _effectModel)
	{
		UpdateEffect(_effectModel);
	}

	public void ActivateEffect(EffectModel _effectModel)
	{
		// When the pool is empty it grows by one clone, so there is no upper limit on how many
		// effects are shown.
		if (poolEffects.Count == 0)
		{
			CloneEffectView();
		}
		EffectElementView it = poolEffects.Pop();
		it.CreateEffect(_effectModel);
		// Dictionary.Add throws if the same model is activated twice without being removed first.
		activeEffects.Add(_effectModel, it);
	}

	public void DeactivateEffect(EffectModel _effectModel)
	{
		if (activeEffects.ContainsKey(_effectModel))
		{
			EffectElementView _effectElementView = activeEffects[_effectModel];
			activeEffects.Remove(_effectModel);
			BackToPool(_effectElementView);
		}
	}

	public void UpdateEffect(EffectModel _effectModel)
	{
		if (activeEffects.ContainsKey(_effectModel))
		{
			activeEffects[_effectModel].UpdateEffect(_effectModel);
		}
	}

	#region Clone objects

	private void CloneEffectsElementView()
	{
		// The template object itself joins the pool, deactivated, so the pool starts with 8 clones
		// plus the template, 9 views in all.
		EffectElementView _effectElementView = effectElement.GetComponent<EffectElementView>();
		BackToPool( _effectElementView );
		for (int i = 0; i < ELEMENTS_INIT_ON_START; i++)
		{
			CloneEffectView();
		}
	}

	private void CloneEffectView()
	{
		GameObject _effectElementObject = Instantiate(effectElement, rootRectTransform);
		EffectElementView _effectElementView = _effectElementObject.GetComponent<EffectElementView>();
		BackToPool(_effectElementView);
	}
	#endregion

	private void BackToPool(EffectElementView _effectElementView)
	{
		_effectElementView.DestroyEffect();
		poolEffects.Push(_effectElementView);
	}
}
