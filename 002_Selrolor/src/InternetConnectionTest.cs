/*
 * From Start, polls a version request forever. Each success clears the no-internet flag and waits
 * 5 seconds, while each failure passes the error to BelviniaManager and retries after 1 second.
 * The real-time waits ignore Time.timeScale.
 */
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using System.Collections;
using UnityEngine;

public class InternetConnectionTest : MonoBehaviour
{

    private void Start()
    {
        StartCoroutine(GetVersion());
    }

    public IEnumerator GetVersion ()
    {
        while(true)
        {
            var request = Registry.UtilsRequestFactory.PrepareGetVersionRequest();
            yield return request.Send();
            if(request.IsSuccessful)
            {
                BelviniaManager.Instance.SetNoInternetDetected(false);
                yield return new WaitForSecondsRealtime(5);
            }
            else
            {
                BelviniaManager.Instance.HandleErrors(request.Error);

                yield return new WaitForSecondsRealtime(1);
            }
        }
    }
}
