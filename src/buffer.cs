/*
 * Moves any tank that enters this trigger to four units above the world origin.
 */
using UnityEngine;

public class buffer : MonoBehaviour {
    void OnTriggerEnter(Collider col){
        if(col.tag == "tank"){
            col.transform.position = Vector3.zero + Vector3.up*4;
        }
    }
}
