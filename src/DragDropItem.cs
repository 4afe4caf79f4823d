/*
 * Drag source for spell slots. A press arms a drag, and the first Update in which the last hit is
 * another collider copies this sprite onto the cursor. Releasing over a different DragDropSlot
 * swaps the two slots' sprites and records both slots in MenuGuiState.
 */
using UnityEngine;

public class DragDropItem : MonoBehaviour
{
	public DragDropCursor CursorRef;
	public MenuGuiState StateRef;

	private bool m_startDrag;

	void Awake()
	{
		if (CursorRef == null || StateRef == null)
		{
			Debug.LogError("DEFENDER: refs not set");
		}
	}

	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			m_startDrag = true;
		}
		else
		{
			m_startDrag = false;

			Collider c = UICamera.lastHit.collider;
			DragDropSlot other = c != null ? c.gameObject.GetComponent<DragDropSlot>() : null;

			// Dropping on this item itself, or on anything without a DragDropSlot, only plays the
			// sound and clears the cursor.
			if (other != null && c != gameObject.collider)
			{
				UISprite otherSprite = other.GetComponent<UISprite>();
				UISprite thisSprite = GetComponent<UISprite>();

				DragDropSlot thisSlot = GetComponent<DragDropSlot>();

				thisSprite.spriteName = otherSprite.spriteName;
				StateRef.SetSpell(thisSlot.Slot, otherSprite.spriteName);

				// The cursor still holds this item's original sprite name, which was overwritten
				// just above.
				otherSprite.spriteName = CursorRef.SpriteName;
				StateRef.SetSpell(other.Slot, CursorRef.SpriteName);
			}
			
			CursorRef.Sound.OnClick();
			CursorRef.SpriteName = null;
		}
	}

	void Update()
	{
		// The drag begins only once the pointer leaves this collider, so a simple tap does not
		// show the cursor.
		if (m_startDrag && UICamera.lastHit.collider != gameObject.collider)
		{
			m_startDrag = false;
			CursorRef.SpriteName = GetComponent<UISprite>().spriteName;
		}
	}
}
