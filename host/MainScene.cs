// The main menu scene: UI Root with UIGO_MainScene_Manager and every panel it names.
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia.Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the main menu under "UI Root". PlayerBar, PlayMenu and ViewScene start active,
        /// and every other panel starts inactive, so PlayMenu alone opens HierarchyList.
        /// </summary>
        static void MainScene()
        {
            GameObject root = Node("UI Root");
            UIGO_MainScene_Manager main = root.AddComponent<UIGO_MainScene_Manager>();

            // Player bar
            UIGO_PlayerBar_Manager bar = Node<UIGO_PlayerBar_Manager>("PlayerBar", root);
            bar.UIBtn_Back = Button("UIBtn_Back", bar.gameObject);
            bar.UILabel_Coin = Label("UILabel_Coin", bar.gameObject);
            bar.UIBtn_UAd = Button("UIBtn_UAd", bar.gameObject);
            bar.UILabel_KM = Label("UILabel_KM", bar.gameObject);
            bar.UIBtn_Shop = Button("UIBtn_Shop", bar.gameObject);
            bar.UIBtn_PrivacyPolicy = Button("UIBtn_PrivacyPolicy", bar.gameObject);
            main.UIGO_PlayerBar_Manager = bar;

            // Play menu, the home panel
            UIGO_PlayMenu_Manager playMenu = Node<UIGO_PlayMenu_Manager>("PlayMenu", root);
            playMenu.UIBtn_Drive = Button("UIBtn_Drive", playMenu.gameObject);
            // The Garage button gets a "new" badge, so SwitchNewGO messages can show or hide its
            // "New" child.
            playMenu.UIBtn_Garage = Button("UIBtn_Garage", playMenu.gameObject, true);
            main.UIGO_PlayMenu_Manager = playMenu;
            main.HierarchyList = new List<GameObject> { playMenu.gameObject };

            UIGO_GameplaySelect_Manager select = Node<UIGO_GameplaySelect_Manager>("GameplaySelect", root, false);
            select.UIBtn_FreeMode = Button("UIBtn_FreeMode", select.gameObject);
            select.UIBtn_TrafficMode = Button("UIBtn_TrafficMode", select.gameObject);
            main.UIGO_GameplaySelect_Manager = select;

            UIGO_PlayMode_Manager playMode = Node<UIGO_PlayMode_Manager>("PlayMode", root, false);
            playMode.UIBtn_Free = Button("UIBtn_Free", playMode.gameObject);
            playMode.UIBtn_Level = Button("UIBtn_Level", playMode.gameObject);
            main.UIGO_PlayMode_Manager = playMode;

            // Level list: one pooled item per level
            UIGO_GameLevel_Manager level = Node<UIGO_GameLevel_Manager>("GameLevel", root, false);
            // Three icon sprites, in this order; the level list items have a 2D sprite slot that
            // can take them.
            level.IconSpriteList = new List<Sprite> { new Sprite("icon_scenepath"), new Sprite("icon_openbridge"), new Sprite("icon_other") };
            // Five pooled items, Level0 to Level4, each with a text label, a 2D sprite and a lock
            // sprite named "lock".
            level.UIWC = WrapContent(level.gameObject, "Level", 5, item =>
            {
                Label("Label", item);
                Node<UI2DSprite>("2D Sprite", item);
                Node<UISprite>("Sprite_Lock", item).spriteName = "lock";
            });
            main.UIGO_GameLevel_Manager = level;

            BuildGarage(main, root);
            BuildUpgrade(main, root);

            // Coin shop: one pooled item per pack
            UIGO_NoMoney_Manager shop = Node<UIGO_NoMoney_Manager>("NoMoney", root, false);
            shop.UIBtn_Close = Button("UIBtn_Close", shop.gameObject);
            shop.UIBtn_UAd = Button("UIBtn_UAd", shop.gameObject);
            // Two pooled pack items, Pack0 and Pack1, each with a name label and a coin label.
            shop.UIWC = WrapContent(shop.gameObject, "Pack", 2, item =>
            {
                Label("Label_Name", item);
                Label("Label_Coin", item);
            });
            main.UIGO_NoMoney_Manager = shop;

            // The wait overlay is a bare inactive node with no component.
            main.UIGO_Wait = Node("Wait", root, false);

            // View scene: the shown car and its stats
            UIGO_ViewScene_Manager view = Node<UIGO_ViewScene_Manager>("ViewScene", root);
            view.VehiclePos = Node("VehiclePos", view.gameObject).transform;
            view.VehicleInfoGO = Node("VehicleInfo", view.gameObject);
            view.UILabel_TotalPI = Label("UILabel_TotalPI", view.VehicleInfoGO);
            // The stat names drive child names such as P_Speed and UP_Brake. The Repeat counts
            // below must not exceed this array's three entries, or stats[i] throws.
            string[] stats = { "Speed", "Accelerate", "Brake" };
            view.UIWidget_P_List = Repeat(3, i =>
            {
                UIWidget w = Node<UIWidget>("P_" + stats[i], view.VehicleInfoGO);
                Label("Label_P", w.gameObject);
                return w;
            });
            // The upgrade labels are created active by Label and then all hidden at once, so they
            // start invisible.
            view.UILabel_UP_List = Repeat(3, i => Label("UP_" + stats[i], view.VehicleInfoGO));
            view.UILabel_UP_List.ForEach(l => l.gameObject.SetActive(false));
            main.UIGO_ViewScene_Manager = view;
        }

        /// <summary>
        /// Makes a disabled UIWrapContent node holding theCount items named theItemName plus an
        /// index from 0. Each item gets a UIGO_Param before theFill adds its children. With
        /// theCount 0, only the empty, disabled node is returned.
        /// </summary>
        static UIWrapContent WrapContent(GameObject theParent, string theItemName, int theCount, System.Action<GameObject> theFill)
        {
            UIWrapContent wc = Node<UIWrapContent>("UIWC", theParent);
            wc.enabled = false;
            for (int i = 0; i < theCount; i++)
            {
                GameObject item = Node(theItemName + i, wc.gameObject);
                item.AddComponent<UIGO_Param>();
                theFill(item);
            }
            return wc;
        }

        /// <summary>
        /// Builds the inactive garage panel and its two scroll-item prefabs, which are made as
        /// assets and not as children of the panel.
        /// </summary>
        static void BuildGarage(UIGO_MainScene_Manager theMain, GameObject theRoot)
        {
            UIGO_VehicleGarage_Manager garage = Node<UIGO_VehicleGarage_Manager>("Garage", theRoot, false);
            GameObject vehicleItem = Asset("SVItem_Vehicle");
            vehicleItem.AddComponent<UIGO_Param>();
            Node<UISprite>("Sprite", vehicleItem);
            garage.SVItem_Vehicle_Prefab = vehicleItem;
            GameObject conditionItem = Asset("SVItem_UnlockCondition");
            // The unlock condition prefab carries a label preset to "Base" and a "done" completion
            // sprite.
            Label("Label", conditionItem, "Base");
            Node<UISprite>("Sprite_Complete", conditionItem).spriteName = "done";
            garage.SVItem_UnlockCondition_Prefab = conditionItem;

            garage.UIGrid_AllVehicle = Node<UIGrid>("UIGrid_AllVehicle", garage.gameObject);
            garage.UIBtn_LeftArrow = Button("UIBtn_LeftArrow", garage.gameObject);
            garage.UIBtn_RightArrow = Button("UIBtn_RightArrow", garage.gameObject);
            // Locked and unlocked controls live in two containers that both start inactive, and
            // the unlock button carries its coin-cost label as a child.
            garage.Container_Lock = Node<UIWidget>("Container_Lock", garage.gameObject, false);
            garage.UIGrid_UnlockCondition = Node<UIGrid>("UIGrid_UnlockCondition", garage.Container_Lock.gameObject);
            garage.UIBtn_Unlock = Button("UIBtn_Unlock", garage.Container_Lock.gameObject);
            Label("Label_CoinCost", garage.UIBtn_Unlock.gameObject);
            garage.UIBtn_ToGet = Button("UIBtn_ToGet", garage.gameObject);
            // ToGet is created active by Button and hidden right after, so it starts invisible
            // while its container, the garage, is also inactive.
            garage.UIBtn_ToGet.gameObject.SetActive(false);
            garage.Container_Unlock = Node<UIWidget>("Container_Unlock", garage.gameObject, false);
            garage.UIBtn_Select = Button("UIBtn_Select", garage.Container_Unlock.gameObject);
            garage.UIBtn_Upgrade = Button("UIBtn_Upgrade", garage.Container_Unlock.gameObject, true);
            theMain.UIGO_VehicleGarage_Manager = garage;
        }

        /// <summary>
        /// Builds the upgrade panel and the per-unit upgrade panel, both inactive, and hands both
        /// to the main manager.
        /// </summary>
        static void BuildUpgrade(UIGO_MainScene_Manager theMain, GameObject theRoot)
        {
            UIGO_VehicleUpgrade_Manager upgrade = Node<UIGO_VehicleUpgrade_Manager>("VehicleUpgrade", theRoot, false);
            // Three badged part buttons, Part1 to Part3, each with a UIGO_Param and a label. Only
            // their transforms are kept, in order.
            upgrade.PartItemArray = Repeat(3, i =>
            {
                UIButton part = Button("Part" + (i + 1), upgrade.gameObject, true);
                part.gameObject.AddComponent<UIGO_Param>();
                Label("Label", part.gameObject);
                return part.transform;
            }).ToArray();
            theMain.UIGO_VehicleUpgrade_Manager = upgrade;

            UIGO_VehicleUnitUpgrade_Manager unit = Node<UIGO_VehicleUnitUpgrade_Manager>("VehicleUnitUpgrade", theRoot, false);
            unit.UISprite_Unit = Node<UISprite>("UISprite_Unit", unit.gameObject);
            // Each material button has an "uninstall" sprite, a plain sprite and a label, and is
            // stored as a transform like the part items.
            unit.MaterialItemArray = Repeat(3, i =>
            {
                UIButton item = Button("Material" + (i + 1), unit.gameObject, true);
                item.gameObject.AddComponent<UIGO_Param>();
                Node<UISprite>("Sprite_UnInstall", item.gameObject).spriteName = "uninstall";
                Node<UISprite>("Sprite", item.gameObject);
                Label("Label", item.gameObject);
                return item.transform;
            }).ToArray();
            // The material info block starts inactive and holds the owned-count label, three Find
            // entries and the install button.
            unit.MaterialInfoGO = Node("MaterialInfo", unit.gameObject, false);
            unit.UILabel_MaterialHaveNum = Label("UILabel_MaterialHaveNum", unit.MaterialInfoGO);
            unit.MaterialFindArray = Repeat(3, i =>
            {
                UISprite find = Node<UISprite>("Find" + (i + 1), unit.MaterialInfoGO);
                find.gameObject.AddComponent<UIGO_Param>();
                Label("Label", find.gameObject);
                return find.transform;
            }).ToArray();
            unit.UIBtn_InstallMaterial = Button("UIBtn_InstallMaterial", unit.MaterialInfoGO);
            // The install button also carries a UIGO_Param, like the item transforms above.
            unit.UIBtn_InstallMaterial.gameObject.AddComponent<UIGO_Param>();
            unit.UIBtn_UnitUpgrade = Button("UIBtn_UnitUpgrade", unit.gameObject);
            Label("Label_Coin", unit.UIBtn_UnitUpgrade.gameObject);
            theMain.UIGO_VehicleUnitUpgrade_Manager = unit;
        }
    }
}
