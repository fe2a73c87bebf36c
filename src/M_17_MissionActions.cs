/*
 * Mission actions that only expose a restricted-area reference for setup.
 */
using UnityEngine;
using UnityEngine.Events;

public class M_17_MissionActions : MissionActions {

    public RestrictedArea restrictedArea;

    
}
