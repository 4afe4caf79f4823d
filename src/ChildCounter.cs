/*
 * An empty MonoBehaviour: it declares no fields or methods, so it adds no behaviour.
 */
using UnityEngine;

public class ChildCounter : MonoBehaviour
{
}
