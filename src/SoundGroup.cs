using System.Collections.Generic;

/// <summary>
/// The sounds playing under one group name, with a volume applied to all of them.
/// </summary>
public class SoundGroup
{
	public float groupVol = 1f;
	readonly List<SoundObject> members = new List<SoundObject>();

	public void Join(SoundObject so)
	{
		if (!members.Contains(so))
			members.Add(so);
	}

	public void Leave(SoundObject so)
	{
		members.Remove(so);
	}
}
