/*
 * Records blocking between parts in both directions: each handler lists the parts it blocks and
 * the parts blocking it. EnforceBlock and CeaseBlock update both handlers together, and a part is
 * blocked while any other part still blocks it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class PartInteractionHandler
{
    [SerializeField]
    private Part _me;
    [SerializeField]
    private List<Part> _blockedByMe;
    [SerializeField]
    private List<Part> _blockingMe;

    public PartInteractionHandler(Part part)
    {
        _me = part;
        _blockedByMe = new List<Part>();
        _blockingMe = new List<Part>();
    }

    /// <summary>
    /// Calling this twice for one part records two entries, and each one needs its own CeaseBlock,
    /// since Remove drops one entry at a time.
    /// </summary>
    public void EnforceBlock(Part onPart)
    {
        _blockedByMe.Add(onPart);
        onPart._partInteractionHandler._blockingMe.Add(_me);
    }

    public void CeaseBlock(Part onPart)
    {
        onPart._partInteractionHandler._blockingMe.Remove(_me);
        _blockedByMe.Remove(onPart);
    }

    /// <summary>
    /// Releases only the blocks this part imposes; parts blocking this one still do.
    /// </summary>
    public void CeaseAllBlocks()
    {
        for (int i = 0; i < _blockedByMe.Count; i++)
            _blockedByMe[i]._partInteractionHandler._blockingMe.Remove(_me);

        _blockedByMe.Clear();
    }

    public bool IsInteractionBlocked()
    {
        return _blockingMe.Count > 0;
    }
}
