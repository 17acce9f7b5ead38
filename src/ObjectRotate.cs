using UnityEngine;

/// <summary>
/// Spins its transform while enabled (the glow behind the dungeon reward box).
/// </summary>
public class ObjectRotate : MonoBehaviour
{
	// Degrees per second around each local axis; a UI sprite turns around z.
	public Vector3 Speed = new Vector3(0f, 0f, -90f);

	void Update()
	{
		transform.Rotate(Speed * Time.deltaTime);
	}
}
