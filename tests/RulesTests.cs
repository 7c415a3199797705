/*
 * Runs unit checks, with no scene, on three small rule holders: a lock keyed by a string, a
 * size-capped stack, and TrainSetManager's registry of parts grouped into sets.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void LockIsHeldByOneKeyAndOnlyThatKeyOpensIt()
    {
        // The first key takes the lock and later keys fail. Unlocking with the wrong key does
        // nothing, while ForceUnlock releases the lock whichever key holds it.
        Lock interactionLock = new Lock();
        Assert.True(interactionLock.TryLock("drag"));
        Assert.False(interactionLock.TryLock("zoom"));
        Assert.True(interactionLock.IsLockedBy("drag"));
        interactionLock.Unlock("zoom");
        Assert.False(interactionLock.IsOpen);
        interactionLock.Unlock("drag");
        Assert.True(interactionLock.IsOpen);
        interactionLock.TryLock("zoom");
        interactionLock.ForceUnlock();
        Assert.True(interactionLock.IsOpen);
    }

    [Fact]
    public void LimitedStackKeepsTheNewestItems()
    {
        // With a capacity of 3, pushing 1 to 5 drops 1 and 2. Enumeration goes newest first as 5,
        // 4, 3, and one Pop leaves a count of 2.
        LimitedStack<int> stack = new LimitedStack<int>(3);
        for (int i = 1; i <= 5; i++)
        {
            stack.Push(i);
        }
        Assert.Equal(new[] { 5, 4, 3 }, stack);
        Assert.Equal(5, stack.Pop());
        Assert.Equal(2, stack.Count);
    }

    [Fact]
    public void TrainSetsHoldEachPartOnce()
    {
        // Reset clears static state left over from earlier tests before any sets are registered.
        PlayerLoop.Reset();
        Part loco = new GameObject("loco").AddComponent<Part>();
        Part wagon = new GameObject("wagon").AddComponent<Part>();
        Part car = new GameObject("car").AddComponent<Part>();
        TrainSetManager.RegisterTrainSet(new[] { loco });
        // Once a second set names loco and wagon, the two share a set whose first part is loco,
        // while car stays in a set of its own.
        TrainSetManager.RegisterTrainSet(new[] { loco, wagon });
        TrainSetManager.RegisterTrainSet(new[] { car });

        Assert.True(TrainSetManager.ArePartOfSameSet(loco, wagon));
        Assert.False(TrainSetManager.ArePartOfSameSet(loco, car));
        Assert.Equal(loco, TrainSetManager.GetFirstInSetContaining(wagon));

        // Unregistering removes only the listed parts. Car is unregistered at the end so the
        // static registry is empty for other tests.
        TrainSetManager.UnregisterTrainSet(new[] { wagon });
        Assert.Equal(new[] { loco }, TrainSetManager.GetSetContaining(loco));
        TrainSetManager.UnregisterTrainSet(new[] { loco });
        Assert.False(TrainSetManager.IsPartOfSet(loco));
        Assert.True(TrainSetManager.IsPartOfSet(car));
        TrainSetManager.UnregisterTrainSet(new[] { car });
    }
}
