/*
 * Event classes sent and received through the kernel. Many are empty signals. The rest carry the
 * score, time, position or damage type that their handlers need.
 */
using UnityEngine;

public class BeginGameEvent
{
}

public class BombsRefilledEvent
{
}

public class BonusTimeCollectedEvent
{
    public float BonusTime;
}

public class CameraFadeEvent
{
    public enum CameraFadeType
    {
        /// <summary>
        /// FadeIn is the first member and therefore the default, so an event created without a Type
        /// fades in.
        /// </summary>
        FadeIn,
        FadeOut
    }

    public CameraFadeType Type;
    public float Duration;
}

public class CollectablePickedUpEvent
{
    public int PointValue;
}
public class ControlMapperDisabledEvent
{
}

public class ControlMapperEnabledEvent
{
}

public class DestructiveForceEvent
{
    public Vector3 Position;
    public int Range;
}

public class EndGameChestDestroyed
{
}

public class GameLoadedEvent
{
}

public class GameOverEvent
{
}

public class MultiplierCollectedEvent
{
    /// <summary>
    /// Defaults to 2 unless the publisher sets it.
    /// </summary>
    public int Value = 2;
}

public class PlayerKilledEvent
{
    public DamageType DamageType;
}

public class PlayerOutOfBoundsEvent
{
}

public class SubmitScoreEvent
{
    public int score;
    public DamageType damageType;

}
public class TileDestroyedEvent
{
    public int X;
    public int Y;
    /// <summary>
    /// Stays 0 unless set, as happens when Crate.SetTileXY publishes.
    /// </summary>
    public int PointValue;
}

public class TimesUpEvent
{
}
