/*
 * Each time the object is enabled, one spike variant is shown at random. Any IDamageable that
 * enters the trigger takes _damage as Spikes damage and plays a sound.
 */
using UnityEngine;

public class Spikes : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _spikes;

    [SerializeField]
    private float _damage = 5f;

    private void OnEnable()
    {
        // The integer Range excludes the upper bound, so the index always falls between 0 and
        // Length - 1.
        var rand = Random.Range(0, _spikes.Length);
        for (int i = 0; i < _spikes.Length; i++)
        {
            _spikes[i].SetActive(false);
        }
        _spikes[rand].SetActive(true);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        var mbs = other.gameObject.GetComponents<MonoBehaviour>();
        foreach (var mb in mbs)
        {
            if (mb is IDamageable)
            {
                // The sound plays once for each IDamageable component on the object.
                AudioController.Play("kill_spikes");
                var damageable = (IDamageable)mb;
                damageable.Damage(_damage, DamageType.Spikes);
            }
        }
    }
}
