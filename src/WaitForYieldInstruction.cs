/*
 * Coroutine yield instructions that wait on a key. The abstract base stores the KeyCode, and each
 * subclass checks Unity's Input every frame through keepWaiting.
 */
using UnityEngine;

public abstract class WaitForInput : CustomYieldInstruction
{
    public WaitForInput(KeyCode keyCode)
    {
        this.keyCode = keyCode;
    }

    protected KeyCode keyCode { get; private set; }
}

/// <summary>
/// 1프레임만 동작합니다.
/// </summary>
public sealed class WaitForKeyDown : WaitForInput
{
    public WaitForKeyDown(KeyCode keyCode) : base(keyCode) { }

    /// <summary>
    /// GetKeyDown is true only in the frame the key is pressed, so a key already held must be
    /// released and pressed again.
    /// </summary>
    public override bool keepWaiting => !Input.GetKeyDown(keyCode);
}

/// <summary>
/// 1프레임만 동작합니다.
/// </summary>
public sealed class WaitForKeyUp : WaitForInput
{
    public WaitForKeyUp(KeyCode keyCode) : base(keyCode) { }

    public override bool keepWaiting => !Input.GetKeyUp(keyCode);
}

/// <summary>
/// 키 입력이 누른 상태이면 계속 동작합니다.
/// </summary>
public sealed class WaitForKey : WaitForInput
{
    public WaitForKey(KeyCode keyCode) : base(keyCode) { }

    /// <summary>
    /// GetKey is true in every frame the key is held, so a key already down ends the wait at once.
    /// </summary>
    public override bool keepWaiting => !Input.GetKey(keyCode);
}
