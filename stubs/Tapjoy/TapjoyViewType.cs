// Stands in for the Tapjoy ad SDK's kinds of full-screen views.
public enum TapjoyViewType
{
    Offerwall,
    FullScreenAd,
}
