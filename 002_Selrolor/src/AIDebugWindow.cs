/*
 * Holds scene references to the UI fields and text labels of the AI debug window, with no
 * behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class AIDebugWindow : MonoBehaviour
{
    public InputField InputField;
    public Text InputFieldText;
    public TMPro.TextMeshProUGUI OutputLog;
    public TMPro.TextMeshProUGUI Inputs;
    public TMPro.TextMeshProUGUI Outputs;
    public TMPro.TextMeshProUGUI CyclistDataLabel;

    public AIDebugWindow()
    {
    }
}
