/*
 * Waits _delay seconds after Start, then returns its own object to the object pool instead of
 * destroying it directly.
 */
using UnityEngine;
using System.Collections;
public class DestroyAfterDelay : MonoBehaviour
{
    [SerializeField]
    private float _delay;
    private void Start()
    {
        StartCoroutine(_DestroyAfterDelay());
    }

    private IEnumerator _DestroyAfterDelay()
    {
        yield return new WaitForSeconds(_delay);
        ObjectPoolController.Destroy(gameObject);
    }
}
