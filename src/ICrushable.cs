/*
 * Contract for objects that react to being crushed, given no amount, source or damage type.
 */
using UnityEngine;

public interface ICrushable
{
	void Crush();
}
