/*
 * Empty component with no fields or behavior.
 */
using UnityEngine;

class TapShowPoints : MonoBehaviour
{

	
}
