/*
 * Tags a GameObject with the integer slot index that drag-and-drop swaps report.
 */
using UnityEngine;

public class DragDropSlot : MonoBehaviour
{
	public int Slot;
}
