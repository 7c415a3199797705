/*
 * Logs a PlayerPrefs integer, then increments and logs it four times; with no stored value the run
 * prints 1, 2, 3, 4, 5.
 */
using UnityEngine;

public class TespPlayerPrefs : MonoBehaviour
{
    public static string key = "TEST_1";

    void Start ()
    {
        PrintValue();

        for (int i = 0; i < 4; i++)
        {
            IncrementPlayerPrefs();
            PrintValue();
        }
    }

    public void PrintValue()
    {
        int val = PlayerPrefs.GetInt(key, 1);
        Debug.Log("val: " + val);
    }

    public void IncrementPlayerPrefs()
    {
        int val = PlayerPrefs.GetInt(key, 1);
        val++;
        PlayerPrefs.SetInt(key, val);
    }
}
