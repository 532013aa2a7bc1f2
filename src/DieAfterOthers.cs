/*
 * Fails the mission if this object's Status is killed while any Status in m_statusList still has
 * hp above zero; otherwise it does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Status))]
public class DieAfterOthers : MissionSuccessCondition {
	[SerializeField] Status[] m_statusList;

	void Start() {
		GetComponent<Status>().OnKilled += OnDinoKilled;
	}

	void OnDinoKilled(bool headshot) {
		foreach (Status status in m_statusList) {
			if (status.hp > 0) {
				_onConditionFailed.Invoke();
				return;
			}
		}
	}
}
