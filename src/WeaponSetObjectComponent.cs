/*
 * Colours a weapon placement preview green or red each frame and records the result in Triggered,
 * which WeaponSet.Buy reads to refuse placement. Green needs ground within 1.2 units below this
 * object and no hit within 3 units along its forward from two points beside the player. Anything
 * else is red. On and Off show or hide parentObject, whose pose a bought weapon spawns at.
 */
using UnityEngine;

public class WeaponSetObjectComponent : MonoBehaviour
{
    public GameObject parentObject;
    public MeshRenderer[] weaponObjects;
    public Material green;
    public Material red;
    public bool Triggered;
    RaycastHit hit;
    [HideInInspector]
    public Transform player;

    // Update is called once per frame
    void Update()
    {
        if (Physics.Raycast(transform.position, -transform.up, out hit, 1.2f)) {
            // Both rays start 0.4 above the player and 0.2 to either side, so an obstacle hit by
            // either one turns the preview red.
            if (!Physics.Raycast(player.position + player.up * 0.4f + player.right * 0.2f, transform.forward, 3f)&& !Physics.Raycast(player.position + player.up * 0.4f - player.right * 0.2f, transform.forward, 3f))
            {
                Green();
            }
            else
            {
                Red();
            }
            
            parentObject.transform.position.Set(0, -hit.distance, 0);
        }
        else
        {
            Red();
        }
    }

    public void On()
    {
        parentObject.SetActive(true);
        Triggered = false;
        Green();
    }

    public void Off()
    {
        parentObject.SetActive(false);
        Triggered = true;
    }

    public void Green()
    {
        foreach(var weaponRenderer in weaponObjects)
        {
            weaponRenderer.material = green;
        }
        // Triggered follows the colour: false while green, true while red.
        Triggered = false;
    }

    public void Red()
    {
        foreach (var weaponRenderer in weaponObjects)
        {
            weaponRenderer.material = red;
        }
        Triggered = true;
    }
}
