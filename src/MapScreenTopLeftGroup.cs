/*
 * Shows the player's money and reputation on the map's top-left panel, reading PlayerPurse.current
 * each time the panel is enabled; with no purse, the texts keep their old values.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapScreenTopLeftGroup : MonoBehaviour
{
    public static MapScreenTopLeftGroup shared;
    
    private Text playerYen;
    private Text playerRp;

    void Awake()
    {
        shared = this;
        playerYen = transform.FindChild("TopTopLeftWhiteBG/¥_Group/¥_Ammount").GetComponent<Text>();
        playerRp = transform.FindChild("TopTopLeftWhiteBG/RP_Group/RP_Ammount").GetComponent<Text>();

    }

    void OnEnable()
    {
        if (PlayerPurse.current != null) {
            playerYen.text = PlayerPurse.current.playerMoney.ToString();
            playerRp.text = PlayerPurse.current.playerReputation.ToString();
        }
    }
}
