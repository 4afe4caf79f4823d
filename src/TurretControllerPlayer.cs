/*
 * Turns pointer input into a turret target position while the game's Shoot flag is set. Each frame
 * it maps the mouse to world space and pushes points left of the wall onto its right edge. It
 * clears the target when the point lies outside the horizontal play edges or the vertical grid;
 * otherwise it sets TargetPos. When shooting stops, any set position is cleared.
 */
using UnityEngine;

public class TurretControllerPlayer : MonoBehaviour
{
    public TurretState State;

    public bool On;

    public Camera CamRef;

    private void Start()
    {
        if (!On)
        {
            enabled = false;
        }
        if (State == null)
        {
            Debug.LogError("DEFENDER: State not set", this);
        }
        if (State.AttackRef == null)
        {
            Debug.LogError("DEFENDER: Attack not set", this);
        }
        if (CamRef == null)
        {
            Debug.LogError("DEFENDER: Camera not set", this);
        }
    }

    public void OnClick()
    {
    }

    private void Update()
    {
        if (GameState.Instance.Shoot)
        {
            Vector3 posMouse = CamRef.ScreenToWorldPoint(Input.mousePosition);

            if (posMouse.x < PlayerState.Instance.WallRef.RightEdge)
            {
                posMouse = new Vector3(
                    PlayerState.Instance.WallRef.RightEdge,
                    posMouse.y,
                    posMouse.z);
            }

            bool guiTouch =
                posMouse.x < ScreenHelper.NativeEdgeLeft  ||
                posMouse.x > ScreenHelper.CurrentEdgeRight;

            bool validGrid = posMouse.y >= ScreenHelper.EdgeBottom && posMouse.y <= ScreenHelper.EdgeTop;

            if (guiTouch || !validGrid)
            {
                State.ResetTarget();

                return;
            }
        
            // Only TargetPos is written here; a TargetUnit set elsewhere stays, and TurretAttack
            // ends its loop if both are set.
            State.AttackRef.TargetPos = posMouse;
        }
        else
        {
            if (State.AttackRef.TargetPos != null)
            {
                State.ResetTarget();
            }
        }
    }
}
