using UnityEngine;
using TMPro;
/// <summary>
/// Shows the event name assigned by WheelScript on this segment's label.
/// </summary>
public class TriangleScript : MonoBehaviour
{
    public string thisTriangleEvent;

    public TextMeshProUGUI thisTriangleEventText;

    // Update is called once per frame
    void Update()
    {
        thisTriangleEventText.text = thisTriangleEvent;
    }
}
