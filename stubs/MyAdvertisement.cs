// Stand-in for the ad service: no ad is shown here; each request is only logged.
using UnityEngine;

public class MyAdvertisement
{
    public static MyAdvertisement ins = new MyAdvertisement();

    public void ShowFullNormal()
    {
        Debug.Log("ad service stand-in: full-screen ad requested, none shown");
    }
}
