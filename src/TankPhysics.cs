/*
 * Moves a tank that has a CharacterController, applying its own motion and gravity each step.
 * Callers set a target forward speed, a turn rate, forces and torque. FixedUpdate eases the actual
 * values toward those targets and sums forward motion, gravity and forces into one Move call. It
 * also tilts the body child to match the ground below. A forward probe stops drive where the
 * ground ahead ends, and collisions push rigidbodies and trigger pickup boxes.
 */
using UnityEngine;


public class TankPhysics : MonoBehaviour
{

    [HideInInspector]
    public float RotateSpeed;

    [Space(10f)]
    public bool SurfaceRotationEnabled = true;
    public float normalSpeed = 8;

    public float mass = 4;
    public float gravityMultiplier = 2;

    public float forcesDecreaseTime = 4;

    public float pushPower = 2;
    [HideInInspector]
    public float speed;

    public float rotateStartTime = 1;
    public float stopTime = 1;

    public Transform body;


    CharacterController controller;

    float forwardDirection;

    float fd;
    float fd2;
    float fd3;

    float rotating;

    float normalSpeedMultiplier = 1;

    Vector3 forces;

    Vector3 gravity = Vector3.zero;

    Vector3 torque;

    Quaternion targetRotation = Quaternion.identity;

    RaycastHit hit;
    RaycastHit centerHit;

    float distanceSurface;

    int stopRotationMultiplier = 1;


    Vector3 forwardDir;

    // Start is called before the first frame update
    void Start()
    {
        controller = GetComponent<CharacterController>();
    }

    void  FixedUpdate()
    {

        // add caracter move
        controller.Move(forwardDir + gravity + forces);

        transform.Rotate(transform.up * Time.fixedDeltaTime * rotating + torque);

        if (RotateSpeed != 0)
        {
            stopRotationMultiplier = 1;
        }
        else
        {
            // Stopping eases four times faster than starting. At a 0.02 step and rotateStartTime
            // 1, the factor is 0.4 while turning and 1.6 when stopped; Lerp clamps 1.6 to 1, so
            // turning stops at once.
            stopRotationMultiplier = 4;
        }
        rotating = Mathf.Lerp(rotating, RotateSpeed, Time.fixedDeltaTime * rotateStartTime * 20 * stopRotationMultiplier);

        if (SurfaceRotationEnabled)
        {
            // Probes 2 units down from the body centre, then from two diagonal corners. Only a
            // centre hit is kept in centerHit, for the ledge check below.
            if (Physics.Raycast(body.transform.position, -transform.up, out hit, 2))
            {
                SurfaceRotationData();
                centerHit = hit;
            }
            else if (Physics.Raycast(body.transform.position + 1.5f * body.transform.forward + 2 * body.transform.right, -transform.up, out hit, 2))
            {
                SurfaceRotationData();
            }
            else if (Physics.Raycast(body.transform.position - 1.5f * body.transform.forward - 2 * body.transform.right, -transform.up, out hit, 2))
            {
                SurfaceRotationData();
            }
            
            // Only the body child tilts; the root keeps its yaw.
            body.transform.rotation = Quaternion.Lerp(body.rotation, targetRotation, Time.fixedDeltaTime * normalSpeed * normalSpeedMultiplier);
        } 


        // At forcesDecreaseTime 4 and a 0.02 step, forces lose 8 percent per step.
        forces = Vector3.Lerp(forces, Vector3.zero, Time.fixedDeltaTime * forcesDecreaseTime);


        if (!controller.isGrounded)
        {
            // In the air, gravity builds slowly. On the ground it resets to a fixed downward pull
            // of 0.16 per step at mass 4 and multiplier 2, which keeps the controller pressed to
            // the ground.
            gravity -= Vector3.up * 0.1f * Time.fixedDeltaTime;
        }
        else
        {
            gravity = -Vector3.up * Time.fixedDeltaTime * mass * gravityMultiplier; // speed up fall
        }

        torque = Vector3.Lerp(torque, Vector3.zero, Time.fixedDeltaTime * forcesDecreaseTime);

        // Once any centre hit has been stored, drive needs ground within 3 units below a point 1.5
        // units ahead. Without that ground, forward motion and forces are cleared so the tank
        // halts at the edge.
        if (centerHit.transform != null)
        {
            distanceSurface = centerHit.distance;
            if (Physics.Raycast(body.transform.position + body.transform.forward * 1.5f + body.transform.up, -body.transform.up, out hit, 3))
            {
                SetFD();
            }
            else
            {
                forwardDir = Vector3.zero;
                forces = Vector3.zero;
            }
        }
        else
        {
            SetFD();
        }
    }


    void SetFD()
    {
        // fd eases toward the target at 5 times stopTime per second. The step displacement is the
        // time step times fd, so a target of 8 at a 0.02 step moves up to 0.16 units per step.
        fd = Mathf.Lerp(fd, forwardDirection, Time.fixedDeltaTime * stopTime * 5);
        forwardDir = transform.forward * Time.fixedDeltaTime * fd;
    }


    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // отсюда эффекты бонус бокса
        if (hit.transform.tag == "upBox")
        {
            hit.transform.GetComponent<effectActivator>().Triggered(controller);
        }
        Rigidbody body = hit.collider.attachedRigidbody;

        // no rigidbody
        if (body == null || body.isKinematic)
            return;

        // We dont want to push objects below us
        if (hit.moveDirection.y < -0.3f)
            return;

        // Calculate push direction from move direction,
        // we only push objects to the sides never up and down
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);

        // Apply the push
        body.velocity = pushDir * pushPower * mass;
    }

    void SurfaceRotationData()
    {
        // The target keeps the ground's pitch and roll but takes its yaw from the root transform,
        // so surface tilt never turns the tank.
        targetRotation = Quaternion.FromToRotation(body.up, hit.normal) * body.rotation;
        targetRotation.eulerAngles = new Vector3(targetRotation.eulerAngles.x, transform.rotation.eulerAngles.y, targetRotation.eulerAngles.z);

        float angle = Quaternion.Angle(body.rotation, targetRotation);

        if (angle < 10)
        {
            normalSpeedMultiplier = 10;
        }
        if (angle < 5)
        {
            normalSpeedMultiplier = 5;
        }
        if (angle < 2)
        {
            normalSpeedMultiplier = 2;
        }
        else
        {
            normalSpeedMultiplier = 1;
        }


    }

    public void SetForwardMove(float speed)
    {
        forwardDirection = speed;
    }

    public void SetRotateSpeed(float value)
    {
        RotateSpeed = value;
    }

    public void AddForce(Vector3 direction)
    {
        forces += direction;
    }

    public void AddTorque(Vector3 axis)
    {
        torque += axis;
    }

    public void StopAllRotations()
    {
        // Clears both the steering target and the flip torque, so turning stops at once.
        RotateSpeed = 0;
        torque = Vector3.zero;
    }
} 
