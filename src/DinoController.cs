/*
 * Plays the dinosaur's animations and stops or restarts its spline movement. Pause, Attack and
 * Surprised each stop the spline and schedule Resume. Resume restarts the spline only if the
 * dinosaur is still alive, so a death during the wait leaves it stopped.
 */
using System.Collections;
using UnityEngine;

public class DinoController : MonoBehaviour {
	[SerializeField] Animator _dinoAnimator;
	[SerializeField] SWS.splineMove _splineMove;
	[SerializeField] Status _status;

	[SerializeField] string[] _idleAnimations;
	[SerializeField] string[] _attackAnimations;
	[SerializeField] string[] _dieAnimations;

	bool _isJumping;

	void Start() {
		if (_status != null)
			_status.OnKilled += OnDinoKilled;

		// A random idle clip is picked only when more than one is listed.
		if (_idleAnimations.Length > 1)
			_dinoAnimator.Play(_idleAnimations[Random.Range(0, _idleAnimations.Length)]);
	}

	public void Pause(float seconds) {
		if (_splineMove != null) {
			_splineMove.Pause(0f);
			StartCoroutine(Resume(seconds));
			_dinoAnimator.Play(_idleAnimations[Random.Range(0, _idleAnimations.Length)]);
		}
	}

	public void Play(string animationName) {
		_dinoAnimator.Play(animationName);
	}

	public void Attack() {
		_dinoAnimator.Play(_attackAnimations[Random.Range(0, _attackAnimations.Length)]);

		if (_splineMove != null) {
			_splineMove.Pause(0f);
			StartCoroutine(Resume(2f));
		}
	}

	public void Surprised() {
		_dinoAnimator.Play("Surprised");

		if (_splineMove != null) {
			_splineMove.Pause(0f);
			StartCoroutine(Resume(2.5f));
		}
	}

	/// <summary>
	/// Plays a random death clip and stops the spline; any Resume that is already waiting will then
	/// see hp at zero or below and not restart it.
	/// </summary>
	void OnDinoKilled(bool headshot) {
		_dinoAnimator.Play(_dieAnimations[Random.Range(0, _dieAnimations.Length)]);
		if (_splineMove != null)
			_splineMove.Pause(0f);
	}

	IEnumerator Resume(float seconds) {
		yield return new WaitForSeconds(seconds);
		// With no Status assigned, the spline always resumes after the wait.
		if (_status == null || _status.hp > 0)
			_splineMove.Resume();
	}
}
