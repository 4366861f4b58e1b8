/*
 * Records the most recent trigger collider whose name contains "PegCollider", which
 * PrizeWheelManager reads once a spin stops; the physics flag is only stored.
 */
using UnityEngine;

public class StopperTrigger : MonoBehaviour
{
    private Collider _lastCollider;

    private bool _useRealPhysics;

    void OnTriggerEnter(Collider coll)
    {
        if (coll != _lastCollider && coll.name.Contains("PegCollider"))
        {
            _lastCollider = coll;
        }
    }

    public void SetPhysics(bool enabled)
    {
        _useRealPhysics = enabled;
    }

    public Collider GetLastCollider()
    {
        return _lastCollider;
    }

    public void Reset()
    {
        
    }
}
