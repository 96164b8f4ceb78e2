/*
 * Holds the hit points of a tank or base and its floating health bar. Start takes maxHealth from
 * the inspector value of health, spawns the bar object, and FixedUpdate keeps the bar over this
 * object. takeDamage is the only path that updates the bar: positive values hurt, negative values
 * heal, and a shield absorbs one positive hit.
 */
using UnityEngine;

public class TankHealth : MonoBehaviour
{

    public GameObject DestroyedGO;
    public int health = 8;

    [HideInInspector]
    public HealthBar healthBar;

    [HideInInspector]
    public int maxHealth;

    public GameObject text;
    int p;

    Transform Mytext;

    public Color HealthBarColor;

    [HideInInspector]
    public bool shield;
    
    void Start()
    {
        maxHealth = health;
        Mytext = Instantiate(text, transform.position, Quaternion.identity).transform;
        healthBar = Mytext.GetComponent<HealthBar>();
        healthBar.Inst(HealthBarColor);
        healthBar.ChangeValue(0, health, maxHealth);
        if (tag == "base")
        {
            // Bars on a base are drawn at twice the size.
            Mytext.GetChild(0).transform.localScale = new Vector3(2, 2, 1);
        }
        
    }

    private void FixedUpdate()
    {
        if (tag != "base")
        {
            Mytext.position = transform.position;
        }
        else
        {
            Mytext.position = transform.position + transform.up/2;
        }
    }
    

    public void takeDamage(int damage)
    {
        // Healing and zero always apply. A positive hit while shielded drops the shield instead,
        // except on a base, where the hit is ignored and the shield stays.
        if (!shield || damage <= 0)
        {
            health -= damage;
            // Death fires only when this hit crosses zero. From 2 health, a 3-point hit gives -1
            // and triggers it; a later hit from -1 does not, so only one wreck is spawned.
            if (health <= 0 && health + damage > 0)
            {
                Instantiate(DestroyedGO, transform.position,Quaternion.identity);
                Destroy(Mytext.gameObject);
                Destroy(this.gameObject);
                if (tag == "tank" || tag == "base")
                {
                    GetComponent<PlayerManager>().SendDelete();
                }
                
            }
            // This clamp lets callers heal with large negative values.
            if (health > maxHealth)
            {
                health = maxHealth;
            }
            healthBar.ChangeValue(-damage, health, maxHealth);
        }
        else
        {
            if (tag != "base")
            {
                GetComponent<TankEffects>().ShieldOff();
                shield = false;
                healthBar.ProtectOff();
            }

        }
    }

    public void shieldTrue()
    {
        shield = true;
        healthBar.ProtectOn();
    }



}
