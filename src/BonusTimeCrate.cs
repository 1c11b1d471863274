/*
 * When destroyed, publishes an event carrying bonusTime, then runs the base crate teardown.
 */
using UnityEngine;
using uFrame.Kernel;
using uFrame.MVVM;


public class BonusTimeCrate : Crate
{
    /// <summary>
    /// Seconds added to the remaining time of anything handling the event.
    /// </summary>
    public float bonusTime = 3;

    protected override void DestroyTile()
    {
        BonusTimeCollectedEvent evt = new BonusTimeCollectedEvent();
        evt.BonusTime = bonusTime;
        this.Publish(evt);

        base.DestroyTile();
    }
}
