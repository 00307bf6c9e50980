/*
 * Marks a spot where an obstacle can return. It registers with the tagged LevelManager on Start,
 * and QueueRespawn recreates RespawnObject there 0.1 seconds later, passing the fuse setting to
 * mines. The beacon then unregisters and destroys itself.
 */
using UnityEngine;

public class ObjectBeacon : MonoBehaviour 
{
	public ObjectType Type;
	public GameObject RespawnObject;
	
	//Mine Info
	public MineScript.MineSet MineFuse;
	
	void Start () 
	{
		GameObject.FindWithTag("Manager").GetComponent<LevelManager>().RegenerableObstacles.Add(this);	
	}

	public void QueueRespawn()
	{
		Invoke("Respawn", 0.1f);
	}

	private void Respawn()
	{
		GameObject thing = Instantiate(RespawnObject, transform.position, Quaternion.identity) as GameObject;
		
		if(Type == ObjectType.Mine)
		{
			thing.GetComponent<MineScript>().FuseSet = MineFuse;
			thing.GetComponent<MineScript>().Regenerate = true;
		}
		
		GameObject.FindWithTag("Manager").GetComponent<LevelManager>().RegenerableObstacles.Remove(this);
		Destroy(this.gameObject);
	}

	public enum ObjectType
	{
		Bubble,
		Mine
	}
}
