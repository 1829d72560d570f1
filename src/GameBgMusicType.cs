/// <summary>
/// Music types; GameData loads each from "Music/BgMusic_" plus the value's name.
/// </summary>
public enum GameBgMusicType
{
	Bedroom_Radio
}
