/*
 * Read-only input source offering a jump flag plus horizontal and vertical float axes for a motor
 * to poll.
 */
using UnityEngine;

public interface MotorInput
{
	bool Jump { get; }
	float HorizontalInput { get; }
	float VerticalInput { get; }
}
