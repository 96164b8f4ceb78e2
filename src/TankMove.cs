/*
 * Turns input into tank motion through TankPhysics. Update maps keys to a rotate value of -1, 0 or
 * 1 and sends speed times gear as forward motion each frame. For players it also detects a double
 * tap in one direction and flips the tank. Gear 0 halves turning, and a boost raises gear 3 to 4.
 * Speed is rebuilt every frame from maxSpeed plus speedUp. Bots skip keys and flips and are
 * steered through the public setters.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TankMove : MonoBehaviour
{
    [Header("Settings")]
    public bool Static;
    public bool isBot;

    public bool dontMove;
    public bool dontForwardMoving;

    [HideInInspector]
    public int rotate = 0; //  1 is right 0 is no -1 is left
    [HideInInspector]
    public float speedUp;
    

    [Space(10f)]
    [Header("Characteristics")]
    public float speed = 4;
    public float rotateSpeed = 2;
    public float flipPower = 7;

    [HideInInspector]
    public float maxSpeed;

    public string RightKey = "right";
    public string LeftKey = "left";
    public string FireKey = "left ctrl";

    int gear = 2;

    [Space(10f)]
    [Header("Objects")]
    public Fire[] AllFire;
    public Fire[] AllGuns;
    public GameObject line;
    public GameObject boostFX;

    int taps; 

    float time;
    float falseTime;

    int rotateLast;

    CameraSwinging cameraS;

    bool flipHelp;

    TankPhysics rb;

    [HideInInspector]
    public UnityEngine.UI.Image fireImage;

    Quaternion zero;
    bool f;


    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<TankPhysics>();
        maxSpeed = speed;
        // A static tank never moves, and its health and PlayerManager are disabled.
        if (Static)
        {
            dontMove = true;
            GetComponent<TankHealth>().enabled = false;
            GetComponent<PlayerManager>().enabled = false;
        }
        gear = 2;
        // Needs an object tagged MainCamera that has a CameraSwinging component.
        cameraS = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraSwinging>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (!Application.isMobilePlatform && !isBot)
        {
            if (Input.GetKeyDown(RightKey))
            {
                RotateValueSet(1);
            }
            // Releasing either key stops turning, even while the other key is still held.
            if (Input.GetKeyUp(RightKey))
            {
                RotateValueSet(0);
            }
            if (Input.GetKeyDown(LeftKey))
            {
                RotateValueSet(-1);
            }
            if (Input.GetKeyUp(LeftKey))
            {
                RotateValueSet(0);
            }
        }


        if (!dontForwardMoving && !dontMove)
        {
            if (rb != null)
            {
                // With speed 4, gear 2 asks for 8; gear 0 stops forward motion.
                rb.SetForwardMove(speed * gear);
            }
        }
        

        // only for plyr control
        if (isBot)
        {
            return;
        }

        time -= Time.deltaTime;

        // Flip detection works in three steps. A press opens a 0.3 s window, a release inside it
        // moves to step two, and a second press in the same direction inside it flips. A press is
        // not counted while falseTime runs after a flip.
        if (rotate != 0 && taps == 0 && falseTime <= 0)
        {
            taps++;
            rotateLast = rotate;
            time = 0.3f;
        }

        if (taps == 1 && rotate == 0 && time > 0)
        {
            taps++;
        }

        if (taps == 2 && rotate == rotateLast && time > 0)
        {
            taps = 0;
            time = 0;
            flip();
        }

        // The window resets only once no key is held, so a held key keeps taps at its current
        // step.
        if (time <= 0 && rotate == 0)
        {
            taps = 0;
            time = 0;
        }


        if (falseTime > 0)
        {
            falseTime -= Time.deltaTime;

            if (falseTime <= 0)
            {
                line.SetActive(false);
            }
            // With flip help on, each frame of the 0.4 s after a flip cancels turning and calls
            // callFire(false), which fires every active gun.
            if (flipHelp)
            {
                rb.StopAllRotations();
                callFire(false);
            }
        }

        // Any direct write to speed is overwritten here, so change maxSpeed or speedUp instead.
        speed = maxSpeed + speedUp;
    }

    public void SetGearValue(int newValue)
    {
        gear = newValue;
        if (boostFX != null)
        {
            // Gear 3 becomes 4 only when boostFX is set, which doubles the usual gear 2 speed and
            // adds the camera effect. Any other value clears the effect.
            if (gear == 3)
            {
                boostFX.SetActive(true);
                cameraS.NitroCamEffect(5);
                gear = 4;
                
            }
            else
            {
                cameraS.NitroCamEffect(0);
                boostFX.SetActive(false);
            }
        }
    }
    
    public void RotateValueSet(int value)
    {
        rotate = value;
        int multi = 1;
        // Gear is read only here, so turning keeps the old rate until the next RotateValueSet
        // call. With rotateSpeed 2 and rotate 1 the rate is 200, or 100 in gear 0.
        if (gear == 0)
        {
            multi = 2;
        }
        if (rb != null)
        {
            rb.SetRotateSpeed((rotateSpeed * rotate*100) / multi);
        }
        
    }

    public void callFire(bool fireOff)
    {
        for (int i = 0; i < AllFire.Length;i++)
        {
            if (AllFire[i].gameObject.activeSelf == true)
            {
                if (fireImage != null)
                {
                    AllFire[i].weaponResetingImage = fireImage;
                }
                // With fireOff true, the loop only passes fireImage to the active guns.
                if (fireOff == false)
                {
                    AllFire[i].fire();
                }
            }
        } 
    }
    public void callGunFire(bool pressed)
    {
        for (int i = 0; i < AllGuns.Length; i++)
        {
            if (AllGuns[i].gameObject.activeSelf == true)
            {
                AllGuns[i].pressed = pressed;
            }
        }   
    }

    private void flip()
    {
        // At flipPower 7 this adds a torque of 7 times rotate and a forward push of 0.07;
        // TankPhysics decays both.
        rb.AddTorque(transform.up * rotate * flipPower);
        rb.AddForce(transform.forward * flipPower * 0.01f);
        line.SetActive(true);
        falseTime = 0.4f;
    }

    public void flipHelper(bool helpEnabled)
    {
        flipHelp = helpEnabled;
    }

}
