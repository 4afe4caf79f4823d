/// <summary>
/// Popup kinds, numbered 0 to 6 in declaration order.
/// </summary>
public enum EPopup
{
    AdFree,
    Comic,
    Freecoins,
    Rate,
    Unlimited,
    Facebook,
    Twitter,
}
