/*
 * One selectable opponent entry that shows the user's name, applies their skin and tints its
 * images with their color.
 */
using CannonBlasters.Data;
using UnityEngine;
using UnityEngine.UI;

public class TargetButton : MonoBehaviour {

    [SerializeField] UnityEngine.UI.Text _nameText;
    [SerializeField] UnityEngine.UI.Image[] _colorImages;

    [SerializeField] GiantSkinCustomizer _giantSkinCustomizer;

    public void SetName(string text)
    {
        _nameText.text = text;
    }

    public void SetPortrait(User user)
    {
        _giantSkinCustomizer.ApplySkin(user);

        if(_colorImages.Length > 0)
        {
            // Each image keeps its own alpha, so only the RGB values come from the user's color.
            Color color = user.color.ToColor24();

            foreach(var colorImage in _colorImages)
            {
                //Keep alpha value
                color.a = colorImage.color.a;
                colorImage.color = color;
            }
        }
    }
}
