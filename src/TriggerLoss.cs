/*
 * Invokes the inherited _onConditionFailed event after a delay in seconds, using a coroutine on
 * this component.
 */
using UnityEngine;
using System.Collections;

public class TriggerLoss : MissionSuccessCondition
{
    public void TriggerMissionFail(float delay)
    {
      StartCoroutine(TriggerMissionFailCoroutine(delay));
    }

    private IEnumerator TriggerMissionFailCoroutine(float delay)
    {
      yield return new WaitForSeconds(delay);
      _onConditionFailed.Invoke();
    }
}
