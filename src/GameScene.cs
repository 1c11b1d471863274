using System.Collections;
using uFrame.Kernel;
using UniRx;

/// <summary>
/// The round. It begins after the fade-in, adds up the points, and the first death, time-out or
/// out-of-bounds ends it on the game-over screen.
/// </summary>
public class GameScene : BaseScene
{
    public int Score;
    private bool _roundOver;

    protected override void Awake()
    {
        base.Awake();
        OnEvent<TileDestroyedEvent>().Subscribe(evt => Score += evt.PointValue).DisposeWith(this);
        OnEvent<CollectablePickedUpEvent>().Subscribe(evt => Score += evt.PointValue).DisposeWith(this);
        OnEvent<PlayerKilledEvent>().Subscribe(evt => EndRound(evt.DamageType)).DisposeWith(this);
        OnEvent<TimesUpEvent>().Subscribe(evt => EndRound(DamageType.OutOfTime)).DisposeWith(this);
        OnEvent<PlayerOutOfBoundsEvent>().Subscribe(evt => EndRound(DamageType.OutOfBounds)).DisposeWith(this);
    }

    protected override IEnumerator OnSceneLoaded(SceneLoaderEvent evt)
    {
        yield return StartCoroutine(base.OnSceneLoaded(evt));
        Publish(new BeginGameEvent());
    }

    private void EndRound(DamageType deathType)
    {
        // Only the first ending counts.
        if (_roundOver) return;
        _roundOver = true;
        Publish(new GameOverEvent());
        StartCoroutine(LoadGameOverScene(deathType));
    }

    private IEnumerator LoadGameOverScene(DamageType deathType)
    {
        yield return StartCoroutine(FadeOut(0.5f));
        var settings = new GameOverSettings() { Score = Score, deathType = deathType };
        Publish(new LoadSceneCommand() { SceneName = "GameOverScene", Settings = settings });
    }
}
