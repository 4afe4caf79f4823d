// Stands in for the Tapjoy ad SDK's banner sizes (order fixed by TapShowBanner's size tables).
public enum TapjoyDisplayAdSize
{
    Size_320x50,
    Size_640x100,
    Size_728x90,
}
