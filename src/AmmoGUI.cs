/*
 * Draws the magazine as a vertical stack of bullet icons and animates it in response to gun
 * events. Initialise builds one icon per magazine round and subscribes to every gun passed in.
 * After that, the three handlers share _indexOfBulletBeingFired, which points at the icon for the
 * next round. A shot slides that icon away and shifts the rest down one slot. A bullet load moves
 * the new bottom icon into the chambered position, and a reload resets the index and restacks the
 * icons.
 */
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AmmoGUI : MonoBehaviour {
    [SerializeField] private RectTransform _rootRectTransform;
    [SerializeField] private Text          _spareBulletsText;
    [SerializeField] private GameObject    _bulletPrefab;

    /// <summary>
    /// Index into _bullets of the icon for the next round to fire; it counts up on each shot and
    /// returns to zero on reload.
    /// </summary>
    private int                _indexOfBulletBeingFired;
    private int                _numberOfBulletsInMagazine;
    private int                _numberOfSpareBullets;
    private List<RectTransform> _bullets;

    public void Initialise(int numberOfBulletsInMagazine, int numberOfSpareBullets, Gun[] guns)
    {
        _indexOfBulletBeingFired   = 0;
        _numberOfBulletsInMagazine = numberOfBulletsInMagazine;
        _numberOfSpareBullets      = numberOfSpareBullets;
        _spareBulletsText.text     = numberOfSpareBullets.ToString(CultureInfo.InvariantCulture);
        _bullets                   = new List<RectTransform>();

        foreach (Gun gun in guns) {
            gun.OnShotFired    += HandleOnShotFired;
            gun.OnBulletLoaded += HandleOnBulletLoaded;
            gun.OnGunReloaded  += HandleOnGunReloaded;
        }

        var bulletColor = Color.white;
        bulletColor.a = 0.5f;
        for (var i = 0; i < _numberOfBulletsInMagazine; i++) {
            var bulletGameObject   = (GameObject)Instantiate(_bulletPrefab);
            var bulletRectTransform = bulletGameObject.GetComponent<RectTransform>();
            bulletRectTransform.SetParent(_rootRectTransform, false);
            // Icons sit 25 units apart, and the first is shifted 20 left to mark it as chambered;
            // with three rounds they go to (-20,0), (0,25) and (0,50).
            bulletRectTransform.anchoredPosition = i == 0 ? new Vector2(-20, i * 25) : new Vector2(0, i * 25);
            // Only the chambered icon keeps full opacity; every other icon is drawn at half alpha.
            if (i > 0) {
                bulletGameObject.GetComponent<Image>().color = bulletColor;
            }
            _bullets.Add(bulletRectTransform);
        }
    }

    private void HandleOnShotFired()
    {
        // Shots beyond the magazine count are ignored, so the index never passes the number of
        // icons here.
        if (_indexOfBulletBeingFired >= _numberOfBulletsInMagazine) {
            return;
        }

        _bullets[_indexOfBulletBeingFired].DOAnchorPos(new Vector2(-300, 0), 0.25f).SetRelative().SetEase(Ease.Linear);
        _bullets[_indexOfBulletBeingFired].GetComponent<Image>().DOFade(0, 0.25f).SetEase(Ease.Linear);

        // On the last round no icons remain above it to shift, so only the index advances.
        if (_indexOfBulletBeingFired == _numberOfBulletsInMagazine - 1) {
            _indexOfBulletBeingFired++;
            return;
        }

        for (var i = _indexOfBulletBeingFired + 1; i < _bullets.Count; i++) {
            // Each following icon drops 25 units into the slot below, delayed 0.05 s per position,
            // so the stack ripples downward from the bottom.
            _bullets[i].DOAnchorPos(new Vector2(0, -25), 0.1f).SetRelative(true).SetDelay((i - _indexOfBulletBeingFired - 1) * 0.05f);
        }

        _indexOfBulletBeingFired++;
    }

    private void HandleOnBulletLoaded()
    {
        // The icon that a shot moved down to (0,0) goes 20 left to (-20,0) and turns fully opaque,
        // matching the chambered icon set up in Initialise.
        _bullets[_indexOfBulletBeingFired].DOAnchorPos(new Vector2(-20, 0), 0.1f).SetRelative(true);
        _bullets[_indexOfBulletBeingFired].GetComponent<Image>().color = Color.white;
    }

    private void HandleOnGunReloaded(int numberOfBullets)
    {
        _indexOfBulletBeingFired   = 0;
        _numberOfBulletsInMagazine = numberOfBullets;
        // The spare count drops by the rounds loaded; for example, 20 spare and a reload of 5
        // leaves 15.
        _numberOfSpareBullets -= numberOfBullets;
        _spareBulletsText.text =  _numberOfSpareBullets.ToString(CultureInfo.InvariantCulture);
        var notLoadedBulletColor = Color.white;
        notLoadedBulletColor.a = 0.5f;
        // Only the first numberOfBullets icons are reset, back to their stacking positions at half
        // alpha, with none chambered until a bullet is loaded.
        for (var i = 0; i < _numberOfBulletsInMagazine; i++) {
            RectTransform bulletToAdjust = _bullets[i];
            bulletToAdjust.anchoredPosition              = new Vector2(0, i * 25);
            bulletToAdjust.GetComponent<Image>().color = notLoadedBulletColor;
        }
    }
}
