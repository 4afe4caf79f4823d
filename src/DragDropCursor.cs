/*
 * Sprite that follows the mouse while a name is set. Setting SpriteName snaps the sprite to the
 * cursor, enables it on a change from null to a name, and disables it on a change from a name to
 * null. Update keeps it under the mouse until it is cleared.
 */
using UnityEngine;

public class DragDropCursor : MonoBehaviour
{
	public Camera CamRef;
	public ButtonSound Sound;

	private UISprite SpriteRef;

	private string m_sprite;
	public string SpriteName
	{
		get { return m_sprite; }
		set
		{
			GotoMouse();
			if (m_sprite != null && value == null)
			{
				SpriteRef.enabled = false;
			}
			else if (m_sprite == null && value != null)
			{
				SpriteRef.enabled = true;
			}
			m_sprite = value;
			if (m_sprite != null)
			{
				SpriteRef.spriteName = m_sprite;
			}
		}
	}

	void Awake()
	{
		SpriteRef = GetComponent<UISprite>();
	}

	void Update()
	{
		if (m_sprite != null)
		{
			GotoMouse();
		}
	}

	private void GotoMouse()
	{
		Vector3 v = CamRef.ScreenToWorldPoint(Input.mousePosition);
		// Only x and y follow the mouse, so the z depth is kept.
		transform.position = new Vector3(v.x, v.y, transform.position.z);
	}
}
