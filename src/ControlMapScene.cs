/*
 * Scene for the control-mapping screen; all of its behaviour comes from BaseScene.
 */
using UnityEngine;
using Rewired;
using uFrame.Kernel;

public class ControlMapScene : BaseScene
{

}
