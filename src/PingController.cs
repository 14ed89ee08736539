using System.Collections;
using UnityEngine;

public class PingController : MonoBehaviour 
{
    public delegate void GetBestRegionCallback(string result = null);

    public static PingController Instance;

    private string[] _servers;
    private string[] _regions;

    private void Awake()
    {
        Instance = this;
    }

    public void GetBestRegion(string[] servers, string[] regions, GetBestRegionCallback callback)
    {
        _servers = servers;
        _regions = regions;

        StartCoroutine(PingAllRegions(callback));
    }

    /// <summary>
    /// Pings each server in turn. A ping is abandoned once it has run longer than the best so far,
    /// or than 2 s; when no server answers in time, the first region is taken. Time is summed frame
    /// deltas, so its resolution is one frame.
    /// </summary>
    private IEnumerator PingAllRegions(GetBestRegionCallback callback)
    {
        float minPingTime = 2f;
        int minPingIndex = 0;

        for (var i = 0; i < _servers.Length; i++)
        {
            float pingTime = 0f;
            // Anything after ':' is dropped, so the host is pinged without its port.
            var ping = new Ping(_servers[i].Split(':')[0]);
            while (!ping.isDone && pingTime < minPingTime)
            {
                pingTime += Time.deltaTime;
                yield return null;
            }
            // On a tie the earlier server keeps the lead.
            if (pingTime < minPingTime)
            {
                minPingTime = pingTime;
                minPingIndex = i;
            }
        }
        if (callback != null)
        {
            // regions is read at the index of the server, so it must be ordered like servers and
            // be at least as long.
            callback(_regions[minPingIndex]);
        }
    }
}
