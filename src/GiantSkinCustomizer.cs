/*
 * Keeps a set of giant sprite renderers in step with the cast client's current user by picking
 * sprites from a GiantSkins asset. While enabled it listens for player data changes and also
 * applies the skin once right away. Each apply first wraps the user's 1-based part numbers in
 * place, then indexes each array with the number minus one.
 */
using CannonBlasters.Network;
using UnityEngine;

public class GiantSkinCustomizer : MonoBehaviour {
    [SerializeField] private ChromeCastClient _chromeCastClient;
    [SerializeField] private GiantSkins _skins;
    [SerializeField] private SpriteRenderer _head;
    [SerializeField] private SpriteRenderer _headGear;
    [SerializeField] private SpriteRenderer _beard;
    [SerializeField] private SpriteRenderer _shoulders;
    [SerializeField] private SpriteRenderer _leftHand;
    [SerializeField] private SpriteRenderer _rightHand;
    [SerializeField] private SpriteRenderer _leftArm;
    [SerializeField] private SpriteRenderer _rightArm;
    [SerializeField] private SpriteRenderer _waist;
    [SerializeField] private SpriteRenderer _leftBoot;
    [SerializeField] private SpriteRenderer _rightBoot;

    private void OnEnable() {
        if (_chromeCastClient != null) {
            _chromeCastClient.CurrentPlayerDataChanged += ApplySkin;
            // Applied at once so the giant matches the current user without waiting for the next
            // change event.
            ApplySkin(_chromeCastClient.CurrentUser);
        }
    }

    private void OnDisable() {
        if (_chromeCastClient != null) {
            _chromeCastClient.CurrentPlayerDataChanged -= ApplySkin;
        }
    }

    public void ApplySkin(CannonBlasters.Data.User user) {
        _skins.WrapUserSkinValues(user);
        _head.sprite = _skins.Heads[user.head - 1];
        _headGear.sprite = _skins.HeadGears[user.headGear - 1];
        _beard.sprite = _skins.Beards[user.beard - 1];
        _shoulders.sprite = _skins.Shoulders[user.shoulder - 1];
        // The single arm number selects both hands and both arms, so HandsLeft, HandsRight and
        // Arms are all indexed with the same value.
        _leftHand.sprite = _skins.HandsLeft[user.arm - 1];
        _rightHand.sprite = _skins.HandsRight[user.arm - 1];
        _rightArm.sprite = _skins.Arms[user.arm - 1];
        _leftArm.sprite = _skins.Arms[user.arm - 1];
        _waist.sprite = _skins.Waists[user.waist - 1];
        _leftBoot.sprite = _skins.BootsLeft[user.boot - 1];
        _rightBoot.sprite = _skins.BootsRight[user.boot - 1];
    }

    /// <summary>
    /// Randomizes the user's part numbers in place before drawing them.
    /// </summary>
    public void SetRandomSkin(CannonBlasters.Data.User user) {
        _skins.SetRandomSkin(user);
        ApplySkin(user);
    }
}
