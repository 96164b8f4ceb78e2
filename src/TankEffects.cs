/*
 * Applies pickup effects to a tank: a shield, a swap of the active gun or body, a health refill
 * and mine activation. It drives TankHealth for the shield and hit points, and TankMove for speed
 * and turning. Objects tagged "base" get no TankMove or ThisFlak, so NewBody needs a non-base
 * tank.
 */
using UnityEngine;

public class TankEffects : MonoBehaviour
{

    [Header("Эффект ускорения")]
    public GameObject speedUpObj;
    [Header("Эффект щита")]
    public GameObject ShieldFX;

    [Header("Смена пушки")]
    public GameObject[] Flaks;

    [Header("Изменение тела и характеристик")]
    public GameObject[] Bodys;

    [Header("Мины")]
    public GameObject[] mines;



    TankMove tm;

    TankHealth th;

    float speedTime;

    [HideInInspector]
    public float BulletSpeedMultiplier = 1;

    [HideInInspector]
    public GameObject ThisFlak;

    // Start is called before the first frame update
    void Start()
    {
        th = GetComponent<TankHealth>();
        if (tag != "base")
        {
            tm = GetComponent<TankMove>();
            // Needs a child named Body that holds a child named base flak; without them Find
            // returns null and this line throws.
            ThisFlak = transform.Find("Body").transform.Find("base flak").gameObject;
        }

        BulletSpeedMultiplier = 1;
    }

    public void Shield()
    {
        ShieldFX.SetActive(true);
        th.shieldTrue();
    }

    public void ShieldOff()
    {
        ShieldFX.SetActive(false);
        th.shield = false;
        th.healthBar.ProtectOff();
    }

    public void NewFlak(int id)
    {
        // Exactly one gun stays active, and id must be a valid Flaks index.
        for (int i = 0; i < Flaks.Length; i++)
        {
            Flaks[i].SetActive(false);
        }
        Flaks[id].SetActive(true);
        ThisFlak = Flaks[id];

    }

    public void NewBody(int id, int health, float rotateSpeed, float speed)
    {
        for (int i = 0; i < Bodys.Length; i++)
        {
            Bodys[i].SetActive(false);
        }
        Bodys[id].SetActive(true);

        tm.maxSpeed = speed;
        tm.rotateSpeed = rotateSpeed;

        // The new body resets both current and max health, so earlier damage no longer counts.
        // takeDamage(0) only redraws the bar.
        th.health = health;
        th.maxHealth = health;
        th.takeDamage(0);
    }

    public bool HealthUp()
    {
        // Both branches return true and end at maxHealth: the else branch sets one point over, and
        // takeDamage(0) clamps it back and refreshes the bar.
        if (th.health != th.maxHealth)
        {
            th.health = th.maxHealth;
            th.takeDamage(0);
            return true;
        }
        else
        {
            th.health = th.maxHealth + 1;
            th.takeDamage(0);
            return true;

            
        }
    }

    public void Mine(int index)
    {
        mines[index].SetActive(true);
    }

}
