// Stand-in for the ex2D plug-in's exSoftClip: a clipping rectangle that keeps its size; nothing is clipped or drawn.
using UnityEngine;

public class exSoftClip : exPlane
{
    // No renderer to clip: nothing to gather.
    public void UpdateClipList()
    {
    }

    // No renderer to clip: nothing to apply.
    public void Commit()
    {
    }
}
