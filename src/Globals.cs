/*
 * Holds the default kernel scene name in a static field, which can be changed at runtime.
 */
using UnityEngine;
using uFrame.Kernel;

public class Globals
{
    public static string DefaultKernelSceneName = "KernelScene";
}
