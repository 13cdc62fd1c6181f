using UnityEngine;

namespace Selrolor.UI
{
    // A row of a DynamicScrollerController.
    public abstract class BScrollElementView : MonoBehaviour
    {
        public abstract void SetData(IGetNumber _data);
    }
}
