/*
 * On a bullet hit, activates the Condition on this object if it has one, then applies the normal
 * body-hit handling.
 */
using UnityEngine;

public class HitCondition : Hit_Body {
    public override void OnHit(RaycastHit hit, AS_Bullet bullet)
    {
        var condition = GetComponent<Condition>();
        if (condition != null) {
            condition.Activate();
        }

        base.OnHit(hit, bullet);
    }
}
