/*
 * Publishes ControlMapperDisabledEvent and logs a message every time the component is disabled.
 */
using UnityEngine;
using uFrame.Kernel;
using uFrame.MVVM;

public class DisableEventSender : uFrameComponent
{
    private void OnDisable()
    {
        this.Publish(new ControlMapperDisabledEvent());

        Debug.Log("DISABLED");
    }
}
