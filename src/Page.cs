using UnityEngine;

/// <summary>
/// A screen of the app; it is shown while its GameObject is active.
/// </summary>
public class Page : MonoBehaviour
{
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
