/*
 * Fills one row of a gate list: picks a grey or black background by row parity, sets the pin icon
 * from the gate and competition types, and copies the given texts into its labels.
 */
using TMPro;
using UnityEngine;

public class StageDetailController : MonoBehaviour
{
    #region Public Fields

    public TextMeshProUGUI gate;
    public TextMeshProUGUI distance;
    public TextMeshProUGUI lenght;
    public TextMeshProUGUI percent;
    public GameObject bgBlack;
    public GameObject bgGrey;
    public TopologyPinController topologyPin;

    #endregion
    #region Setup

    internal void Build(int id, string gateName, string gateDistanceText, string gatePercentText, string gateLengthText, EtapeGateType gateType, CompetitionType competitionType)
    {
        // Clearing both first keeps a rebuilt row from showing two backgrounds; even ids then get
        // grey and odd ids get black.
        bgGrey.SetActive(false);
        bgBlack.SetActive(false);
        if (id % 2 == 0)
        {
            bgGrey.SetActive(true);
        }
        else
        {
            bgBlack.SetActive(true);
        }
        topologyPin.setIcon(gateType, competitionType);
        gate.text = gateName;
        distance.text = gateDistanceText;
        lenght.text = gateLengthText;
        percent.text = gatePercentText;
    }

    #endregion
}
