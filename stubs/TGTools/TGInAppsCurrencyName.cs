// Stand-in for TGTools' currency names (the maker's platform kit).
public enum TGInAppsCurrencyName
{
	GC,
	Cash,
	Keys,
	Ammunition,
	AIR_SUPPORT
}
