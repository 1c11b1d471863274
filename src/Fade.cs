using UnityEngine;

/// <summary>
/// The fade effect a tile can hold. No script calls a member of it.
/// </summary>
public class Fade : MonoBehaviour
{
}
