/*
 * Enemy object pool that registers itself in the static enemy field on Awake. Start retextures
 * each prefab for the current stage, whose number is appended to the texture paths, then fills one
 * list per prefab with clones. GetObjectForType takes an object from the base pool and, unless
 * onlyPooled is set, overwrites a servant's or boss's combat stats. These come from the
 * Character.EnemyStats or Character.BossStats row for its type, scaled by EnemyLevel and the map
 * index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Object pool for enemy
/// </summary>
public class ObjectPoolEnemy : ObjectPool
{
	public static ObjectPoolEnemy enemy;

	protected override void Awake()
	{
		enemy = this;
	}
		
	protected override void Start()
	{
		// Create a new GameObject that we will use as the parent for our GameObjects
		containerObject = new GameObject(name + "Pooled");

		// Then initialize our two Lists.
		// One holds the actual list of pooled objects, the other holds a sub-list of the types we need.
		pooledObjects = new List<GameObject>[objectPrefabs.Length];
		
		// Current stage
		int nStage = (int)Character.Map;

		int index = 0;
		
		foreach (GameObject objectPrefab in objectPrefabs)
		{
			// Make a new list for this type
			pooledObjects[index] = new List<GameObject>();

			// The textures are set on the prefab itself before cloning, so the clones made below
			// show the stage's look.
			ServantControl ctrlTmp = objectPrefab.GetComponent<ServantControl>();
			if(ctrlTmp){
				if( ctrlTmp.Type == Character.eEnemy.skel ){
					Texture texTmp = (Texture)Resources.Load("_enemy/_texture/skels"+nStage); //STAGE
					objectPrefab.transform.Find("Skeletonl_base").renderer.material.mainTexture = texTmp;
				}else if( ctrlTmp.Type == Character.eEnemy.skelSolider ){
					//1st layer
					Texture texTmp = (Texture)Resources.Load("_enemy/_texture/skel_solider"+nStage);
					objectPrefab.transform.Find("m_a").renderer.material.mainTexture = texTmp;
					
					//glass
					Transform transEnemy = objectPrefab.transform.Find("bodies/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head/glass");
					// The glass child is shown, with this stage's skel_doctor texture, only on the
					// ceme and fire maps and is hidden on every other map.
					if( Character.Map == Character.eMap.ceme || Character.Map == Character.eMap.fire ){
						transEnemy.gameObject.SetActive( true );

						//reuse skel_doctor

						texTmp = (Texture)Resources.Load("_enemy/_texture/skel_doctor"+nStage);
						transEnemy.renderer.material.mainTexture = texTmp;
					}else{
						transEnemy.gameObject.SetActive( false );
					}
				}else if( ctrlTmp.Type == Character.eEnemy.skelWarrior ){
					// Warriors retexture the body first, then the helmet, shield and sword, which
					// all use the skels_war_wea texture.
					Texture texTmp = (Texture)Resources.Load("_enemy/_texture/skels_war"+nStage);
					objectPrefab.transform.Find("Skeletonl_base").renderer.material.mainTexture = texTmp;
					
					texTmp = (Texture)Resources.Load("_enemy/_texture/skels_war_wea"+nStage);
					objectPrefab.transform.Find("helmet").renderer.material.mainTexture = texTmp;

					texTmp = (Texture)Resources.Load("_enemy/_texture/skels_war_wea"+nStage);
					Transform transEnemy = objectPrefab.transform.Find("Character1_Reference/Character1_Hips/Character1_Spine/Character1_Spine1/Character1_LeftShoulder/Character1_LeftArm/Character1_LeftForeArm/Character1_LeftHand/shield");
					transEnemy.renderer.material.mainTexture = texTmp;

					transEnemy = objectPrefab.transform.Find("Character1_Reference/Character1_Hips/Character1_Spine/Character1_Spine1/Character1_RightShoulder/Character1_RightArm/Character1_RightForeArm/Character1_RightHand/sword");
					transEnemy.renderer.material.mainTexture = texTmp;
					
				}

			}
			
			// Now loop through as many times as we need this type
			int maxLoop;
			// amountToBuffer is matched to prefabs by position, and prefabs beyond its length get
			// defaultBufferAmount clones.
			if (index < amountToBuffer.Length)
				maxLoop = amountToBuffer[index];
			else
				maxLoop = defaultBufferAmount;
			for (int i = 0; i < maxLoop; i++)
			{
				GameObject newObject = Instantiate(objectPrefab) as GameObject;
				
				// Change the name of the object to remove the word "(Clone)"
				// so we can find it properly in GetObjectForType
				newObject.name = objectPrefab.name;
				
				// Add it to the pool
				PoolObject(newObject);
			}
			
			index++;
		}
	}
	
	public override GameObject GetObjectForType(string objectType, Vector3 position, Quaternion rotation, bool onlyPooled)
	{
		GameObject obj = base.GetObjectForType( objectType, position, rotation, onlyPooled );
		
		if( !onlyPooled ){
			ServantControl servant = obj.GetComponent<ServantControl>();
			if(servant){
				// The type's appearance number picks the stats row, whose columns are read as 0
				// range, 1 damage, 3 speed, 4 health, 5 score, 7 gold and 8 xp.
				int enemyOrder = Character.GetEnemyAppearNum( servant.Type );
				
				float mindmg	= Character.EnemyStats[ enemyOrder, 1 ];
				float range		= Character.EnemyStats[ enemyOrder, 0 ];
				float health	= Character.EnemyStats[ enemyOrder, 4 ];
				float speed		= Character.EnemyStats[ enemyOrder, 3 ];
				int	  score		= (int)Character.EnemyStats[ enemyOrder, 5 ];
				int   gold		= (int)Character.EnemyStats[ enemyOrder, 7 ];
				float xpstat	= Character.EnemyStats[ enemyOrder, 8 ];

				
				//arcade's dmg stat up
				if( Character.GameMode == Character.eGameMode.arcade ){
					// Arcade adds 30 percentage points times (EnemyLevel minus the map index):
					// with damage 10, EnemyLevel 2 and map 1, stageFactor is 30 and the result is
					// 10 + 10 * (50 + 30) / 100 = 18.
					int stageFactor = 30 * (Character.EnemyLevel - (int)Character.Map);

					servant.AttackDamage = mindmg + (mindmg * ((Character.EnemyLevel * 25) + stageFactor) / 100);
				}else{
					// Other modes add only 25 percent per level, so the same numbers give 10 + 10
					// * 50 / 100 = 15.
					servant.AttackDamage = mindmg + (mindmg * (Character.EnemyLevel * 25f) / 100);
				}

				// Each level also adds 0.1 range, 50 health, 0.2 speed, 2 gold and 0.3 xp.
				servant.AttackRange = range + Character.EnemyLevel * 0.1f;
				servant.ConstHealth = health + Character.EnemyLevel * 50;
				servant.ConstMoveSpeed = speed + Character.EnemyLevel * 0.2f;
				// Score grows by half per level and then by 10 percent per map index, truncated:
				// score 100, level 2 and map 1 give (100 + 100) * 1.1 = 220.
				servant.AddScore = (int)((score + (score * Character.EnemyLevel * 0.5f)) * ((int)Character.Map * 0.1f + 1f));
				servant.Gold = gold + Character.EnemyLevel * 2;
				servant.Xp = xpstat + Character.EnemyLevel * 0.3f;	

			}else{
				BossControl boss = obj.GetComponent<BossControl>();
				if(boss){
					// Bosses are scaled with the same formulas, reading Character.BossStats
					// instead.
					int enemyOrder = Character.GetEnemyAppearNum( boss.Type );

					float mindmg	= Character.BossStats[ enemyOrder, 1 ];
					float range		= Character.BossStats[ enemyOrder, 0 ];
					float health	= Character.BossStats[ enemyOrder, 4 ];
					float speed		= Character.BossStats[ enemyOrder, 3 ];
					int	  score		= (int)Character.BossStats[ enemyOrder, 5 ];
					int   gold		= (int)Character.BossStats[ enemyOrder, 7 ];
					float xpstat	= Character.BossStats[ enemyOrder, 8 ];

					
					//arcade's dmg stat up
					if( Character.GameMode == Character.eGameMode.arcade ){
						int stageFactor = 30 * (Character.EnemyLevel - (int)Character.Map);
						
						boss.AttackDamage = mindmg + (mindmg * ((Character.EnemyLevel * 25) + stageFactor) / 100);
					}else{
						boss.AttackDamage = mindmg + (mindmg * (Character.EnemyLevel * 25f) / 100);
					}
						
						boss.AttackRange = range + Character.EnemyLevel * 0.1f;
						boss.ConstHealth = health + Character.EnemyLevel * 50;
						boss.ConstMoveSpeed = speed + Character.EnemyLevel * 0.2f;
						boss.AddScore = (int)((score + (score * Character.EnemyLevel * 0.5f)) * ((int)Character.Map * 0.1f + 1f));
						boss.Gold = gold + Character.EnemyLevel * 2;
						boss.Xp = xpstat + Character.EnemyLevel * 0.3f;	
				}
			}
		}
		
		// The object is returned whether or not it carries a servant or boss component.
		return obj;
	}
}
