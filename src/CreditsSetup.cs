/*
 * Builds the credits list from a text asset. Lines starting with "!" collect into an entry's top
 * label and other lines into its bottom label. Each blank line instantiates an entry stacked below
 * the previous one, and the end cube is then attached to the last entry.
 */
using System;
using UnityEngine;
using System.IO;

internal class CreditsSetup : MonoBehaviour
{
	public TextAsset CreditsText;
	public GameObject PrefabEntry;
	public GameObject EndCube;
	public float EntriesDistance;

	void Awake()
	{
		using (StringReader sr = new StringReader(CreditsText.text))
		{
			string linia = null;

			string topText = string.Empty;
			string botText = string.Empty;

			CreditsEntry prev = null;

			// The loop keeps running past the end of the text while any text is pending, and the
			// null line then counts as blank, so the last entry is flushed.
			while ((linia = sr.ReadLine()) != null || topText + botText != string.Empty)
			{
				linia = (linia ?? string.Empty).Trim();
				if (linia == string.Empty)
				{
					GameObject o = (GameObject)Instantiate(PrefabEntry);
					// Children are named by their creation index in two digits, e.g. "00", "01".
					o.name = transform.childCount.ToString("00");
					o.transform.parent = transform;
					o.transform.localPosition = Vector3.zero;
					o.transform.localScale = Vector3.one;

					CreditsEntry ce = o.GetComponent<CreditsEntry>();
					ce.Top.text = topText.Trim();
					if (string.IsNullOrEmpty(botText))
					{
						// An entry with no bottom text loses its bottom label, so RecalcSize
						// measures only the top label.
						DestroyImmediate(ce.Bottom.gameObject);
					}
					else
					{
						ce.Bottom.text = botText.Trim();
					}
					ce.RecalcSize();

					if (prev != null)
					{
						// Example: a previous entry at y 0 with height 40 and EntriesDistance 20
						// puts this entry at y -60.
						ce.transform.localPosition = new Vector3(0, prev.transform.localPosition.y - prev.TextHeight - EntriesDistance, 0);
					}
					prev = ce;

					topText = string.Empty;
					botText = string.Empty;
				}
				else if (linia.StartsWith("!"))
				{
					topText += linia.Substring(1) + "\n";
				}
				else
				{
					botText += linia + "\n";
				}
			}
		}

		// If the text produced no entries, GetChild(-1) fails here.
		EndCube.transform.parent = transform.GetChild(transform.childCount - 1);
		EndCube.transform.localPosition = Vector3.zero;
	}
}
