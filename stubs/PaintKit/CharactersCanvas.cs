// Stand-in for the paint kit's CharactersCanvas (an outside asset): the character icon names and the locked ones,
// which the kit fills (the host or a test fills them here); both start empty.
using System.Collections.Generic;

public static class CharactersCanvas
{
	/// <summary>Icon names, loaded from Resources/_CharactersIcons/&lt;name&gt;; index = the character.</summary>
	public static string[] allCharacterIcons = new string[0];

	/// <summary>Icon names that stay locked until a video is watched or the content pack is bought.</summary>
	public static List<string> lockedCharacters = new List<string> ();
}
