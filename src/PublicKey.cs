/// <summary>Licence key for the billing service; none is held in this build.</summary>
public static class PublicKey
{
    public static readonly string base64EncodedPublicKey = "";
}
