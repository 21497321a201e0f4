/*
 * Builds the level-select list. A wrap content spans every level, offset according to the highest
 * unlocked level. Each item shows its number and challenge-type icon when unlocked, or a lock
 * otherwise, and stores its level ID as a string parameter. Clicking an unlocked item saves the
 * game and jumps to that level's challenge type and sub ID.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_GameLevel_Manager : MonoBehaviour
    {
        public List<Sprite> IconSpriteList = null;
        public UIWrapContent UIWC = null;

        int AvailableLevelID = 0;

        // Use this for initialization
        void Start()
        {
            Init();
        }

        void Init()
        {
            int levelCount = Game_Common.GameLevelSystemManager.GetGameLevelCount();

            AvailableLevelID = Game_Common.GameLevelSystemManager.GetAvailableLevelID();

            UIWC.onInitializeItem = OnUpdateItem;

            // All three branches keep maxIndex minus minIndex at levelCount - 1, so the range
            // holds every level; they only change which level sits at real index 0, which is 1 -
            // minIndex. With 10 levels and available level 5, the range is -3..6 and index 0 is
            // level 4. Available level 8 reaches the limit 7, giving -5..4, with index 0 at level
            // 6 and index 4 at level 10. Available level 1 or 2 gives 0..9 starting at level 1.
            if (levelCount - 5 + 2 <= AvailableLevelID)
            {
                UIWC.minIndex = -(levelCount - 5 + 2) + 2;
                UIWC.maxIndex = levelCount - 1 + UIWC.minIndex;
            }
            else if (2 < AvailableLevelID)
            {
                UIWC.minIndex = -AvailableLevelID + 2;
                UIWC.maxIndex = levelCount - 1 + UIWC.minIndex;
            }
            else
            {
                UIWC.minIndex = 0;
                UIWC.maxIndex = levelCount - 1;
            }

            UIWC.enabled = true;

            // Handlers attach once to the existing child items; the level each click uses comes
            // from the parameter OnUpdateItem rewrites whenever an item is reused for another
            // index.
            for (int i = 0; i < UIWC.transform.childCount; i++)
            {
                UIEventListener.Get(UIWC.transform.GetChild(i).gameObject).onClick += SVBtn_Level_OnClick;
            }
        }

        void OnUpdateItem(GameObject theGO, int theIndex, int theRealIndex)
        {
            int tempLevelID = GetLevelID(theRealIndex);

            DataManager.PZB_GameLevelData tempLevelData = Game_Common.GameLevelSystemManager.GetPZB_GameLevelData(tempLevelID);

            UILabel tempLabel = theGO.transform.Find("Label").GetComponent<UILabel>();
            UI2DSprite temp2DSprite = theGO.transform.Find("2D Sprite").GetComponent<UI2DSprite>();
            GameObject tempLock = theGO.transform.Find("Sprite_Lock").gameObject;

            // Levels up to and including AvailableLevelID are playable; higher ones show only the
            // lock.
            if (tempLevelID <= AvailableLevelID)
            {
                tempLabel.text = "" + tempLevelID;
                temp2DSprite.sprite2D = GetSpriteIcon(tempLevelData.MCType);

                tempLabel.gameObject.SetActive(true);
                temp2DSprite.gameObject.SetActive(true);
                tempLock.SetActive(false);
            }
            else
            {
                tempLabel.gameObject.SetActive(false);
                temp2DSprite.gameObject.SetActive(false);
                tempLock.SetActive(true);
            }

            theGO.transform.GetComponent<UIGO_Param>().ParamArray = new string[] { string.Empty + tempLevelID };
        }

        int GetLevelID(int theRealIndex)
        {
            // Inverse of the offset chosen in Init: real index minIndex maps to level 1. With
            // minIndex -3, real index 0 gives level 4.
            return theRealIndex - UIWC.minIndex + 1;
        }

        Sprite GetSpriteIcon(string theMCTypeStr)
        {
            if (UnlockConditionSystemManager.EUnlockCondition.MC_ScenePath.ToString() == theMCTypeStr)
            {
                return IconSpriteList[0];
            }
            else if (UnlockConditionSystemManager.EUnlockCondition.MC_OpenBridge.ToString() == theMCTypeStr)
            {
                return IconSpriteList[1];
            }

            // Any MCType other than the two named conditions gets the third icon.
            return IconSpriteList[2];
        }

        private void SVBtn_Level_OnClick(GameObject theGO)
        {
            // The availability check is repeated here because locked items also carry their level
            // ID.
            int tempLevelID = int.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[0]);

            if (tempLevelID <= AvailableLevelID)
            {
                if (null != Game_Common.SaveLoadSystemManager)
                {
                    Game_Common.SaveLoadSystemManager.SaveGame();
                }

                DataManager.PZB_GameLevelData tempLevelData = Game_Common.GameLevelSystemManager.GetPZB_GameLevelData(tempLevelID);
                // MCType must match an EUnlockCondition name, or Enum.Parse throws.
                Game_Common.GameLevelSystemManager.JumpToLevel
                    ((UnlockConditionSystemManager.EUnlockCondition)System.Enum.Parse(typeof(UnlockConditionSystemManager.EUnlockCondition), tempLevelData.MCType), tempLevelData.MCSubID);
            }
        }
    }
}
