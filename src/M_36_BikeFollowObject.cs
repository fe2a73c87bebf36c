/*
 * Empty component: its Start and Update methods contain no code.
 */
using UnityEngine;

public class M_36_BikeFollowObject : MonoBehaviour {

    void Start () {
        
    }
    
    void Update () {
        
    }
}
