/*
 * Raises OnHitSuccessful on every bullet hit, and then runs the base AS_BulletHiter hit handling.
 */
using UnityEngine;

public class SequentialHitter : AS_BulletHiter
{
    public event System.Action OnHitSuccessful;

    public override void OnHit(RaycastHit hit, AS_Bullet bullet)
    {
        if (OnHitSuccessful != null)
        {
            OnHitSuccessful();
        }
        base.OnHit(hit, bullet);
    }
}
