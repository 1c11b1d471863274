/*
 * Tile that falls when nothing supports it. While resting, each frame casts a short ray down to
 * check for support. While falling, it speeds up under gravity, crushes any ICrushable it meets at
 * its edges or centre, and either moves down or snaps to a whole y on landing. After landing, a
 * fall of at least _maxFallDistance triggers MaximumFallExceeded, which subclasses override.
 */
using System.Collections;
using UnityEngine;

public class Crate : Tile
{
    public float _fallSpeed = 0;
    public LayerMask layermask;
    protected bool _falling;
    protected float _totalFallDistance;
    [SerializeField]
    protected float _maxFallDistance = 1.9f;
    /// <summary>
    /// The two edge rays start 0.28 units left and right of the centre.
    /// </summary>
    protected Vector3[] rayOffsets = new [] { Vector3.right * -0.28f, Vector3.right * 0.28f };

    protected override IEnumerator Start()
    {
        // Tile's reset runs first, then the fall state is cleared so a pooled crate starts at
        // rest.
        yield return StartCoroutine(base.Start());
        _fallSpeed = 0f;
        _falling = false;
        _totalFallDistance = 0;
        _sprite.transform.localScale = Vector3.one;
    }

    protected virtual void Update()
    {
        if (!_falling)
        {

            var hits = Physics2D.RaycastAll(transform.position, -Vector2.up, 1 - 0.375f, layermask);
            // The ray reaches 0.625 units. A single hit is taken as the crate's own collider,
            // meaning nothing is underneath.
            if (hits.Length <= 1)
            {
                _falling = true;
                _ignoreDamage = true;
            }
            return;
        }

        // The speed is negative and grows each frame. fallStep is this frame's step as a
        // positive distance.
        _fallSpeed += Physics2D.gravity.y * Time.deltaTime;
        // For example, with gravity -9.81 and a 0.02 s frame, the speed after the first frame is
        // -0.196, giving a step of about 0.0039 units.
        var fallStep = Mathf.Abs(_fallSpeed * Time.deltaTime);
        for (int x = 0; x < rayOffsets.Length; x++)
        {
            // A length of 0.5 + fallStep reaches from the centre to the crate's bottom plus this
            // frame's movement.
            var edgeHits = Physics2D.RaycastAll(transform.position + rayOffsets[x], -Vector2.up, (0.5f + fallStep), layermask);
            if (edgeHits.Length > 1)
            {
                foreach (var edgeHit in edgeHits)
                {
                    if (edgeHit.collider.gameObject != gameObject)
                    {
                        Crush(edgeHit.collider.gameObject);
                    }
                }
            }
        }

        var centreHits = Physics2D.RaycastAll(transform.position, -Vector2.up, (0.5f + fallStep), layermask);
        if (centreHits.Length <= 1) transform.position += Vector3.down * fallStep;
        else
        {
            foreach (var item in centreHits)
            {
                if (item.collider.gameObject != gameObject)
                {
                    Crush(item.collider.gameObject);
                    // The step is shortened to the gap under the crate. For a hit at distance
                    // 0.53, the crate moves 0.03, then y is rounded to keep it on the grid.
                    fallStep = item.distance - 0.5f;
                    var position = transform.position + Vector3.down * fallStep;
                    position.y = Mathf.Round(position.y);
                    transform.position = position;
                    _ignoreDamage = false;
                    _falling = false;
                    _fallSpeed = 0f;
                }
            }
        }

        _totalFallDistance += fallStep;
        // Once landed, the distance fallen is checked and then reset. Falling about two units (≥
        // 1.9) triggers the handler; a one-unit drop does not.
        if (!_falling)
        {
            if (_totalFallDistance >= _maxFallDistance)
            {
                MaximumFallExceeded();
            }
            _totalFallDistance = 0;
        }
    }

    public override void SetTileXY(int X, int Y)
    {
        base.SetTileXY(X, Y);
        // Publishes a TileDestroyedEvent for the new coordinates, with PointValue left at 0.
        var evt = new TileDestroyedEvent();
        evt.X = x;
        evt.Y = y;
        Publish(evt);
    }

    public virtual void MaximumFallExceeded()
    {
        Debug.LogWarning("Maximum fall exceeded " + gameObject.name + " : " + _totalFallDistance);
    }

    public void Crush(GameObject gameObjectToCrush)
    {
        // Every ICrushable component on the object is crushed.
        var mbs = gameObjectToCrush.GetComponents<MonoBehaviour>();
        foreach (var mb in mbs)
        {
            if (mb is ICrushable)
            {
                var crushable = (ICrushable)mb;
                crushable.Crush();
            }
        }
    }
}
