// Stand-in for Unity's UI components that the scripts call; each shows its state on the printed screen.
namespace UnityEngine.UI;

public class Text : Behaviour
{
    public string text;
    public override string ToString() => $" \"{text}\"";
}

public class Image : Behaviour
{
    public float fillAmount = 1;
    public override string ToString() => " fill " + fillAmount;
}

public class Toggle : Behaviour
{
    public bool isOn;
    public override string ToString() => isOn ? " on" : " off";
}
