/*
 * Mission condition for a scene where a tyranosaur reaches dinosaurs and then a door, driven by
 * scene events that call its public methods. If the car explodes while CarCanExplode is set, the
 * tyranosaur is surprised. Otherwise, reaching the dinosaurs makes it attack, kill the last
 * dinosaur and fail the mission. Reaching the door succeeds only when the door's hp is zero, and
 * closing the door before the last dinosaur is safe fails the mission 1.3 s later.
 */
using System.Collections;
using UnityEngine;

public class ExplosionLogic : MissionSuccessCondition {
	[SerializeField] DinoController m_tyranosaurController;
	[SerializeField] Status m_lastDinoStatus;
	[SerializeField] Status m_doorStatus;

	bool m_carCanExplode;
	bool m_carExploded;
	bool m_lastDinoIsSafe;

	public bool CarCanExplode { set { m_carCanExplode = value; } }

	public void OnCarExploded() {
		if (!m_carCanExplode)
			return;
		m_carExploded = true;
		m_tyranosaurController.Surprised();
	}

	public void OnTyranosaurReachedDinosaurs() {
		if (!m_carExploded)
			StartCoroutine(OnTyranosaurReachedDinosCoroutine());
	}

	public void OnLastDinosaurReachedDoor() {
		m_lastDinoIsSafe = true;
	}

	public void OnTyranosaurReachedDoor() {
		// Exactly zero hp is required; any other value fails the condition.
		if (m_doorStatus.hp == 0)
			_onConditionSucceded.Invoke();
		else
			_onConditionFailed.Invoke();
	}

	public void OnDoorClosed() {
		if (!m_lastDinoIsSafe)
			StartCoroutine(MissionFailedWithDelay(1.3f));
	}

	IEnumerator MissionFailedWithDelay(float delay) {
		yield return new WaitForSeconds(delay);
		_onConditionFailed.Invoke();
	}

	IEnumerator OnTyranosaurReachedDinosCoroutine() {
		m_tyranosaurController.Attack();
		yield return new WaitForSeconds(0.5f);
		m_lastDinoStatus.ApplyDamage(100, false);
		yield return new WaitForSeconds(0.6f);
		_onConditionFailed.Invoke();
	}
}
