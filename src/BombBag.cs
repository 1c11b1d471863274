/*
 * Player item that throws pooled bombs from a limited stock. Each BombsRefilledEvent adds one
 * bomb, up to maxBombs. Each successful Use spends one bomb and updates the text counter.
 */
using UnityEngine;
using uFrame.Kernel;
using UniRx;

public class BombBag : uFrameComponent, UsableItem
{

    int currentBombs = 0;
    public int maxBombs = 5;
    public GameObject bombPrefab;
    public float range = 2;
    [SerializeField]
    private tk2dTextMesh _bombCountDisplay;
    public float fuse = 1;

    public float throwingForce = 10;

    private void Awake()
    {
        this.OnEvent<BombsRefilledEvent>().Subscribe(evt =>
        {
            // Adds one bomb per event, capped at the maximum: 4 becomes 5, and 5 stays 5.
            currentBombs = Mathf.Min(currentBombs + 1, maxBombs);
            UpdateBombCountDisplay();
        }).DisposeWith(this);
        currentBombs = maxBombs;
    }

    public bool Use(Vector2 facingDirection, Vector2 secondaryDirection)
    {
        // Returns false when the stock is empty, so the caller knows nothing was used.
        if (currentBombs == 0) return false;

        GameObject go = ObjectPoolController.Instantiate(bombPrefab, transform.position, Quaternion.identity);
        var bomb = go.GetComponent<Bomb>();
        bomb.range = range;
        bomb.fuse = fuse;
        AudioController.Play("bomb_throw");
        // Aiming exactly down drops the bomb in place. Otherwise it is thrown up and forward:
        // facing (1,0) with force 10 gives an impulse of (10,10).
        if (secondaryDirection == -Vector2.up)
        {
            bomb.StartCoroutine(bomb.Throw(Vector2.zero));
        }
        else bomb.StartCoroutine(bomb.Throw((facingDirection + Vector2.up) * throwingForce));


        currentBombs--;
        UpdateBombCountDisplay();
        return true;
    }

    void UpdateBombCountDisplay()
    {
        _bombCountDisplay.text = currentBombs.ToString();
        _bombCountDisplay.Commit();

    }
}
