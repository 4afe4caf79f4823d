/*
 * Empty component that declares no fields or methods and adds no behavior.
 */
using UnityEngine;

class WeaponTypeButton :
    MonoBehaviour {

    
}
