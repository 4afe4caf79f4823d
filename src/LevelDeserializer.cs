/*
 * Builds a LevelData from XML text by walking every element and matching it by name alone,
 * regardless of nesting. Level-wide tags set fields on the level. Each UnitInstance start adds a
 * new unit, and the unit tags that follow fill the unit added last. The LevelData and Units
 * containers are stepped into, while unknown tags are logged and skipped together with their
 * contents.
 */
using System.IO;
using System.Xml;

using UnityEngine;

internal static class LevelDeserializer
{
    public static LevelData Deserialize(string xmlText)
    {
        LevelData level = new LevelData();
        UnitInstance unit = null;

        using (TextReader textReader = new StringReader(xmlText))
        {
            using (XmlReader reader = XmlReader.Create(textReader))
            {
                while (!reader.EOF)
                {
                    // if not an element we don't care
                    if (!reader.IsStartElement())
                    {
                        reader.Read();
                        continue;
                    }

                    // Elements match by name wherever they sit, so a TemplateId under any parent
                    // goes to the current unit.
                    switch (reader.Name)
                    {
                        case "TicksPerSecond":
                            // ReadElementContentAs methods parse in XML format, so "2.5" reads as
                            // 2.5 in any culture. They leave the reader past the end tag and throw
                            // on text that does not parse.
                            level.TicksPerSecond = reader.ReadElementContentAsFloat();
                            break;

                        case "UnitSlots":
                            level.UnitSlots = reader.ReadElementContentAsInt();
                            break;

                        case "Background":
                            level.Background = reader.ReadElementContentAsString();
                            break;

                        case "BossId":
                            level.BossId = reader.ReadElementContentAsString();
                            break;

                        case "BossId2":
                            level.BossId2 = reader.ReadElementContentAsString();
                            break;

                        case "UnitInstance":
                            unit = new UnitInstance();
                            level.Units.Add(unit);
                            // Steps inside the element so its children come next; without it, the
                            // loop would see UnitInstance again and never advance.
                            reader.Read();
                            break;

                        case "TemplateId":
                            // A unit tag that comes before any UnitInstance finds unit null and
                            // throws NullReferenceException.
                            unit.TemplateId = reader.ReadElementContentAsString();
                            break;

                        case "Tick":
                            unit.Tick = reader.ReadElementContentAsInt();
                            break;

                        case "Rail":
                            unit.Rail = reader.ReadElementContentAsInt();
                            break;

                        case "SpawnOnEasy":
                            // XML booleans accept true, false, 1 or 0.
                            unit.SpawnOnEasy = reader.ReadElementContentAsBoolean();
                            break;

                        case "SpawnOnHard":
                            unit.SpawnOnHard = reader.ReadElementContentAsBoolean();
                            break;

                        case "LevelData":
                        case "Units":
                            reader.Read();
                            break;

                        default:
                            Debug.LogError("DEFENDER: Tag not deserialized: " + reader.Name);
                            // Skip passes the whole element with its children, so tags nested
                            // inside an unknown parent are never matched.
                            reader.Skip();
                            break;
                    }
                }
            }
        }

        return level;
    }
}
