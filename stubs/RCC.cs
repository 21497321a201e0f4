// Stand-in for Realistic Car Controller: a plain kinematic car, its camera manager and dashboard inputs (no physics);
// in mobile mode a car takes gas, brake and steering from the scene's RCCNGUIController pedals by TestButtonType Up, Down, Left/Right.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public bool canControl;
    public bool engineRunning;
    public double maxspeed;
    public double engineTorque;
    public double brake;
    public bool mobileController;
    public bool AIController;
    public float steerInput;
    public float gasInput;
    public float brakeInput;
    // km/h
    public float speed;

    // km/h lost per second with no gas.
    const float Drag = 2f;
    // degrees per second at full steer.
    const float SteerRate = 90f;

    public void KillOrStartEngine()
    {
        engineRunning = !engineRunning;
    }

    /// <summary>The input of the scene's active pedals (the game's script, found by type name), the highest per button type.</summary>
    static Dictionary<string, float> Pedals()
    {
        Dictionary<string, float> tInputs = new Dictionary<string, float> { { "Up", 0 }, { "Down", 0 }, { "Left", 0 }, { "Right", 0 } };
        foreach (MonoBehaviour tPedal in Engine.Roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>()).Where(p => p.GetType().Name == "RCCNGUIController"))
        {
            string tButton = tPedal.GetType().GetField("TestButtonType").GetValue(tPedal).ToString();
            if (tInputs.ContainsKey(tButton))
            {
                tInputs[tButton] = System.Math.Max(tInputs[tButton], (float)tPedal.GetType().GetField("input").GetValue(tPedal));
            }
        }
        return tInputs;
    }

    void FixedUpdate()
    {
        float tDelta = Time.fixedDeltaTime;
        if (mobileController)
        {
            Dictionary<string, float> tPedals = Pedals();
            gasInput = tPedals["Up"];
            brakeInput = tPedals["Down"];
            steerInput = tPedals["Right"] - tPedals["Left"];
        }
        if (engineRunning && canControl)
        {
            speed += gasInput * (float)engineTorque / 10f * tDelta;
            speed -= brakeInput * (float)brake / 10f * tDelta;
        }
        speed = Mathf.Clamp(speed - Drag * tDelta, 0, (float)maxspeed);

        if (speed > 0)
        {
            transform.rotation = Quaternion.Euler(0, Mathf.Clamp(steerInput, -1, 1) * SteerRate * tDelta, 0) * transform.rotation;
            transform.position = transform.position + transform.forward * (speed / 3.6f * tDelta);
        }
    }
}

public class RCCCamManager : MonoBehaviour
{
    public static event System.Action OnInitEnd;

    public Transform target;
    public int cameraChangeCount;

    void Start()
    {
        if (null != OnInitEnd)
        {
            OnInitEnd();
        }
    }

    public void ChangeCamera()
    {
        cameraChangeCount++;
        Debug.Log("camera mode " + cameraChangeCount);
    }
}

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
}

public class RCCDashboardInputs : MonoBehaviour
{
    public float RPM;
    public float KMH;
    public int Gear;

    // km/h covered by one gear.
    const float GearBand = 40f;
    const int TopGear = 4;

    void Update()
    {
        RCCCarCamera tCamera = FindObjectOfType<RCCCarCamera>();
        if (null == tCamera || null == tCamera.playerCar)
        {
            return;
        }
        RCCCarControllerV2 tCar = tCamera.playerCar.GetComponent<RCCCarControllerV2>();
        if (null == tCar)
        {
            return;
        }
        KMH = tCar.speed;
        Gear = System.Math.Min((int)(KMH / GearBand), TopGear);
        RPM = 800 + 6000 * Mathf.Clamp((KMH - Gear * GearBand) / GearBand, 0, 1);
    }
}
