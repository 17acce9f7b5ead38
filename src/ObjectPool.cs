using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps inactive copies of its prefabs and hands them out again. Objects are matched to their
/// prefab by name, so every copy carries its prefab's name without "(Clone)".
/// </summary>
public class ObjectPool : MonoBehaviour
{
	public GameObject[] objectPrefabs;
	public List<GameObject>[] pooledObjects;
	// Copies made at Start per prefab, matched by index; prefabs past its end get defaultBufferAmount.
	public int[] amountToBuffer;
	public int defaultBufferAmount = 3;

	// Parent of the pooled (inactive) copies.
	protected GameObject containerObject;

	// Each subclass's Awake makes it the shared instance.
	protected virtual void Awake() { }

	protected virtual void Start()
	{
		containerObject = new GameObject(name + "Pooled");

		pooledObjects = new List<GameObject>[objectPrefabs.Length];
		for (int index = 0; index < objectPrefabs.Length; index++)
		{
			pooledObjects[index] = new List<GameObject>();

			int maxLoop;
			if (index < amountToBuffer.Length)
				maxLoop = amountToBuffer[index];
			else
				maxLoop = defaultBufferAmount;
			for (int i = 0; i < maxLoop; i++)
			{
				GameObject newObject = Instantiate(objectPrefabs[index]) as GameObject;
				newObject.name = objectPrefabs[index].name;
				PoolObject(newObject);
			}
		}
	}

	/// <summary>
	/// A pooled copy of the prefab named objectType, placed and activated. With none left it makes a
	/// new one, unless onlyPooled, which gives null.
	/// </summary>
	public virtual GameObject GetObjectForType(string objectType, Vector3 position, Quaternion rotation, bool onlyPooled)
	{
		for (int i = 0; i < objectPrefabs.Length; i++)
		{
			if (objectPrefabs[i].name != objectType)
				continue;

			if (pooledObjects[i].Count > 0)
			{
				GameObject pooledObject = pooledObjects[i][0];
				pooledObjects[i].RemoveAt(0);
				pooledObject.transform.parent = null;
				// Placed before activation, so OnEnable already sees the new position.
				pooledObject.transform.position = position;
				pooledObject.transform.rotation = rotation;
				pooledObject.SetActive(true);
				return pooledObject;
			}
			if (!onlyPooled)
			{
				GameObject newObject = Instantiate(objectPrefabs[i], position, rotation) as GameObject;
				newObject.name = objectPrefabs[i].name;
				return newObject;
			}
			break;
		}
		return null;
	}

	/// <summary>
	/// Deactivates obj and keeps it for reuse; an object of no prefab of this pool is left alone.
	/// </summary>
	public void PoolObject(GameObject obj)
	{
		for (int i = 0; i < objectPrefabs.Length; i++)
		{
			if (objectPrefabs[i].name == obj.name)
			{
				obj.SetActive(false);
				obj.transform.parent = containerObject.transform;
				pooledObjects[i].Add(obj);
				return;
			}
		}
	}

	/// <summary>
	/// Destroys every copy waiting in the pool; objects in use stay and can be pooled again later.
	/// </summary>
	public void PooledRemoveAll()
	{
		foreach (List<GameObject> list in pooledObjects)
		{
			foreach (GameObject obj in list)
				Destroy(obj);
			list.Clear();
		}
	}
}
