/*
 * Registers each tank and base with the scene's Manager and, every frame, finds the closest
 * registered object of another team. Start finds the Manager by tag, adds the object to players,
 * puts a base into the first free one of its team's ten teamBase slots and gives the player's tank
 * to the camera rig; SendDelete undoes both entries. freeze switches the movement scripts off, and
 * a named Invoke switches them back on after the given time.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{

    public int CommandID;
    public bool bot;
    [HideInInspector]
    public GameObject myBase;
    [HideInInspector]
    public GameObject nearestTank;

    Manager manager;

    void Start()
    {
        manager = GameObject.FindGameObjectWithTag("GameController").GetComponent<Manager>();
        if (tag == "tank" || tag == "base")
        {
            manager.players.Add(this);
        }
        if (tag == "base")
        {
            // CommandID indexes the grid's 5 rows, so it must be 0 to 4. An eleventh base of one
            // team gets no slot.
            for (int i = 0; i < 10; i++)
            {
                if (manager.teamBase[CommandID, i] == null)
                {
                    manager.teamBase[CommandID, i] = gameObject;
                    break;
                }
            }
        }
        if (tag == "tank" && !bot)
        {
            GameObject cameraObject = GameObject.FindGameObjectWithTag("CameraObject");
            if (cameraObject != null)
            {
                cameraObject.GetComponent<CameraMove>().tank = gameObject;
            }
        }
    }

    void Update()
    {
        // Shells carry a PlayerManager only to name their shooter.
        if (tag != "tank" && tag != "base")
        {
            return;
        }
        nearestTank = null;
        // minDist starts at 0, but the first enemy always replaces it because nearestTank is still
        // null at that point.
        float minDist = 0;
        foreach (PlayerManager pm in manager.players)
        {
            if (pm != null && pm.CommandID != CommandID)
            {
                float dist = Vector3.Distance(transform.position, pm.transform.position);
                if (nearestTank == null || dist < minDist)
                {
                    minDist = dist;
                    nearestTank = pm.gameObject;
                }
            }
        }
    }

    public void SendDelete()
    {
        manager.players.Remove(this);
        for (int i = 0; i < 10; i++)
        {
            if (manager.teamBase[CommandID, i] == gameObject)
            {
                manager.teamBase[CommandID, i] = null;
            }
        }
    }

    public void freeze(float seconds)
    {
        SetMoving(false);
        Invoke("unfreeze", seconds);
    }

    void unfreeze()
    {
        SetMoving(true);
    }

    void SetMoving(bool value)
    {
        TankPhysics tp = GetComponent<TankPhysics>();
        if (tp != null)
        {
            tp.enabled = value;
        }
        TankMove tm = GetComponent<TankMove>();
        if (tm != null)
        {
            tm.enabled = value;
        }
        BotII bot2 = GetComponent<BotII>();
        if (bot2 != null)
        {
            bot2.enabled = value;
        }
    }

}
