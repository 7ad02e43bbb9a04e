/*
 * Each frame, shows the car's health in a fill bar and a label, and writes speed and distance into
 * the GUIText with a font sized to the screen.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (GUIText))]
public class CarGUI : MonoBehaviour
{
    private string speed = "{0:0} km/h \n \n{1:0.0} km";
    public const float Multiplier = 209;
    public UnityEngine.UI.Image Health;
    public UnityEngine.UI.Text Htxt;
    public TransformCarController car;


    private void Update()
    {
        Health.fillAmount = car.health / 100f;
        Htxt.text = "Health: " + car.health.ToString() + "%";
        // Speed is velo times 209, so a velo of 1 reads 209 km/h; a distance of 250 reads 2.5 km.
        GetComponent<GUIText>().text = string.Format(speed, car.velo*Multiplier, car.distanceCovered/100f, car.health);
        GetComponent<GUIText>().fontSize = Mathf.Min(Screen.width, Screen.height) / 20;
    }
}
