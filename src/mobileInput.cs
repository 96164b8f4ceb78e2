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
                    // A new tank starts in gear 2, whatever the slider showed for the last one.
                    gearSlider.SetValue(2);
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
    /// The turn buttons: 1 right, -1 left, 0 when lifted.
    /// </summary>
    public void RotateChange(int value)
    {
        tm.RotateValueSet(value);
    }

    /// <summary>
    /// The fire button: pressing fires a shell and starts the rapid gun, lifting stops it.
    /// </summary>
    public void FireChange(bool pressed)
    {
        if (pressed)
        {
            tm.callFire(false);
        }
        tm.callGunFire(pressed);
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
