/*
 * The first instance to start parses a text asset into a static table from id to description.
 * Later instances skip the parse. Get reads the shared table and returns null before it is loaded
 * or for an unknown id. A record is a skipped separator line, "!id", "!Type", an icon line, two
 * extra lines for spells only, and then two lines that are joined into Format.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class DescriptionData : MonoBehaviour
{
	public class Desc
	{
		public EDescType Type;
		public string Format;
	}

	public enum EDescType
	{
		Label,
		Simple,
		Weapon,
		Spell,
		Error
	}

	public TextAsset TxtFile;

	private static SortedDictionary<string, Desc> s_descs = null;

	private void Start()
	{
		if (s_descs != null) { return; }
		s_descs = new SortedDictionary<string, Desc>();

		string file = TxtFile.text;
		string[] opt = Enum.GetNames(typeof(EDescType));
		for (int i = 0; i < opt.Length; i++)
		{
			opt[i] = "!" + opt[i];
		}

		using (StringReader sr = new StringReader(file))
		{
			// This read consumes the separator line before each record, and its content is
			// ignored.
			while (sr.ReadLine() != null)
			{
				string id = sr.ReadLine();
				if (id == null)
				{
					break;
				}
				if (id[0] != '!')
				{
					Debug.LogError("DEFENDER: Desc parsing error: " + id);
					// A format error stops the parse but keeps the records read so far, and all
					// later records are absent.
					return;
				}

				string type = sr.ReadLine();
				if (type[0] != '!')
				{
					Debug.LogError("DEFENDER: Desc parsing error: " + id);
					return;
				}

				EDescType et = EDescType.Error;
				for (int i = 0; i < opt.Length; i++)
				{
					if (type == opt[i])
					{
						// "!Error" also maps to Error and is rejected below, so only the four
						// other types are accepted.
						et = (EDescType)i;
					}
				}
				if (et == EDescType.Error)
				{
					Debug.LogError("DEFENDER: Desc parsing error: " + id);
					return;
				}

				string icon = sr.ReadLine();
				string magic = null;
				if (et == EDescType.Spell)
				{
					magic = sr.ReadLine() + "\n" + sr.ReadLine();
				}
				string line = sr.ReadLine();
				string desc = sr.ReadLine();

				if (s_descs.ContainsKey(id.Substring(1)))
				{
					Debug.LogError("DEFENDER: Desc id already exists: " + id);
					// A duplicate id keeps the first record and skips the rest, with its lines
					// already consumed.
					continue;
				}
				Desc d = new Desc()
				{
					Type = et,
					Format = icon + "\n",
				};
				if (magic != null)
				{
					d.Format += magic + "\n";
				}
				d.Format += line + "\n" + desc + "\n";
				s_descs.Add(id.Substring(1), d);
			}

			sr.Close();
		}
	}

	public static Desc Get(string id)
	{
		if (s_descs == null) { return null; }
		if (!s_descs.ContainsKey(id)) { return null; }
		return s_descs[id];
	}
}
