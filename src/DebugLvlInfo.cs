/*
 * Component with no fields or methods; adding it changes no behaviour.
 */
using UnityEngine;

public class DebugLvlInfo : MonoBehaviour
{
}
