/*
 * Handler signature that takes the sender; AttackState.HitEnded has this shape.
 */
using UnityEngine;

public delegate void GameEvent(MonoBehaviour sender);
