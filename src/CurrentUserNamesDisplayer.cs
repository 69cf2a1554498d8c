/*
 * Writes the cast client's current user name into every assigned Text each time UpdateUserData is
 * called; it refreshes nothing by itself.
 */
using CannonBlasters.Network;
using UnityEngine;
using UnityEngine.UI;

public class CurrentUserNamesDisplayer : MonoBehaviour
{
    [SerializeField]
    private ChromeCastClient _chromeCastClient;

    [SerializeField]
    private Text[] _nameTexts;

    public void UpdateUserData()
    {
        foreach (var nameText in _nameTexts)
        {
            nameText.text = _chromeCastClient.CurrentUser.name;
        }
    }
}
