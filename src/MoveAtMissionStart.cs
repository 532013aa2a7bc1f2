/*
 * Starts this object's spline or bezier path m_delay seconds after the scene's InGameGUIManager
 * raises OnMissionStarted. Start chooses the component by _movementType; navMove selects none, and
 * with no manager nothing is subscribed.
 */
using System.Collections;
using VelraVel;
using UnityEngine;
using UnityEngine.UI;

public class MoveAtMissionStart : MonoBehaviour {
	[SerializeField] float m_delay;
	[SerializeField] private SWS.MoveAnimator.MovementType _movementType = SWS.MoveAnimator.MovementType.splineMove;

	SWS.splineMove _splineMove;
	SWS.bezierMove _bezierMove;
	
	void Start() {
		var gameGUI = FindObjectOfType<InGameGUIManager>();
		if (gameGUI == null)
			return;

		switch (_movementType) {
		case SWS.MoveAnimator.MovementType.splineMove:
			_splineMove = GetComponent<SWS.splineMove>();
			break;
		case SWS.MoveAnimator.MovementType.bezierMove:
			_bezierMove = GetComponent<SWS.bezierMove>();
			break;
		case SWS.MoveAnimator.MovementType.navMove:
			break;
		}

		gameGUI.OnMissionStarted.AddListener(() => StartCoroutine(StartPath()));
	}

	IEnumerator StartPath() {
		// A zero or negative delay starts the path in the same frame the event fires.
		if (m_delay > 0f)
			yield return new WaitForSeconds(m_delay);
		if (_splineMove != null)
			_splineMove.StartMove();
		if (_bezierMove != null)
			_bezierMove.StartMove();
	}
}
