/*
 * Builds a TurretData from an XML string in a single forward pass over its elements. Each known
 * tag name is read into the matching field as a string, float or int. The TurretData wrapper
 * element is stepped into, and any other start element is logged and stepped past. A turret whose
 * UUID is "0" yields null instead of an object.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

internal static class TurretDeserializer
{
    public static TurretData Deserialize(string xmlText)
    {
        TurretData turret = new TurretData();

        using (TextReader textReader = new StringReader(xmlText))
        {
            using (XmlReader reader = XmlReader.Create(textReader))
            {
                while (!reader.EOF)
                {
                    // if not an element we don't care
                    if (!reader.IsStartElement())
                    {
                        // Non-element nodes such as text or end tags are skipped one at a time.
                        reader.Read();
                        continue;
                    }

                    switch (reader.Name)
                    {
                        case "UUID":
                            // ReadElementContent calls consume the whole element and leave the
                            // reader on the following node, so no extra Read follows them.
                            turret.UUID = reader.ReadElementContentAsString();
                            break;

                        case "Name":
                            turret.Name = reader.ReadElementContentAsString();
                            break;

                        case "AttackId":
                            turret.AttackId = reader.ReadElementContentAsString();
                            break;

                        case "CritRate":
                            // Float and int reads throw on content that does not parse, ending the
                            // whole deserialize.
                            turret.CritRate = reader.ReadElementContentAsFloat();
                            break;

                        case "CritDamage":
                            turret.CritDamage = reader.ReadElementContentAsFloat();
                            break;

                        case "SpriteName":
                            turret.SpriteName = reader.ReadElementContentAsString();
                            break;

                        case "AiRange":
                            turret.AiRange = reader.ReadElementContentAsFloat();
                            break;

                        case "FpsWalk":
                            turret.FpsWalk = reader.ReadElementContentAsInt();
                            break;

                        case "Color":
                            turret.Color = reader.ReadElementContentAsString();
                            break;

                        case "Scale":
                            turret.Scale = reader.ReadElementContentAsFloat();
                            break;


                        case "TurretData":
                            // no action here we don't care here (go to next "iterator" on next tag :D )
                            reader.Read();
                            break;

                        default:
                            Debug.LogError("DEFENDER: Tag not deserialized: " + reader.Name);
                            // Read on an unknown element moves into its children, so known tags
                            // nested inside it are still picked up.
                            reader.Read();
                            break;
                    }
                }
                reader.Close();
            }
            textReader.Close();
        }

        if (turret.UUID == "0")
        {
            return null;
        }
        return turret;
    }
}
