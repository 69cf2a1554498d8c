/*
 * Edits the current user's giant by writing straight onto the client's CurrentUser object. The
 * name comes from the input field or a random pick, and skin parts change through the customizer.
 * Enabling loads the user's name into the input, and disabling calls Store on the user. Each name
 * change refreshes the name display and enables the done button only when the name is non-empty.
 * Each part change adds a delta to that part's index and re-applies the whole skin.
 */
using CannonBlasters.Data;
using CannonBlasters.Network;
using UnityEngine;
using UnityEngine.UI;

public class CustomizeGiantPage : MonoBehaviour
{
    [SerializeField]
    private ChromeCastClient _chromeCastClient;

    [SerializeField]
    private GiantSkinCustomizer _giantSkinCustomizer;

    [SerializeField]
    private InputField _nameInput;

    [SerializeField]
    private Button _doneButton;
    
    [SerializeField]
    private CurrentUserNamesDisplayer _currentUserDataDisplay;

    private void OnEnable()
    {
        SetGiantName(_chromeCastClient.CurrentUser.name, true);
    }

    private void OnDisable()
    {
        _chromeCastClient.CurrentUser.Store();
    }

    /// <summary>
    /// Passes false so the input field that supplied the text is not written back to.
    /// </summary>
    public void SetGiantNameUI(string giantName)
    {
        SetGiantName(giantName, false);
    }

    private void SetGiantName(string giantName, bool updateUI = true)
    {
        // A null name becomes empty, so the stored name and the button check both see "" and the
        // done button is disabled.
        giantName = giantName ?? string.Empty;
        if (updateUI)
        {
            _nameInput.text = giantName;
        }

        _chromeCastClient.CurrentUser.name = giantName;

        // Runs after the name is assigned, so the display reads the new name.
        _currentUserDataDisplay.UpdateUserData();

        _doneButton.interactable = !string.IsNullOrEmpty(_chromeCastClient.CurrentUser.name);
    }

    public void SetRandomSkin()
    {
        _giantSkinCustomizer.SetRandomSkin(_chromeCastClient.CurrentUser);
    }

    public void SetRandomName()
    {
        _chromeCastClient.CurrentUser.SetRandomName();
        // SetRandomName has already set the user's name; calling SetGiantName with the default
        // true pushes that name into the input field, the display and the button state.
        SetGiantName(_chromeCastClient.CurrentUser.name);
    }

    public void ChangeHead(int delta)
    {
        // For example, head 3 with delta -1 becomes 2, and then ApplySkin is given the whole user
        // to redraw.
        _chromeCastClient.CurrentUser.head += delta;
        _giantSkinCustomizer.ApplySkin(_chromeCastClient.CurrentUser);
    }

    public void ChangeHeadGear(int delta)
    {
        _chromeCastClient.CurrentUser.headGear += delta;
        _giantSkinCustomizer.ApplySkin(_chromeCastClient.CurrentUser);
    }

    public void ChangeBeard(int delta)
    {
        _chromeCastClient.CurrentUser.beard += delta;
        _giantSkinCustomizer.ApplySkin(_chromeCastClient.CurrentUser);
    }

    public void ChangeShoulders(int delta)
    {
        _chromeCastClient.CurrentUser.shoulder += delta;
        _giantSkinCustomizer.ApplySkin(_chromeCastClient.CurrentUser);
    }

    public void ChangeArm(int delta)
    {
        _chromeCastClient.CurrentUser.arm += delta;
        _giantSkinCustomizer.ApplySkin(_chromeCastClient.CurrentUser);
    }

    public void ChangeWaist(int delta)
    {
        _chromeCastClient.CurrentUser.waist += delta;
        _giantSkinCustomizer.ApplySkin(_chromeCastClient.CurrentUser);
    }

    public void ChangeBoots(int delta)
    {
        _chromeCastClient.CurrentUser.boot += delta;
        _giantSkinCustomizer.ApplySkin(_chromeCastClient.CurrentUser);
    }
}
