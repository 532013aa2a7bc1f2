/*
 * Drives a GunHanddle's zoom from a UI slider and resets the slider to zero whenever a registered
 * gun reloads. Each change passes the whole-step difference to ZoomAdjust. It calls Zoom when the
 * slider leaves zero, or when it returns to zero while the current gun is zooming.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ZoomSlider : MonoBehaviour
{
    [SerializeField] private Slider _slider = null;
    [SerializeField] private GunHanddle _gunHanddle = null;

    private float _previousValue;

    private void Awake()
    {
        if (_slider == null)
        {
            return;
        }
        _previousValue = _slider.value;
        _slider.onValueChanged.AddListener(HandleOnValueChanged);
    }

    public void Initialise(GunHanddle gunHandle)
    {
        if(_gunHanddle != null)
        {
            return;
        }

        _gunHanddle = gunHandle;
    }

    public void AddGun(Gun gun)
    {
        gun.OnGunReloaded += HandleOnGunReloaded;
    }

    private void HandleOnValueChanged(float value)
    {
        int difference = (int)value - (int)_previousValue;
        if ((System.Math.Abs(_previousValue) < 0.01f && value > 0) || (System.Math.Abs(value) < 0.01f && _gunHanddle.CurrentGun.Zooming))
        {
            _gunHanddle.Zoom();
        }
        _previousValue = value;
        // Adjusts by the whole steps crossed, so a move from 1.4 to 2.3 adjusts by 1.
        _gunHanddle.ZoomAdjust(difference);
    }

    private void HandleOnGunReloaded(int numberOfBullets)
    {
        // Setting value raises onValueChanged, so this reset also runs HandleOnValueChanged and
        // its zero check.
        _slider.value = 0.0f;
    }
}
