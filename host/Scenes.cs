// The engine's part of the start: what the game's scene files and prefabs would hold, built in code.
// Each builder makes the GameObjects of one scene with the project's components and their inspector values.
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia.Host
{
    /// <summary>Stand-in for the scene's "new" badge: shows its child "New" on the SwitchNewGO message.</summary>
    public class NewBadge : MonoBehaviour
    {
        /// <summary>
        /// Finds the child "New" that Button makes with theBadge set. Without that child,
        /// transform.Find returns null and the call throws a NullReferenceException.
        /// </summary>
        void SwitchNewGO(bool theIsNew)
        {
            transform.Find("New").gameObject.SetActive(theIsNew);
        }
    }

    public static partial class Scenes
    {
        public const string Chase_SceneName = "Chase";

        /// <summary>Car prefabs: base maxspeed, engineTorque and brake of cars 1..3.</summary>
        static readonly double[,] CarStats = { { 160, 1200, 1500 }, { 200, 1800, 2000 }, { 220, 2000, 2500 } };

        /// <summary>Registers every scene builder and the prefabs that Resources.Load hands out.</summary>
        public static void RegisterAll()
        {
            // City_B and Chase share the City builder, and the flag selects the chase manager.
            Engine.RegisterScene(LevelStream.PreAll_SceneName, PreAll);
            Engine.RegisterScene(LevelStream.Loading_SceneName, Loading);
            Engine.RegisterScene(LevelStream.MainScreen_SceneName, MainScene);
            Engine.RegisterScene(LevelStream.City_B_SceneName, () => City(false));
            Engine.RegisterScene(Chase_SceneName, () => City(true));
            Engine.Build(() =>
            {
                // GetLength(0) is 3, so cars Car1 to Car3 are made, and row i - 1 feeds car i; for
                // example, Car2 gets maxspeed 200, engineTorque 1800 and brake 2000.
                for (int i = 1; i <= CarStats.GetLength(0); i++)
                {
                    GameObject car = Asset("Car" + i);
                    car.tag = "Player";
                    car.AddComponent<Collider>();
                    RCCCarControllerV2 rcc = car.AddComponent<RCCCarControllerV2>();
                    rcc.maxspeed = CarStats[i - 1, 0];
                    rcc.engineTorque = CarStats[i - 1, 1];
                    rcc.brake = CarStats[i - 1, 2];
                    rcc.mobileController = true;
                    // Each car is registered under "Vehicles/CarN", and its separate view asset
                    // under "VehicleViews/CarN".
                    Resources.Register("Vehicles/Car" + i, car);
                    Resources.Register("VehicleViews/Car" + i, Asset("CarView" + i));
                }
            });
        }

        // ============== PreAll: the object that holds every service ============== //

        static void PreAll()
        {
            // Every service component sits on this single root object, which starts active with no
            // parent, as Node would make it.
            GameObject go = new GameObject("Game_Common");
            Game_Common common = go.AddComponent<Game_Common>();
            common.SceneNameStr = LevelStream.MainScreen_SceneName;
            go.AddComponent<DataManager>();
            go.AddComponent<DBSystemManager>();
            go.AddComponent<SaveLoadSystemManager>();
            go.AddComponent<ResourceSystemManager>();
            go.AddComponent<AudioSystemManager>();
            go.AddComponent<AchievementSystemManager>();
            go.AddComponent<PlayerDataSystemManager>();
            go.AddComponent<VehicleSystemManager>();
            go.AddComponent<VehiclePartSystemManager>();
            go.AddComponent<UnlockConditionSystemManager>();
            VehicleUpgradeSystemManager upgrade = go.AddComponent<VehicleUpgradeSystemManager>();
            // The performance display uses parameters A = 1, B = 0.1 and C = 0.05.
            upgrade.VPDParam = new VehicleUpgradeSystemManager.VehiclePerformanceDisplayParam { Param_A = 1f, Param_B = 0.1f, Param_C = 0.05f };
            go.AddComponent<GameMaterialSystemManager>();
            go.AddComponent<GameLevelSystemManager>();
            go.AddComponent<AnyNewSystemManager>();
            go.AddComponent<QY_AdmobManager>();
            go.AddComponent<QY_UnityIAPManager>();
        }

        static void Loading()
        {
            // The Loading scene holds only a LevelStream on a root node.
            Node("LevelStream").AddComponent<LevelStream>();
        }

        // ============== building blocks ============== //

        static GameObject Node(string theName, GameObject theParent = null, bool theActive = true)
        {
            // The parent is attached before the active state is set, and a null parent leaves the
            // object at the scene root.
            GameObject go = new GameObject(theName);
            if (null != theParent) go.transform.parent = theParent.transform;
            go.SetActive(theActive);
            return go;
        }

        static T Node<T>(string theName, GameObject theParent, bool theActive = true) where T : Component
        {
            // The component is added after the active state is set, so inactive nodes get their
            // component while already inactive.
            return Node(theName, theParent, theActive).AddComponent<T>();
        }

        static GameObject Asset(string theName)
        {
            // The new object is passed to Engine.MakeAsset, and whatever that call returns is what
            // callers receive.
            return Engine.MakeAsset(new GameObject(theName));
        }

        static UILabel Label(string theName, GameObject theParent, string theText = "")
        {
            // The text defaults to an empty string unless the caller gives one, as the garage
            // condition prefab does with "Base".
            UILabel label = Node<UILabel>(theName, theParent);
            label.text = theText;
            return label;
        }

        static UIButton Button(string theName, GameObject theParent, bool theBadge = false)
        {
            UIButton button = Node<UIButton>(theName, theParent);
            // The badge pairs a NewBadge component with an inactive "New" sprite child named
            // "new", which SwitchNewGO turns on or off.
            if (theBadge)
            {
                button.gameObject.AddComponent<NewBadge>();
                Node<UISprite>("New", button.gameObject, false).spriteName = "new";
            }
            return button;
        }

        static List<T> Repeat<T>(int theCount, System.Func<int, T> theMake)
        {
            List<T> list = new List<T>();
            // theMake is called with 0 to theCount - 1 in order; a count of 0 or less gives an
            // empty list.
            for (int i = 0; i < theCount; i++) list.Add(theMake(i));
            return list;
        }
    }
}
