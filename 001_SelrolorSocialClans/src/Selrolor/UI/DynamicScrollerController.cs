using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Selrolor.UI
{
    // A scrolled list filled from an IServiceListDataProvider: a row (a copy of the element prefab, injected by the
    // scene's container) for each element the provider hands out, in the order of their numbers.
    [RequireComponent(typeof(ScrollRect))]
    public class DynamicScrollerController : MonoBehaviour
    {
        [SerializeField] private BScrollElementView elementPrefab;
        [SerializeField] private int elementCountPerRequest = 20;

        [Inject] private DiContainer container = null;

        private IServiceListDataProvider provider;
        private readonly List<BScrollElementView> rows = new List<BScrollElementView>();
        private int requestID;
        private int lastNumber = -1;

        public int LastNumber
        {
            get { return lastNumber; }
        }

        // Shows the first page from the element _first; _onInitialized gets the number of elements received.
        public void Init(IServiceListDataProvider _provider, bool _scrollAtTheEnd, int _first, Action<int> _onInitialized = null)
        {
            Reset();
            provider = _provider;
            int request = requestID;
            provider.GetSomeElements(elementCountPerRequest, _first, (List<IGetNumber> _list) =>
            {
                if (request != requestID)
                {
                    return;
                }
                if (_scrollAtTheEnd)
                {
                    AddAndScrollAtTheEnd(_list);
                }
                else
                {
                    AddAtTheEnd(_list);
                }
                if (_onInitialized != null)
                {
                    _onInitialized(_list != null ? _list.Count : 0);
                }
            });
        }

        // The next page, after the last element shown.
        public void AskForMoreClans(OnReceivedListCallback _onReceived, Action _onFinished)
        {
            int request = requestID;
            provider.GetSomeElements(elementCountPerRequest, LastNumber + 1, (List<IGetNumber> _list) =>
            {
                if (request != requestID)
                {
                    return;
                }
                _onReceived(_list);
                if (_onFinished != null)
                {
                    _onFinished();
                }
            });
        }

        public void AddAtTheEnd(List<IGetNumber> _elements)
        {
            if (_elements == null)
            {
                return;
            }
            foreach (IGetNumber element in _elements)
            {
                BScrollElementView row = Instantiate(elementPrefab, GetComponent<ScrollRect>().content, false);
                row.name = elementPrefab.name + element.GetNumber();
                container.Inject(row);
                row.SetData(element);
                rows.Add(row);
                lastNumber = Mathf.Max(lastNumber, element.GetNumber());
            }
        }

        public void AddAndScrollAtTheEnd(List<IGetNumber> _elements)
        {
            AddAtTheEnd(_elements);
            GetComponent<ScrollRect>().verticalNormalizedPosition = 0f;
        }

        public void Reset()
        {
            requestID++;
            foreach (BScrollElementView row in rows)
            {
                if (row != null)
                {
                    Destroy(row.gameObject);
                }
            }
            rows.Clear();
            lastNumber = -1;
        }
    }
}
