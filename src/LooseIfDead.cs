/*
 * Fails the mission as soon as this object's Status reports a kill.
 */
using UnityEngine;

public class LooseIfDead : MissionSuccessCondition {
	void Start() {
		GetComponent<Status>().OnKilled += OnDinoKilled;
	}

	void OnDinoKilled(bool headshot) {
		_onConditionFailed.Invoke();
	}
}
