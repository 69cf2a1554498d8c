/*
 * Sends a click on its button to the nearest PageGroup above it, which calls Back. The listener is
 * added on enable and removed on disable.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DynamicBackButton : MonoBehaviour
{
    private Button _button;
    
    private void Awake()
    {
        _button = GetComponent<Button>();
    }
    
    private void OnEnable()
    {
        _button.onClick.AddListener(GoBack);
    }

    private void OnDisable()
    {
        _button.onClick.RemoveListener(GoBack);
    }

    private void GoBack()
    {
        // The group is looked up at click time, so it is whichever parent holds the button then;
        // if there is none, the click does nothing.
        PageGroup pageGroup = GetComponentInParent<PageGroup>();
        if (pageGroup != null)
        {
            pageGroup.Back();
        }
    }
}
