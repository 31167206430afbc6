// Stand-in for TGTools' in-app item (the maker's platform kit): a catalogue entry with its bundle id, price text and custom data.
public class TGInAppPurchase
{
	public string bundle;
	public string priceText;
	public TGInAppCustomData customData = new TGInAppCustomData();
}

public class TGInAppCustomData
{
	public int COINPRICE;
	public int VirtualPrice;
}
