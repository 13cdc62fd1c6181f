using System;
using System.Collections.Generic;

namespace Selrolor.UI
{
    public delegate void OnReceivedListCallback(List<IGetNumber> _list);

    // A service that hands a list out page by page: _count elements from the element number _first.
    public interface IServiceListDataProvider
    {
        void GetElementCount(Action<int> _onElementCountReceived);
        void GetSomeElements(int _count, int _first, OnReceivedListCallback _listResultCallback);
    }
}
