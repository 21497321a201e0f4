/*
 * Turns a press-and-hold UI button into an analog input that ramps between 0 and 1.
 */
using UnityEngine;

public class RCCNGUIController : MonoBehaviour {

	public enum ETestButton
	{
		None = 0,
		Up,
		Down,
		Left,
		Right,
	}

	public ETestButton TestButtonType = ETestButton.None;

	public float input = 0;

    private bool pressing;

    public float sensitivity = 3f;

    void Start () {
        
    }

    void OnPress(bool isPressed){

        if (isPressed){
            pressing = true;
        }else{
            pressing = false;
        }

    }

    /// <summary>
    /// The value moves by sensitivity per second, so at 3 it takes about a third of a second to go
    /// from 0 to 1. The clamps below keep it in that range.
    /// </summary>
    void Update () {
        if (pressing) {
            input += Time.deltaTime * sensitivity;
        } else {
            input -= Time.deltaTime * sensitivity;
        }

        if (input < 0f)
            input = 0f;
        if (input > 1f)
            input = 1f;
    }

}
