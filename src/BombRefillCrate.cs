/*
 * When destroyed, publishes a bombs-refilled event, then runs the base crate teardown.
 */
using UnityEngine;
using uFrame.Kernel;
using uFrame.MVVM;

public class BombRefillCrate : Crate
{

    protected override void DestroyTile()
    {
        this.Publish(new BombsRefilledEvent());
        base.DestroyTile();
    }
}
