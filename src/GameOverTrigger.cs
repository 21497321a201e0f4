/*
 * When a collider whose root is tagged Player enters this trigger, the pause manager is switched
 * to game-over mode first and its panel is then opened.
 */
using UnityEngine;

namespace BrinoTia
{
    public class GameOverTrigger : MonoBehaviour
    {
        void OnTriggerEnter(Collider theCollider)
        {
            if(theCollider.transform.root.CompareTag("Player") && null != UIGO_GameplayUI_Manager.instance)
            {
				UIGO_GameplayUI_Manager.instance.UIGO_GP_Pause_Manager.GameOverMode();
			    UIGO_GameplayUI_Manager.instance.OpenPanelGO(UIGO_GameplayUI_Manager.instance.UIGO_GP_Pause_Manager.gameObject);
            }
        }
    }
}
