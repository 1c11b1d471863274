/*
 * When a collider tagged Pickup enters the 2D trigger, calls PickedUp on its Pickup component if
 * it has one, then returns the object to the pool.
 */
using UnityEngine;
using uFrame.Kernel;
using uFrame.MVVM;

public class Collection : uFrameComponent
{
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("Pickup"))
        {
            Pickup content = collider.GetComponent<Pickup>();
            if(content != null)
            {
                content.PickedUp();
            }

            ObjectPoolController.Destroy(collider.gameObject);
        }
    }

}
