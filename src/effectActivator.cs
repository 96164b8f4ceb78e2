/*
 * Applies a pickup's effects through Triggered, which receives the touching CharacterController.
 * Any tank spawns BonusFx. For a non-bot tank, each enabled flag calls its TankEffects method; a
 * bot just removes the pickup with no effect.
 */
using UnityEngine;

public class effectActivator : MonoBehaviour {
    public GameObject BonusFx;
    public bool ElectroFlak;
    public int flakID;
    public bool Body;
    public int bodyID;
    public int health;
    public float speed;
    public float RotateSpeed;
    public bool HealthUp;
    public bool Protection;
    public bool Mine;
    public int mineIndex;
	// Use this for initialization
	void Start () {
		
	}

    /// <summary>
    /// Several flags can be enabled at once and each one applies, since Destroy takes effect only
    /// after the current frame. Colliders not tagged "tank" do nothing.
    /// </summary>
    public void Triggered(CharacterController col)
    {
        if (col.transform.tag == "tank")
        {
            Instantiate(BonusFx, transform.position, Quaternion.identity);

            if (!col.transform.GetComponent<PlayerManager>().bot)
            {
                if (ElectroFlak)
                {
                    col.transform.GetComponent<TankEffects>().NewFlak(flakID);
                    Destroy(gameObject);
                }
                if (Body)
                {
                    col.transform.GetComponent<TankEffects>().NewBody(bodyID, health, RotateSpeed, speed);
                    Destroy(gameObject);
                }

                if (HealthUp)
                {
                    // The health pickup stays in the scene when HealthUp returns false.
                    if (col.transform.GetComponent<TankEffects>().HealthUp())
                    {
                        Destroy(gameObject);
                    }
                }
                if (Protection)
                {
                    col.transform.GetComponent<TankEffects>().Shield();
                    Destroy(gameObject);
                }
                if (Mine)
                {
                    col.transform.GetComponent<TankEffects>().Mine(mineIndex);
                    Destroy(gameObject);
                }
                
            }
            else
            {
                Destroy(gameObject);
            }
           
        }
    }

}
