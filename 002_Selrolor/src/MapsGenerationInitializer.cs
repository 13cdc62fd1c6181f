using Misc;
using UnityEngine;


/// <summary>
/// Start has an empty body, so this component has no runtime effect.
/// </summary>
public class MapsGenerationInitializer : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
    }
}
