using UnityEngine;

/// <summary>
/// The swipe area of a charged move: while shown, each press, drag and release of the pointer
/// counts one swipe.
/// </summary>
public class BonusSwipeController : MonoBehaviour
{
    [SerializeField] private float _minSwipeDistance = 50f;

    private int _swipeCount;
    private Vector3 _pressPosition;

    public void SetActive(bool visible)
    {
        if (visible)
            _swipeCount = 0;
        gameObject.SetActive(visible);
    }

    public int FinishAndGetBonus()
    {
        gameObject.SetActive(false);
        return _swipeCount;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _pressPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0) && Vector3.Distance(_pressPosition, Input.mousePosition) >= _minSwipeDistance)
        {
            _swipeCount++;
        }
    }
}
