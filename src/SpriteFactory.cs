/*
 * Empty class that declares no members and has no behaviour.
 */
using UnityEngine;

public class SpriteFactory
{
}
