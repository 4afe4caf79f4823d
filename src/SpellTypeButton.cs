/*
 * Component with empty Start and Update methods and no behavior.
 */
using UnityEngine;

public class SpellTypeButton :
    MonoBehaviour {

    void Start () {
	
    }
	
    void Update () {
	
    }

}
