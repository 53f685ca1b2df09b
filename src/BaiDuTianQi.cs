/*
 * Fetches the current weather once on start: a coroutine sends a GET request, parses the JSON
 * reply into WeathBody and passes the first live record's fields to the TianQiPage on the same
 * GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public class BaiDuTianQi : MonoBehaviour
{

    public void Start()
    {
        StartCoroutine(RequestWeather());
    }

    private string Weatherurl = "https://restapi.amap.com/v3/weather/weatherInfo?city=320400&key=YOUR_AMAP_KEY";
    IEnumerator RequestWeather()
    {

        using var webRequest = UnityWebRequest.Get(Weatherurl);

        // The coroutine waits here until the request completes or fails.
        yield return webRequest.SendWebRequest();

        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            ZENDENIA.zendeniaShow(true, "天气数据获取失败");
        }
        else
        {

            WeathBody wb = JsonUtility.FromJson<WeathBody>(webRequest.downloadHandler.text);


            // An empty or missing lives array leaves the page unchanged, and no error call is
            // made.
            if (wb != null && wb.lives != null && wb.lives.Length > 0)
            {
                WeathData wd = wb.lives[0];
                transform.GetComponent<TianQiPage>().SetTianqiUp(wd.city, wd.temperature, wd.humidity, wd.reporttime, wd.windpower,wd.winddirection,wd.weather);
            }

        }

    }

    /// <summary>
    /// JsonUtility fills fields by name, so these names must match the reply's JSON keys.
    /// </summary>
    [Serializable]
    public class WeathBody
    {
        public string status;
        public string count;
        public string info;
        public string infocode;
        public WeathData[] lives;

    }

    [Serializable]
    public class WeathData
    {
        public string province;
        public string city;
        public string adcode;
        public string weather;
        public string temperature;
        public string winddirection;
        public string windpower;
        public string humidity;
        public string reporttime;
    }
}
