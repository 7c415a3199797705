using System;
using UnityEngine;

/// <summary>The game's texts in the current language.</summary>
public class Localization
{
    private static Localization instance;

    public static Localization Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Localization();
            }
            return instance;
        }
    }

    public string CurrentLanguage
    {
        get { throw new NotImplementedException("Localization: issue 3"); }
    }

    public string Localize(LocalizationKeys key)
    {
        throw new NotImplementedException("Localization: issue 3");
    }
}
