/// <summary>
/// Sprite indices of the cat animation pieces, passed to SpriteChanger.Change. Each animation
/// names the frames of its own sprite list and every list starts with the resting frame
/// (Default or Original, 0), so names of different animations may share a number.
/// </summary>
public enum Arm { Default = 0, Original = 0, Point = 1, ModeChange = 2, Move1 = 1, Move2, Move3, Move4, Move5 }

public enum Body { Default = 0, Original = 0, EyeClose = 1, Cry = 2, Move1 = 1, Move2, Move3, Move4 }

public enum Head { Default = 0, Original = 0, Move1 = 1, Move2, Move3, Move4, Move5 }

public enum Ear { Default = 0, BackAndForward = 1 }

public enum Tail { Default = 0, Fold = 0, Shake = 1, SlowShake, MiddleShake, FastShake, Move1 = 1, Move2, Move3, Move4, Move5 }
