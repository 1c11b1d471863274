/*
 * Contract for objects carrying integer X and Y coordinates that callers can both read and
 * reassign.
 */
using UnityEngine;

public interface ITile
{
	int X { get; set; }
	int Y { get; set; }
}
