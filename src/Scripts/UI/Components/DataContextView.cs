/*
 * Base view holding one data object. Initialize runs the OnUninitialize hook for the previous
 * data, stores the new data and calls OnInitialize. Destroying the view runs the uninitialize hook
 * too.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;

namespace Scripts.UI.Components
{
	public class DataContextView<T>: MonoBehaviour 
	{

		#region Properties

		public T ContextData { get; protected set; }
		#endregion
		#region Main events

		protected virtual void Awake() {}

		protected virtual void OnDestroy()
		{
			Uninitialize ();
		}
		#endregion
		#region Public API

		public void Initialize(T data)
		{
			Uninitialize ();
			ContextData = data;
			OnInitialize ();
		}

		private void Uninitialize()
		{
			// With no previous data there is nothing to tear down, so the first Initialize skips
			// OnUninitialize.
			if (ContextData != null)
			{
				OnUninitialize ();
			}
		}

		protected virtual void OnInitialize() { }

		protected virtual void OnUninitialize() { }

		#endregion
	}
}
