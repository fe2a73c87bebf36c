using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the list of everything hostile to the player. An entry leaves the list once it is
/// destroyed or switched off; the player counts as aggroed while the list holds anything, and the
/// screen-edge outline follows that state.
/// </summary>
public class PlayerAggroManager : MonoBehaviour
{
    public static PlayerAggroManager manager;

    [HideInInspector]
    public List<GameObject> aggroList = new List<GameObject>();

    [HideInInspector]
    public bool isAggroed;

    void Awake()
    {
        manager = this;
    }

    void Update()
    {
        aggroList.RemoveAll(aggro => aggro == null || !aggro.activeInHierarchy);
        isAggroed = (aggroList.Count > 0);
        if (ScreenEdgeOutlineCanvas.shared != null)
        {
            ScreenEdgeOutlineCanvas.shared.setAggroed(isAggroed);
        }
    }

    /// <summary>
    /// Turns a target (and so its guards) on the player and lists it.
    /// </summary>
    public void setTargetAggroOnPlayer(TargetPathing target)
    {
        if (target != null)
        {
            target.protectFromDanger(PlayerMovement.current.gameObject, true);
            addToAggroList(target.gameObject);
        }
    }

    /// <summary>
    /// Lists a mini tank that has started engaging the player.
    /// </summary>
    public void setLogicMiniAggroOnPlayer(MiniTankBehaviour tank)
    {
        if (tank != null)
        {
            addToAggroList(tank.gameObject);
        }
    }

    void addToAggroList(GameObject aggro)
    {
        if (aggroList.IndexOf(aggro) == -1)
        {
            aggroList.Add(aggro);
        }
        isAggroed = true;
    }
}
