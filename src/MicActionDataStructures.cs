/*
 * Holds plain data for actions. MicActionMove keeps a start and end position, a faster flag, and a
 * duration that is 2.5 unless the four-argument constructor sets it. The other two classes carry
 * no fields.
 */
using UnityEngine;

public class MicActionMove
{
    public Vector3 startPos;
    public Vector3 endPos;
    public bool faster;
    public float duration = 2.5f;
    public MicActionMove(Vector3 start, Vector3 end)
    {
        startPos = start;
        endPos = end;
    }

    public MicActionMove(Vector3 start, Vector3 end, float duration, bool fast)
    {
        startPos = start;
        endPos = end;
        this.duration = duration;
        this.faster = fast;
    }
}

public class MicActionJump
{
}

public class MicActionNothing
{
}
