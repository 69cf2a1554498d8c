/*
 * Holds the sprite arrays for each giant body part and three ways to bring a user's 1-based part
 * numbers in line with them: clamping, wrapping and random choice. All three write back into the
 * given user. Boots use the BootsLeft length as the count for both boots.
 */
using System;
using CannonBlasters.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

public class GiantSkins : ScriptableObject {
    public Sprite[] Heads;
    public Sprite[] HeadGears;
    public Sprite[] Beards;
    public Sprite[] Shoulders;
    public Sprite[] Arms;
    public Sprite[] HandsLeft;
    public Sprite[] HandsRight;
    public Sprite[] Waists;
    public Sprite[] BootsLeft;
    public Sprite[] BootsRight;

    /// <summary>
    /// Runs in the editor when the asset changes; mismatched left and right counts are only logged.
    /// </summary>
    private void OnValidate() {
        if (BootsLeft.Length != BootsRight.Length) {
            Debug.LogWarning("GiantSkin Amount of left- and right boots does not match!", this);
        }
        if(HandsLeft.Length != HandsRight.Length) {
            Debug.LogWarning("GiantSkin Amount of left- and right hands does not match!", this);
        }
    }

    public void ClampUserSkinValues(CannonBlasters.Data.User user) {
        // For example, with 4 heads a stored 0 becomes 1 and 9 becomes 4.
        user.head = Mathf.Clamp(user.head, 1, Heads.Length);
        user.headGear = Mathf.Clamp(user.headGear, 1, HeadGears.Length);
        user.beard = Mathf.Clamp(user.beard, 1, Beards.Length);
        user.shoulder = Mathf.Clamp(user.shoulder, 1, Shoulders.Length);
        user.arm = Mathf.Clamp(user.arm, 1, Arms.Length);
        user.waist = Mathf.Clamp(user.waist, 1, Waists.Length);
        user.boot = Mathf.Clamp(user.boot, 1, BootsLeft.Length);
    }

    public void WrapUserSkinValues(CannonBlasters.Data.User user) {
        // Shifted to 0-based before MathEx.Wrap and back to 1-based after, since ApplySkin indexes
        // with the value minus one.
        user.head = 1 + MathEx.Wrap(user.head - 1, Heads.Length);
        user.headGear = 1 + MathEx.Wrap(user.headGear - 1, HeadGears.Length);
        user.beard = 1 + MathEx.Wrap(user.beard - 1, Beards.Length);
        user.shoulder = 1 + MathEx.Wrap(user.shoulder - 1, Shoulders.Length);
        user.arm = 1 + MathEx.Wrap(user.arm - 1, Arms.Length);
        user.waist = 1 + MathEx.Wrap(user.waist - 1, Waists.Length);
        user.boot = 1 + MathEx.Wrap(user.boot - 1, BootsLeft.Length);
    }

    public void SetRandomSkin(CannonBlasters.Data.User user) {
        // The int overload of Random.Range excludes its upper bound, so with 4 heads this yields 1
        // to 4.
        user.head = 1 + Random.Range(0, Heads.Length);
        user.headGear = 1 + Random.Range(0, HeadGears.Length);
        user.beard = 1 + Random.Range(0, Beards.Length);
        user.shoulder = 1 + Random.Range(0, Shoulders.Length);
        user.arm = 1 + Random.Range(0, Arms.Length);
        user.waist = 1 + Random.Range(0, Waists.Length);
        user.boot = 1 + Random.Range(0, BootsLeft.Length);
    }
}
