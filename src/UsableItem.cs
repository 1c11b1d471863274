/*
 * Contract for items used with a facing direction and a second direction, reporting a bool
 * outcome.
 */
using UnityEngine;

public interface UsableItem
{
  bool Use(Vector2 facingDirection, Vector2 secondaryDirection);
}
