using UnityEngine;
using System.Collections;

/// <summary>
/// camera lock on player
/// </summary>
public class CameraControl : MonoBehaviour{
	public static Transform NguiAnchorCenter;
	
	public Transform FollowTarget;
	
	private bool _isWave;
	private bool _isWaveFlag;
	private float _WavePassTime;
		
	private Transform thisTransform;

	// Use this for initialization
	void Start ()
	{
		NguiAnchorCenter = GameObject.Find( "UI Root (2D)/Camera/Panel/AnchorCenter" ).transform;

		thisTransform = transform;
		// Only the object named CameraPivot finds the player itself. Others need FollowTarget
		// assigned.
		if (thisTransform.name == "CameraPivot") {//any "if" stmt but be heaver when calling many times
			FollowTarget = GameObject.Find (Character.GetPlayerName()).transform;
		}
	}
	
	
	// LateUpdate is called once per frame not like Update.  after all Update()-Function has finished processing
	void LateUpdate ()
	{
		if(!FollowTarget)
			return;
		
		// Exact compare: only timeScale 0.2 tweens. Otherwise the camera snaps to the target's x
		// and z at height 0.
		if( Time.timeScale == 0.2f ){
			WBUtil.SetMoveTweenObj( thisTransform, FollowTarget, .35f );
		}else{
			thisTransform.position = new Vector3 (FollowTarget.position.x, 0, FollowTarget.position.z);

		}

		Vector3 vTmp = thisTransform.position;

		//for boss roar wave
		if (_isWave) {
			// Every 0.02 s the x offset flips between +0.1 and -0.1. It shows on that frame only,
			// since following resets the position.
			if (_WavePassTime >= 0.02f) {
				if (!_isWaveFlag) {
					vTmp.x += 0.1f;
				} else {
					vTmp.x -= 0.1f;
				}
				_isWaveFlag = !_isWaveFlag;

				_WavePassTime = 0f;
			} else {
				_WavePassTime += Time.deltaTime;
			}
		}

		if (_isWave) {
			thisTransform.position = vTmp;
		}
	}
	

	public void PlayWave( float duration ){
		// Restarting resets the duration instead of stacking.
		StopCoroutine ("startWave");
		StartCoroutine( "startWave", duration );
	}

	private IEnumerator startWave( float delayTime ){
		_isWave = true;
		yield return new WaitForSeconds( delayTime );
		_isWave = false;
	}
}
