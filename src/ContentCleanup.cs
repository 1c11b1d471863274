/*
 * Returns every object that enters its 2D trigger to the object pool, with no tag check.
 */
using UnityEngine;
using uFrame.Kernel;
using uFrame.MVVM;

public class ContentCleanup : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collider)
    {
        ObjectPoolController.Destroy(collider.gameObject);
    }
}
