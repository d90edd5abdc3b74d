/*
 * Passes each game-state change on to every screen in Screens. It also runs a keyed
 * publish/subscribe channel: callbacks register under a string key, and each value published under
 * that key reaches them in the order they subscribed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIScreenManager : MonoBehaviour
{
    public delegate void DataUpdate(string key, object value);

    public UI_Screen[] Screens;

    private static UIScreenManager m_Singleton;

    private Dictionary<string, List<DataUpdate>> subscribers = new Dictionary<string, List<DataUpdate>>();

    public static UIScreenManager Instance()
    {
        if (m_Singleton == null)
        {
            // The instance is looked up in the scene on first use and then cached; if no
            // UIScreenManager is live it stays null and is searched for again on the next call.
            m_Singleton = FindObjectOfType<UIScreenManager>();
        }

        return m_Singleton;
    }

    public void NotifyGameStateChanged(GameState.CurrentGameState newState)
    {
        for (int i = 0; i < Screens.Length; i++)
        {
            Screens[i].NotifyGameStateChanged(newState);
        }
    }

    public void SubscribeToDataUpdate(DataUpdate callback, string key)
    {
        if (!subscribers.ContainsKey(key))
        {
            subscribers[key] = new List<DataUpdate>();
        }
        subscribers[key].Add(callback);
    }

    public void NotifyDataUpdated(string key, object value)
    {
        // Publishing to a key with no subscribers does nothing, and a callback subscribed twice
        // runs twice.
        if (subscribers.ContainsKey(key))
        {
            foreach (DataUpdate callback in subscribers[key])
            {
                callback(key, value);
            }
        }
    }
}
