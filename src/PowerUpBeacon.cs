/*
 * Stands in for a collected power-up so it can be restored. On Start it joins the LevelManager's
 * RegenerablePowerUps list. QueueRespawn spawns the prefab matching Type 0.1 seconds later and
 * flags it as regenerated, then the beacon leaves the list and destroys itself.
 */
using UnityEngine;

public class PowerUpBeacon : MonoBehaviour 
{

	// Object Resspawn GameObjects
	public GameObject HeliumTank;
	public GameObject CrystalShard;
	public GameObject MetalOre;
	public GameObject Mini;

	//Balloon Height
	public float BalloonHeight;

	//Power-up Type
	public MarbleType Type;

	void Start () 
	{
		GameObject.FindWithTag("Manager").GetComponent<LevelManager>().RegenerablePowerUps.Add(this);
	}

	public void QueueRespawn()
	{
		Invoke("RespawnPowerUp", 0.1f);
	}

	/// <summary>
	/// Only Balloon, Crystal, Metal and Mini spawn anything; any other Type still unregisters and
	/// destroys the beacon.
	/// </summary>
	private void RespawnPowerUp()
	{
		switch(Type)
		{
			case MarbleType.Balloon:
				GameObject balloon = Instantiate(HeliumTank, transform.position, Quaternion.identity) as GameObject;
				balloon.GetComponentInChildren<MarblePowerUpScript>().Regenerate = true;
				// Only the balloon pickup carries a height, copied from BalloonHeight.
				balloon.GetComponentInChildren<MarblePowerUpScript>().Height = BalloonHeight;
			break;
			
			case MarbleType.Crystal:
				GameObject crystal = Instantiate(CrystalShard, transform.position, Quaternion.identity) as GameObject;
				crystal.GetComponentInChildren<MarblePowerUpScript>().Regenerate = true;
			break;
			
			case MarbleType.Metal:
				GameObject ore = Instantiate(MetalOre, transform.position, Quaternion.identity) as GameObject;
				ore.GetComponentInChildren<MarblePowerUpScript>().Regenerate = true;
			break;
			
			case MarbleType.Mini:
				GameObject mini = Instantiate(Mini, transform.position, Quaternion.identity) as GameObject;
				mini.GetComponentInChildren<MarblePowerUpScript>().Regenerate = true;
			break;
		}
		
		// Removing itself from the list before destruction keeps the destroyed beacon out of the
		// manager's list.
		GameObject.FindWithTag("Manager").GetComponent<LevelManager>().RegenerablePowerUps.Remove(this);
		Destroy(this.gameObject);
	}
}
