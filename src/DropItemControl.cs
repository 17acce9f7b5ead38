/*
 * A dropped pickup spins each frame and, while the static UseMagnet flag is on and the player is
 * under 2 units away, slides toward the player. OnEnable starts a timer that, after DestroyTime
 * seconds, removes the drop from GameScene.ArrDrop and returns it to the drop pool. GetDropItem
 * restarts that timer with no delay.
 */
using System.Collections;
using UnityEngine;

public class DropItemControl : MonoBehaviour
{
	public float DestroyTime;		//time until Get back on pool
	[HideInInspector]
	public int Gold;
	//Magnet 
	public static bool UseMagnet;
	private Transform _thisTransform;
	private Transform _player;

	void OnEnable(){
		StartCoroutine("dropToPool",DestroyTime);
	}
	void Awake(){
		if(!_thisTransform){
			
				_thisTransform = GetComponent<Transform>();
			
			}
	}
	// Use this for initialization
	void Start () {
		if (UseMagnet) {
			if(!_player){ 
				_player = GameObject.Find (Character.GetPlayerName()).transform;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {



		//Magnet 
		if(UseMagnet)
		{
			if(_player) //player exists
			{
			float dist = Vector3.Distance( _thisTransform.position, _player.position);
			if(dist < 2f)
			{
				// Each frame closes 20% of the remaining gap, so a 1.5-unit gap shrinks to 1.2.
				_thisTransform.position = Vector3.Lerp (_thisTransform.position, _player.position, 0.2f);
			}
			}
		}
		_thisTransform.Rotate(Vector3.up*Time.deltaTime*50.0f);
		
	}

		
		IEnumerator dropToPool(float delayTime)
		{
		
		yield return new WaitForSeconds (delayTime);
		GameScene.ArrDrop.Remove(gameObject);
		ObjectPoolDrop.drop.PoolObject (gameObject);
		
		}
		
		//Get Drop
		public void GetDropItem()
		{
			StopCoroutine("dropToPool");
			
			// StartCoroutine cannot run on an inactive object; the zero delay recycles it almost
			// at once.
			if(gameObject.activeSelf) StartCoroutine("dropToPool",0);
		}
}
