/*
 * VR enums for hand role, headset type and controller button kind.
 */
namespace VelvoMex.VR
{
	public enum HandType
	{
		Main,
		Sub,

		Cnt
	}

	public enum JVRDeviceType
	{
		None,
		Vive,
		Oculus
	}

	public enum JVRControllerButtonKind
	{
		Stick,
		Trigger,
		Grip,
		ApplicationMenu,
		A,
		Arrow,

		Cnt
	}
}
