/// <summary>
/// String product ids for two coin packs and ad removal, as constants.
/// </summary>
public class UnityIAPIDs
{
	public const string Coins100ProductId       = "com_100_coins";
	public const string Coins250ProductId       = "com_250_coins";
	public const string NoAdsId					= "com_ads_remove";
}
