// Stand-in for the sniper kit the game builds on: the player's controller, the gun, its handle, hit points, bullets and hit receivers.
using System;
using UnityEngine;
using UnityEngine.UI;

public class FPSController : MonoBehaviour {
}

public class Gun : MonoBehaviour {
    public bool  InfinityAmmo;
    public int   Clip;
    public int   ClipSize = 5;
    public int   AmmoPack;
    public int   AmmoPackMax;
    public bool  Zooming;
    public int   ZoomLevel;
    public int   ZoomLevels = 5;
    public Image _scopeImage;

    public event Action      OnShotFired;
    public event Action      OnBulletLoaded;
    public event Action<int> OnGunReloaded;

    /// <summary>
    /// Fires a round (any, with InfinityAmmo), then chambers the next one, reloading the clip from
    /// the pack when it is empty.
    /// </summary>
    public void Shoot()
    {
        if (Clip <= 0 && !InfinityAmmo) {
            return;
        }
        if (!InfinityAmmo) {
            Clip--;
        }
        if (OnShotFired != null) {
            OnShotFired();
        }
        if (Clip <= 0) {
            if (AmmoPack <= 0) {
                return;
            }
            int loaded = Math.Min(ClipSize, AmmoPack);
            AmmoPack -= loaded;
            Clip     += loaded;
            if (OnGunReloaded != null) {
                OnGunReloaded(loaded);
            }
        }
        if (OnBulletLoaded != null) {
            OnBulletLoaded();
        }
    }

    /// <summary>
    /// Toggles zooming; the scope image shows only while zooming.
    /// </summary>
    public void Zoom()
    {
        Zooming = !Zooming;
        if (_scopeImage != null) {
            _scopeImage.enabled = Zooming;
        }
    }

    public void ZoomAdjust(int steps)
    {
        ZoomLevel = Mathf.Clamp(ZoomLevel + steps, 0, ZoomLevels - 1);
    }
}

public class GunHanddle : MonoBehaviour {
    public Gun CurrentGun { get { return GetComponent<Gun>(); } }

    public void Shoot()
    {
        CurrentGun.Shoot();
    }

    public void Zoom()
    {
        CurrentGun.Zoom();
    }

    public void ZoomAdjust(int steps)
    {
        CurrentGun.ZoomAdjust(steps);
    }
}

public class Status : MonoBehaviour {
    public int hp = 100;

    public event Action<bool> OnKilled;

    /// <summary>
    /// A living Status loses damage hp, never below 0, and reports its death once.
    /// </summary>
    public void ApplyDamage(int damage, bool headshot)
    {
        if (hp <= 0) {
            return;
        }
        hp = Math.Max(0, hp - damage);
        if (hp == 0 && OnKilled != null) {
            OnKilled(headshot);
        }
    }
}

public class AS_Bullet : MonoBehaviour {
    public int Damage = 100;
}

public class AS_BulletHiter : MonoBehaviour {
    /// <summary>
    /// The kit draws the impact here, which is the renderer's part.
    /// </summary>
    public virtual void OnHit(RaycastHit hit, AS_Bullet bullet)
    {
    }
}

public class Hit_Body : AS_BulletHiter {
    public override void OnHit(RaycastHit hit, AS_Bullet bullet)
    {
        GetComponent<Status>().ApplyDamage(bullet.Damage, false);
        base.OnHit(hit, bullet);
    }
}
