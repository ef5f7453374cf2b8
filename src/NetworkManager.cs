/*
 * Singleton wrapper around an INetwork backed by UnityHttp: Request calls pass straight through,
 * and while enabled it polls the network every 0.2 s, starting 0.5 s after enabling, to show
 * LoadingPage when requests begin and close it when they end.
 */
using UnityEngine;
using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;

public class NetworkManager : Singleton<NetworkManager>
{
    protected override void Awake()
    {
        base.Awake();
        network = new UnityHttp();
    }

    private void OnEnable()
    {
        InvokeRepeating("CheckLoading", 0.5f, 0.2f);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    private void CheckLoading()
    {
        var isRequest = network.IsRequesting();
        // Acts only on a change, so the page is opened or closed once per transition rather than
        // on every poll.
        if (isRequest != isRequesting)
        {
            if (isRequest)
                UIManager.ShowPage<LoadingPage>();
            else
                UIManager.ClosePage<LoadingPage>();
            isRequesting = isRequest;
        }
    }

    public void Request(string url, System.Action<Texture2D> onRespond)
    {
        network.Request(url, onRespond);
    }

    public void Request(string url, Dictionary<string, string> data, System.Action<string> onRespond)
    {
        network.Request(url, data, onRespond);
    }


    private INetwork network;
    private bool isRequesting;
}
