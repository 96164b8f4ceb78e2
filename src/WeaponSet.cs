/*
 * Holds the player's money and runs weapon placement. The buy box calls Setup to store a prefab
 * and price and show the placement preview, and then Buy or Deny ends placement. Buy spawns the
 * prefab at the preview's pose only when the preview isn't blocked and the money covers the price.
 * AddMoney keeps the on-screen coin text in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSet : MonoBehaviour
{
    public int money = 200;
    public WeaponSetObjectComponent weapoonSetObj;
    public WeaponBuyButton buyBox;
    Text moneyText;
    GameObject weapon;
    bool setting;
    int price;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an object named "coins" with a Text. The buy box is found only if "GunBuyCanvas"
        // with a child "BuyBox" exists.
        moneyText = GameObject.Find("coins").GetComponent<Text>();
        if (GameObject.Find("GunBuyCanvas")!=null)
        {
            buyBox = GameObject.Find("GunBuyCanvas").transform.Find("BuyBox").GetComponent<WeaponBuyButton>();
        }
       
        // The preview needs the player's transform to aim its blocking raycasts.
        weapoonSetObj.player=transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Registering runs every frame the box is shown, so the box has a player before its
        // delayed PlayerSetup call.
        if (buyBox != null && buyBox.gameObject.activeSelf)
        {
            buyBox.SetPlayer(this);
        }
    }

    public void Setup(GameObject weaponGameObject,int weaponPrice)
    {
        price = weaponPrice;
        weapon = weaponGameObject;
        setting = true;
        weapoonSetObj.On();
    }

    public void Buy()
    {
        // While the preview is red (Triggered), Buy does nothing and placement stays open.
        if (!weapoonSetObj.Triggered)
        {
            setting = false;
            weapoonSetObj.Off();
            // Money is spent only when it covers the price. For example, 200 buys a 150 weapon and
            // leaves 50, while with 100 the preview closes and nothing spawns.
            if (money >= price)
            {
                AddMoney(-price);
                Instantiate(weapon, weapoonSetObj.parentObject.transform.position, weapoonSetObj.parentObject.transform.rotation);

            }

        }
    }
    
    public void Deny()
    {
        setting = false;
        weapoonSetObj.Off();
    }

    /// <summary>
    /// Pass a negative value to spend.
    /// </summary>
    public void AddMoney(int value)
    {
        money += value;
        moneyText.text = money.ToString();
    }
}
