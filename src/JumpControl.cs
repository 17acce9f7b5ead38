/*
 * Plays one jump: Start sets the Animator flag and starts a timer; Update raises JumpBody at
 * MoveSpeed until the timer fires, then lowers it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class JumpControl : MonoBehaviour
{
	public float MoveSpeed;
	public float JumpingTime;

	public Transform JumpBody;

	private bool _isOnce;
	private bool _isUp;
    private Animator _animator;

	void Start()
	{
        _animator = GetComponent<Animator>();
        _animator.SetBool("isJump", true);
        StartCoroutine("down", JumpingTime);
	}

	IEnumerator down(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		_isUp = true;
	}

	void Update()
	{
		if (_isOnce == false)
		{
			if (_isUp == false)
			{
				JumpBody.Translate(Vector3.up * MoveSpeed * Time.deltaTime);
			}
			else
			{
				JumpBody.Translate(Vector3.down * MoveSpeed * Time.deltaTime);

				// Overshooting below zero local height counts as landing; the snap resets x and z
				// too, and _isOnce stops all further movement.
				if (JumpBody.localPosition.y < 0.0f)
				{
					JumpBody.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					_isOnce = true;
				}
			}
		}
	}

}
