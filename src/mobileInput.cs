using UnityEngine;
using UnityEngine.UI;

public class mobileInput : MonoBehaviour
{

    public GearSlider gearSlider;
    public Image fireImage;

    TankMove tm;
    int gear;

    void Update()
    {
        if (tm == null)
        {
            foreach (GameObject tank in GameObject.FindGameObjectsWithTag("tank"))
            {
                TankMove move = tank.GetComponent<TankMove>();
                if (!move.isBot)
                {
                    tm = move;
                    tm.fireImage = fireImage;
                    tm.callFire(true);
                    break;
                }
            }
        }
    }

    public void GearValueChange(float value)
    {
        gear = Mathf.RoundToInt(value);
        tm.SetGearValue(gear);
    }

    /// <summary>
    /// Nitro (gear 3) lasts only while the finger holds the slider.
    /// </summary>
    public void StopChange()
    {
        if (gear == 3)
        {
            gear = 2;
            tm.SetGearValue(2);
            gearSlider.SetValue(2);
        }
    }

}
