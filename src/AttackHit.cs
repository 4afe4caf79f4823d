using UnityEngine;

public class AttackHit : MonoBehaviour
{
    public AttackState State;

    private bool m_struck;

    // the target takes the damage in its own trigger handler; the collider goes off
    // on the next frame, so the attack strikes once and the target still gets its message
    private void OnTriggerEnter(Collider colliderInfo)
    {
        m_struck = true;
        Hit();
    }

    private void Update()
    {
        if (m_struck)
        {
            m_struck = false;
            State.ColliderRef.enabled = false;
        }
    }

    public void Hit()
    {
        State.MovementRef.StopMoving();
        if (State.SpriteRef.AnimCurrent == EAnim.Walk)
        {
            State.SpriteRef.SetAnimInstant(EAnim.Hit, EPlayMode.Forward);
        }
    }

    public void HitFeedback(Vector3 pos, Vector3 disp)
    {
        if (State.CritMul > 1.0f)
        {
            ComicEffect.Spawn(ComicEffect.CritId, pos + disp);
        }
    }
}
