/*
 * Shows exactly one label, the one matching the move held by GameMoveController, and hides the
 * rest each time the object is enabled. Awake gathers the six label objects into one array so
 * OnEnable can switch them in a single loop. A move with no label logs an error and falls back to
 * the fire label.
 */
using CannonBlasters.Data;
using UnityEngine;

public class CurrentMoveDisplay : MonoBehaviour {

    [SerializeField] GameMoveController _gameMoveController;

    [SerializeField] GameObject _fireLabel;
    [SerializeField] GameObject _defendLabel;
    [SerializeField] GameObject _chargeLabel;
    [SerializeField] GameObject _chargedFireLabel;
    [SerializeField] GameObject _chargedDefendLabel;
    [SerializeField] GameObject _raiseLabel;

    GameObject[] _allLabels;

    void Awake()
    {
        _allLabels = new GameObject[]
        {
            _raiseLabel,
            _chargeLabel,
            _defendLabel,
            _chargedDefendLabel,
            _fireLabel,
            _chargedFireLabel
        };
    }

    // Only enabled when needed.
    private void OnEnable()
    {
        // CurrentMove is read at enable time, so the move type must be set before this object is
        // enabled.
        var visibleLabel = GetLabelForMove(_gameMoveController.CurrentMove.move);
        for (int i = 0; i < _allLabels.Length; i++)
        {
            // Each label is active only if it is the chosen one, so a label left on from an
            // earlier move is hidden.
            _allLabels[i].SetActive(_allLabels[i] == visibleLabel);
        }
        
    }

    private GameObject GetLabelForMove(MoveType move)
    {
        switch(move)
        {
            case(MoveType.Raise):
                return _raiseLabel;
            case(MoveType.Charge):
                return _chargeLabel;
            case(MoveType.Defend):
                return _defendLabel;
            case(MoveType.ChargedDefend):
                return _chargedDefendLabel;
            case(MoveType.Fire):
                return _fireLabel;
            case(MoveType.ChargedFire):
                return _chargedFireLabel;
            default:
                Debug.LogErrorFormat("No label object found for {0}", move);
                return _fireLabel;
        }
    }
}
