using uFrame.Kernel;

/// <summary>
/// A collectable. Collection calls PickedUp when it takes it, and listeners award its PointValue.
/// </summary>
public class Pickup : uFrameComponent
{
    public int PointValue;

    public void PickedUp()
    {
        Publish(new CollectablePickedUpEvent() { PointValue = PointValue });
    }
}
