/*
 * Sets the camera's field of view to its starting value plus two eased offsets. One is a swing
 * that climbs toward the AddSwinging target and, once within 0.1 of it, falls back toward zero.
 * The other is a nitro offset from NitroCamEffect that eases in at rate 5.
 */
using UnityEngine;

public class CameraSwinging : MonoBehaviour
{
    public float SwingingOffSpeed = 0.25f;
    private float speed;
    private float range;
    private float targetRange;
    private float localz;
    Camera cam;
    float TargetFov;
    float fov;
    float cmfov;

    void Start()
    {
        localz = transform.localPosition.z;
        cam = GetComponent<Camera>();
        cmfov = cam.fieldOfView;
    }

    void Update()
    {
        range = Mathf.Lerp(range, targetRange, Time.deltaTime * speed);
        if (range > targetRange - 0.1f)
        {
            targetRange = 0;
        }
        fov = Mathf.Lerp(fov,TargetFov,Time.deltaTime*5);
        cam.fieldOfView = cmfov + fov + range;
    }

    public void AddSwinging(float Range, float Speed)
    {
        targetRange = Range;
        speed = Speed;
    }
    public void NitroCamEffect(float value)
    {
        TargetFov = value;
    }
}
