// Stand-in for TGTools' build settings (the maker's platform kit): this is the default build, not the lobby build.
public enum TGBuildType
{
	Default,
	PoNerLobby
}

public static class TGBuildConfig
{
	public static TGBuildType BUILD_TYPE = TGBuildType.Default;
}
