/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

class UnitDamageOverTime : MonoBehaviour
{

}
