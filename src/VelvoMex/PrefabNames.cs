/*
 * Holds the name of the sound object prefab.
 */
namespace VelvoMex
{

	public static class PrefabNames
	{
		public const string SOUND_OBJ = "SoundObject";
	}

}
