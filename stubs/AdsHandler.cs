// Stand-in for the ad service's AdsHandler: it shows no ad, and only counts the ads asked for.
public class AdsHandler
{
	public static AdsHandler Instance { get; } = new AdsHandler();

	public int adsAsked;

	public void LoadAd()
	{
		adsAsked++;
		UnityEngine.Debug.Log("AdsHandler.LoadAd: ad " + adsAsked + " asked for (stand-in: none shown)");
	}
}
