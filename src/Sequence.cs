/*
 * Makes each Step invoke its UnityEvent when its Condition raises OnActivated; the subscriptions
 * are made in Awake.
 */
using UnityEngine;
using UnityEngine.Events;

public class Sequence : MonoBehaviour {
    [System.Serializable]
	class Step {
		public Condition Condition;
		public UnityEvent Action;
	}
	[SerializeField]
	Step[] _sequence;

	void Awake() {
	    foreach (Step step in _sequence) {
	        step.Condition.OnActivated += step.Action.Invoke;
	    }
	}

}
