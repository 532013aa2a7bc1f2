/*
 * Base class for mission conditions: subclasses invoke the protected events, and InGameGUIManager
 * subscribes through the public properties to end the mission.
 */
using UnityEngine;
using UnityEngine.Events;

public class MissionSuccessCondition : MonoBehaviour {
	[SerializeField] protected UnityEvent _onConditionSucceded;
	[SerializeField] protected UnityEvent _onConditionFailed;

	public UnityEvent OnConditionSucceded { get { return _onConditionSucceded; } }
	public UnityEvent OnConditionFailed { get { return _onConditionFailed; } }
}
