/*
 * Holds the bundle identifier as a constant and a version string field.
 */
using System.Xml.Serialization;

public class CurrentBundleVersion
{
    public static readonly string bundleIdentifier = "com.garlebex.warofdefender.gp";
    public string version = "2.14";
}
