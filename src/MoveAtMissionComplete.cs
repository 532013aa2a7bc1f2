/*
 * Starts this object's spline or bezier path when the scene's InGameGUIManager raises
 * OnMissionCompleted. Start picks the movement component by _movementType; navMove selects none,
 * so StartPath then does nothing. With no manager in the scene, nothing is subscribed.
 */
using UnityEngine;

public class MoveAtMissionComplete : MonoBehaviour {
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

		gameGUI.OnMissionCompleted.AddListener(() => StartPath());
	}

	void StartPath() {
		if (_splineMove != null)
			_splineMove.StartMove();
		if (_bezierMove != null)
			_bezierMove.StartMove();
	}
}
