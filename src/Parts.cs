/*
 * Gives every bullet among this object's direct children the passed player as its shooter;
 * children without a bullet are skipped.
 */
using UnityEngine;

public class Parts : MonoBehaviour
{

    public void SetParent(PlayerManager parent)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            bullet b = transform.GetChild(i).GetComponent<bullet>();
            if (b != null)
            {
                b.shooter = parent;
            }
        }
    }

}
