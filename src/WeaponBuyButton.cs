/*
 * A shop button that, when pressed, shows the buy box and passes it a weapon prefab and price. The
 * buy box hands these to the WeaponSet that registered itself, then closes on Buy or Deny and sets
 * the time scale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponBuyButton : MonoBehaviour
{
    public GameObject weapon;
    public int weaponPrice;
    public WeaponBuyButton buyBox;
    WeaponSet player;
    // Start is called before the first frame update
    public void Start()
    {
        
    }

    public void SendBuyBoxInfo()
    {
        // The same class serves as both shop button and buy box, and the buyBox instance is the
        // one that keeps the chosen weapon.
        buyBox.gameObject.SetActive(true);
        buyBox.SetData(weaponPrice, weapon);
       
    }

    public void SetPlayer(WeaponSet p)
    {
        player = p;
    }

    public void SetData(int price,GameObject go)
    {
        weaponPrice = price;
        weapon = go;
        // The call is delayed 0.1 s so that WeaponSet.Update can first see the box active and call
        // SetPlayer, because player is null until it does.
        Invoke("PlayerSetup", 0.1f);
    }

    void PlayerSetup()
    {
        player.Setup(weapon, weaponPrice);
    }

    public void Buy()
    {
        if (player != null)
        {
            player.Buy();
            Time.timeScale = 1;
            gameObject.SetActive(false);
            player.Deny();
        }
    }

    public void Deny()
    {
        gameObject.SetActive(false);
        Time.timeScale = 1;
        if (player != null)
        {
            player.Deny();
        }
    }
}
