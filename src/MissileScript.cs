/*
 * Handles one missile after launch. While game time runs, each frame leaves a trail particle that
 * is registered in GameManagerScript's Particles list. Once the missile is more than 2 units
 * farther from its start than its target is, it bursts, removes itself from the manager's missile
 * list and destroys itself. Collisions are handed to the manager by the other object's tag.
 */
using UnityEngine;

public class MissileScript : MonoBehaviour
{

	// Variables

	public GameObject GameManager;
	public GameObject LastParticleSystem, MessileParticle;
	public Vector2 MissileTarget;
	public Vector3 StartPosition;
	public GameObject FireExplosionParticle, AcceleratingParticle, ExplosionParticle;
	public bool IsPlayerMissile;



	// Use this for initialization
	void Start()
	{
		// The scene needs an object named "GameManager" with a GameManagerScript; Update uses it
		// without a null check.
		GameManager = GameObject.Find("GameManager");
	}

	// Update is called once per frame
	void Update()
	{
		// Scaled deltaTime is 0 while timeScale is 0, so a paused game spawns no trail and never
		// ends the missile.
		if (Time.deltaTime > 0.001f)
		{
			LastParticleSystem = Instantiate(MessileParticle, new Vector3(this.transform.position.x, this.transform.position.y, 0), Quaternion.identity);
			GameManager.GetComponent<GameManagerScript>().Particles.Add(LastParticleSystem);

			// Distance is measured straight from the start, not along the path: with start (0,0)
			// and target (10,0), the missile ends once it is more than 12 units away.
			if (Vector2.Distance(this.transform.position, StartPosition) > Vector2.Distance(MissileTarget, StartPosition) + 2)
			{

				LastParticleSystem = Instantiate(FireExplosionParticle, this.transform.position, Quaternion.identity);
				GameManager.GetComponent<GameManagerScript>().Particles.Add(LastParticleSystem);
				// Removes this missile from its manager list before destroying it. Only an enemy
				// missile counts as dodged.
				if (IsPlayerMissile)
				{
					GameManager.GetComponent<GameManagerScript>().PlayerMissiles.Remove(this.gameObject);
				}
				else
				{
					// IndexOf returns -1 when the missile is not in Missiles, and RemoveAt then
					// throws, so enemy missiles must be registered there.
					GameManager.GetComponent<GameManagerScript>().Missiles.RemoveAt(GameManager.GetComponent<GameManagerScript>().Missiles.IndexOf(this.gameObject));
					GameManager.GetComponent<GameManagerScript>().AttackEsquived++;
					GameManager.GetComponent<GameManagerScript>().EnemyMissilesNumber--;
					// The reward grows with the manager's Level; at level 3 a dodge pays 300.
					GameManager.GetComponent<GameManagerScript>().AddMoney(100 * GameManager.GetComponent<GameManagerScript>().Level);
				}
				Destroy(this.gameObject);

			}
		}
	}


	void OnCollisionEnter2D(Collision2D collision)
	{
		// Other objects with untagged or unlisted tags are ignored; objects tagged Particle are
		// destroyed on contact.
		if (collision.gameObject.tag == "Projectile")
		{

			GameManager.GetComponent<GameManagerScript>().CollisionBetweenMissilesHappend(this.gameObject , collision.gameObject);
		}
		else if (collision.gameObject.tag == "Player")
		{

			GameManager.GetComponent<GameManagerScript>().CollisionBetweenMissileAndPlayerHappend(this.gameObject);

		}
		else if (collision.gameObject.tag == "EnemySubMarine")
		{
			GameManager.GetComponent<GameManagerScript>().CollisionBetweenMissileAndEnemySubMarineHappend(this.gameObject, collision.gameObject);
		}
        else if(collision.gameObject.tag == "Particle")
        {
        	Destroy(collision.gameObject);
        }


	}

}
